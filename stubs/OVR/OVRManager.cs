// Stand-in for the Oculus Utilities' OVRManager (performance levels, quit dialog) and OVRPlugin (product name, frame rate).
using UnityEngine;

public static class OVRManager
{
    public static int cpuLevel;
    public static int gpuLevel;

    public static void PlatformUIConfirmQuit()
    {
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
