// Stand-in for the Oculus Utilities' OVRManager (performance levels, quit dialog) and OVRPlugin (product name, frame rate).
using UnityEngine;

public static class OVRManager
{
    public static int cpuLevel;
    public static int gpuLevel;
    // Host-facing: how many times the quit dialog opened in this run.
    public static int quitDialogsOpened;

    public static void PlatformUIConfirmQuit()
    {
        quitDialogsOpened++;
        Debug.Log("OVRManager: the platform quit dialog opened");
    }
}

public static class OVRPlugin
{
    // Set by the host (--product).
    public static string productName = "";

    public static float GetAppFramerate()
    {
        return 1f / Time.deltaTime;
    }
}
