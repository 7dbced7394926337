// Stand-in for the Ximmerse input SDK (Ximmerse.InputSystem): left and right controllers' trigger, buttons and touch position as the host holds them.
using System.Collections.Generic;
using UnityEngine;

namespace Ximmerse.InputSystem
{
    public enum ControllerType { LeftController, RightController }
    public enum ControllerButton { PrimaryTrigger }
    public enum DaydreamButton { Trigger, Click, App }

    public class ControllerInput
    {
        internal float trigger, triggerBefore;
        internal HashSet<string> buttons = new HashSet<string>(), buttonsBefore = new HashSet<string>();
        internal Vector2 touch;

        internal void SetFrame(IEnumerable<string> held, float triggerValue, Vector2 touchPos)
        {
            buttonsBefore = buttons;
            triggerBefore = trigger;
            buttons = new HashSet<string>(held ?? new string[0]);
            trigger = triggerValue;
            touch = touchPos;
        }

        // Axis 0 is the trigger.
        public float GetAxis(int axis) { return axis == 0 ? trigger : 0f; }

        // The trigger counts as pressed while its axis is above 0.
        public bool GetButtonDown(ControllerButton button) { return trigger > 0f && !(triggerBefore > 0f); }
        public bool GetButtonUp(ControllerButton button) { return !(trigger > 0f) && triggerBefore > 0f; }

        internal bool Held(DaydreamButton b, bool before)
        {
            if (b == DaydreamButton.Trigger) return (before ? triggerBefore : trigger) > 0f;
            return (before ? buttonsBefore : buttons).Contains(b == DaydreamButton.Click ? "click" : "app");
        }
    }

    public static class DaydreamExtension
    {
        public static bool GetButton(this ControllerInput input, DaydreamButton button) { return input.Held(button, false); }
        public static bool GetButtonDown(this ControllerInput input, DaydreamButton button) { return input.Held(button, false) && !input.Held(button, true); }
        public static bool GetButtonUp(this ControllerInput input, DaydreamButton button) { return !input.Held(button, false) && input.Held(button, true); }
        public static Vector2 GetTouchPos(this ControllerInput input) { return input.touch; }
    }

    public class ControllerInputManager
    {
        public static readonly ControllerInputManager instance = new ControllerInputManager();

        readonly ControllerInput left = new ControllerInput();
        readonly ControllerInput right = new ControllerInput();

        public ControllerInput GetControllerInput(ControllerType type)
        {
            return type == ControllerType.LeftController ? left : right;
        }

        // Host: once per frame before EngineHost.Frame(); rightButtons are "click" and "app".
        public static void SetFrame(IEnumerable<string> rightButtons, float rightTrigger, float leftTrigger, Vector2 touch)
        {
            instance.right.SetFrame(rightButtons, rightTrigger, touch);
            instance.left.SetFrame(null, leftTrigger, default(Vector2));
        }
    }
}
