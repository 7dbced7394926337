// Stand-in for the Oculus Utilities' OVRInput: buttons, triggers, touchpad and connected remotes as the host holds them each frame.
using System.Collections.Generic;
using UnityEngine;

public static class OVRInput
{
    public enum Button { One, Back }
    public enum RawButton { LIndexTrigger }
    public enum RawAxis1D { LIndexTrigger, RIndexTrigger, Any }
    public enum Axis2D { PrimaryTouchpad }
    public enum Controller { Active, LTrackedRemote, RTrackedRemote }

    static HashSet<string> held = new HashSet<string>();
    static HashSet<string> heldBefore = new HashSet<string>();
    static Dictionary<string, float> axes = new Dictionary<string, float>();
    static Vector2 touchpad;
    static HashSet<string> connected = new HashSet<string>();

    // Host: once per frame before EngineHost.Frame(); Down/Up compare with the previous call.
    public static void SetFrame(IEnumerable<string> buttons, IDictionary<string, float> axisValues, Vector2 touchpadPos, IEnumerable<string> connectedRemotes)
    {
        heldBefore = held;
        held = new HashSet<string>(buttons ?? new string[0]);
        axes = axisValues == null ? new Dictionary<string, float>() : new Dictionary<string, float>(axisValues);
        touchpad = touchpadPos;
        connected = new HashSet<string>(connectedRemotes ?? new string[0]);
    }

    // The host holds one set of input, so every Controller (Active = any) reads it.
    public static bool Get(Button button, Controller controller = Controller.Active) { return held.Contains(button.ToString()); }
    public static bool GetDown(Button button, Controller controller = Controller.Active) { return Down(button.ToString()); }
    public static bool GetUp(Button button, Controller controller = Controller.Active) { return Up(button.ToString()); }
    public static bool GetDown(RawButton button, Controller controller = Controller.Active) { return Down(button.ToString()); }

    public static float Get(RawAxis1D axis, Controller controller = Controller.Active)
    {
        float v;
        return axes.TryGetValue(axis.ToString(), out v) ? v : 0f;
    }

    // A named remote that isn't connected reads a resting touchpad.
    public static Vector2 Get(Axis2D axis, Controller controller = Controller.Active) { return controller == Controller.Active || IsControllerConnected(controller) ? touchpad : Vector2.zero; }

    public static bool IsControllerConnected(Controller controller)
    {
        switch (controller)
        {
            case Controller.LTrackedRemote: return connected.Contains("L");
            case Controller.RTrackedRemote: return connected.Contains("R");
            default: return connected.Count > 0;
        }
    }

    static bool Down(string name) { return held.Contains(name) && !heldBefore.Contains(name); }
    static bool Up(string name) { return !held.Contains(name) && heldBefore.Contains(name); }
}
