/*
 * Maps each supported VR platform's controller to one set of queries: trigger value, trigger down,
 * held and up, and OK and App buttons. Awake stores the static instance, activates the camera rig
 * for devPlatform, sets usingHandControls and fetches Ximmerse controllers where needed. On rift
 * and samsung_3dof the right-trigger down and up edges are derived from the held state through
 * flags that LateUpdate clears after every Update has run, so each edge is reported for one frame.
 * Other platforms take edges directly from their input library or from the mouse.
 */
using UnityEngine;
using UnityEngine.UI;
using Ximmerse.InputSystem;

public class CustomInput : MonoBehaviour
{

    /// <summary>
    /// Analog trigger values at or above these count as pressed: 0.1 is pressed, 0.09 is not.
    /// </summary>
    private class pressThresholds{

        public static float ximmerse = .1f;

        public static float rift = .1f;

        public static float ximmerse_3dof = .1f;
        public static float samsung_3dof = .1f;

    }

    /// <summary>
    /// BrushScript compares the name of this enum as a string against "gearVR", so renaming a
    /// member changes that check.
    /// </summary>
    public enum DevPlatform { ximmerse, rift, gearVR, ximmerse_3dof, samsung_3dof };

    [HideInInspector]
    public static CustomInput customInput;

    public GameObject playerGO;

    public GlobalVariables globalVars;

    private GameObject sceneVariables;
    private SceneVariables sceneVars;

    public GameObject OVRCameraRig_Prefab;
    public GameObject XimmerseCameraRig_Prefab;
    public GameObject Camera_GearVR_Prefab;
    public GameObject Ximmmerse_3DOF_CameraRig_Prefab;
    public GameObject Samsung_3DOF_OVRCameraRig_Prefab;

    public DevPlatform devPlatform;

    /// <summary>
    /// Assigned only for ximmerse and ximmerse_3dof, and each rc or lc call sits in a case for one
    /// of those platforms.
    /// </summary>
    [HideInInspector]
    public ControllerInput lc;
    [HideInInspector]
    public ControllerInput rc;



    /// <summary>
    /// Left-trigger latch; it is set only inside GetLeftTriggerDown and cleared only inside
    /// LeftTriggerUp, so a press is reported only to code that polls both.
    /// </summary>
    private bool leftTriggerWasDown = false;

    private bool rightTriggerWasDown = false;
    private bool firstFrameRightTriggerDown = false;
    private bool firstFrameRightTriggerUp = false;

    void Awake()
    {

        customInput = this;

        // gearVR fetches no controllers and uses the mouse instead. The default case only logs.
        switch(devPlatform) {

            case DevPlatform.ximmerse:

                XimmerseCameraRig_Prefab.SetActive(true);

                globalVars.usingHandControls = true;

                lc = ControllerInputManager.instance.GetControllerInput(ControllerType.LeftController);
                rc = ControllerInputManager.instance.GetControllerInput(ControllerType.RightController);

                break;

            case DevPlatform.rift:

                OVRCameraRig_Prefab.SetActive(true);

                globalVars.usingHandControls = true;

                break;

            case DevPlatform.gearVR:

                Camera_GearVR_Prefab.SetActive(true);

                globalVars.usingHandControls = false;

                break;

            case DevPlatform.ximmerse_3dof:

                Ximmmerse_3DOF_CameraRig_Prefab.SetActive(true);

                globalVars.usingHandControls = true;

                lc = ControllerInputManager.instance.GetControllerInput(ControllerType.LeftController);
                rc = ControllerInputManager.instance.GetControllerInput(ControllerType.RightController);

                break;

            case DevPlatform.samsung_3dof:

                Samsung_3DOF_OVRCameraRig_Prefab.SetActive(true);

                globalVars.usingHandControls = true;

                break;

            default:

                Debug.LogWarning("Oculus/Ximmerse/PSVR/etc, not connected");

                break;

        }

        PlatformWarning();

    }

    

    /// <summary>
    /// Runs after every Update in the frame. Example on rift: frame 1 trigger 0.5 makes
    /// GetRightTriggerDown true; here the down flag clears, so frame 2 returns false while still
    /// held; frame 3 at 0.05 makes getRightTriggerUp true, and this resets rightTriggerWasDown so
    /// the next press reports down again.
    /// </summary>
    void LateUpdate() {

        if (firstFrameRightTriggerUp) {

            rightTriggerWasDown = false;

        }

        firstFrameRightTriggerDown = false;
        firstFrameRightTriggerUp = false;

    }

    /// <summary>
    /// gearVR has no case here and falls to the default, logging a warning and returning 0.
    /// </summary>
    public float GetCustomLeftTriggerFloat () {

        switch(devPlatform) {

            case DevPlatform.ximmerse:

                return lc.GetAxis(0);

            case DevPlatform.rift:

                return OVRInput.Get(OVRInput.RawAxis1D.LIndexTrigger);

            case DevPlatform.ximmerse_3dof:

                return lc.GetAxis(0);

            case DevPlatform.samsung_3dof:

                return OVRInput.Get(OVRInput.RawAxis1D.LIndexTrigger);

            default:

                Debug.LogWarning("Oculus/Ximmerse/PSVR/etc, not connected");

                return 0f;
        }

    }

    public bool GetLeftTriggerDown () {

        if (!leftTriggerWasDown && LeftTriggerIsDown ()) {

            leftTriggerWasDown = true;
            return true;

        }

        return false;

    }

    /// <summary>
    /// The analog platforms compare the trigger value with their threshold; gearVR and unlisted
    /// platforms use left mouse button state.
    /// </summary>
    public bool LeftTriggerIsDown () {

        switch (devPlatform) {

            case DevPlatform.ximmerse:

                return GetCustomLeftTriggerFloat () >= pressThresholds.ximmerse;

            case DevPlatform.rift:

                return GetCustomLeftTriggerFloat () >= pressThresholds.rift;

            case DevPlatform.gearVR:

                return Input.GetMouseButton (0) || Input.GetMouseButtonDown (0);

            case DevPlatform.ximmerse_3dof:

                return GetCustomLeftTriggerFloat () >= pressThresholds.ximmerse_3dof;

            case DevPlatform.samsung_3dof:

                return GetCustomLeftTriggerFloat () >= pressThresholds.samsung_3dof;

            default:

                return Input.GetMouseButton(0) || Input.GetMouseButtonDown(0);

        }

    }

    public bool LeftTriggerUp () {

        if (leftTriggerWasDown && !LeftTriggerIsDown ()) {

            leftTriggerWasDown = false;
            return true;

        }

        return false;

    }

    /// <summary>
    /// samsung_3dof reads the combined Any axis rather than a specific trigger; gearVR returns a
    /// constant 1 and unlisted platforms a constant 0.2.
    /// </summary>
    public float GetCustomRightTriggerFloat() {

        switch (devPlatform) {

            case DevPlatform.ximmerse:

                return rc.GetAxis(0);

            case DevPlatform.rift:

                return OVRInput.Get(OVRInput.RawAxis1D.RIndexTrigger);

            case DevPlatform.ximmerse_3dof:

                return rc.GetAxis(0);

            case DevPlatform.samsung_3dof:

                return OVRInput.Get(OVRInput.RawAxis1D.Any);

            case DevPlatform.gearVR:

                return 1f;

            default:

                return .2f;

        }

    }

    /// <summary>
    /// On rift and samsung_3dof the first call on a press sets both flags; later calls in the same
    /// frame still return true because the down flag is only cleared in LateUpdate. That latch is
    /// also what getRightTriggerUp needs to report the release.
    /// </summary>
    public bool GetRightTriggerDown() {

        switch (devPlatform) {

            case DevPlatform.ximmerse:

                return rc.GetButtonDown(ControllerButton.PrimaryTrigger);

            case DevPlatform.rift:

                if(!rightTriggerWasDown && RightTriggerIsDown()) {

                    firstFrameRightTriggerDown = true;
                    rightTriggerWasDown = true;

                }

                return firstFrameRightTriggerDown;

            case DevPlatform.gearVR:

                return Input.GetMouseButtonDown(0);

            case DevPlatform.ximmerse_3dof:

                return rc.GetButtonDown(DaydreamButton.Trigger);

            case DevPlatform.samsung_3dof:

                if (!rightTriggerWasDown && RightTriggerIsDown()) {

                    firstFrameRightTriggerDown = true;
                    rightTriggerWasDown = true;

                }

                return firstFrameRightTriggerDown;

            default:

                return Input.GetMouseButtonDown(0);


        }

    }

    public bool RightTriggerIsDown() {

        switch (devPlatform) {

            case DevPlatform.ximmerse:

                return GetCustomRightTriggerFloat() >= pressThresholds.ximmerse;

            case DevPlatform.rift:

                return GetCustomRightTriggerFloat() >= pressThresholds.rift;

            case DevPlatform.gearVR:

                return Input.GetMouseButton(0) || Input.GetMouseButtonDown(0);

            case DevPlatform.ximmerse_3dof:

                return GetCustomRightTriggerFloat() >= pressThresholds.ximmerse_3dof;

            case DevPlatform.samsung_3dof:

                return GetCustomRightTriggerFloat() >= pressThresholds.samsung_3dof;

            default:

                return Input.GetMouseButton(0) || Input.GetMouseButtonDown(0);

        }

    }

    /// <summary>
    /// The outer check keeps the up flag true for the rest of the frame once set. A release is only
    /// seen if GetRightTriggerDown latched that press.
    /// </summary>
    public bool getRightTriggerUp() {

        switch (devPlatform) {

            case DevPlatform.ximmerse:

                return rc.GetButtonUp(ControllerButton.PrimaryTrigger);

            case DevPlatform.rift:

                if(!firstFrameRightTriggerUp) {

                    if(rightTriggerWasDown && !RightTriggerIsDown()) {

                        firstFrameRightTriggerUp = true;

                    }

                }

                return firstFrameRightTriggerUp;

            case DevPlatform.gearVR:

                return Input.GetMouseButtonUp(0);

            case DevPlatform.ximmerse_3dof:

                return rc.GetButtonUp(DaydreamButton.Trigger);

            case DevPlatform.samsung_3dof:

                if (!firstFrameRightTriggerUp) {

                    if (rightTriggerWasDown && !RightTriggerIsDown()) {

                        firstFrameRightTriggerUp = true;

                    }

                }

                return firstFrameRightTriggerUp;

            default:

                return Input.GetMouseButtonUp(0);

        }

    }

    /// <summary>
    /// Called at the end of Awake to log which input platform is selected.
    /// </summary>
    private void PlatformWarning()
    {

        switch (devPlatform)
        {

            case DevPlatform.ximmerse:

                Debug.LogWarning("You're developing using the Ximmerse controllers, if this isn't what you wanted, change the drop down on the Game Setup GO");

                break;

            case DevPlatform.rift:

                Debug.LogWarning("You're developing using the Rift Touch controllers, if this isn't what you wanted, change the drop down on the Game Setup GO");

                break;

            case DevPlatform.gearVR:

                Debug.LogWarning("You're developing using the GearVR/TouchPad, if this isn't what you wanted, change the drop down on the Game Setup GO");

                break;

            case DevPlatform.ximmerse_3dof:

                Debug.LogWarning("You're developing using the Ximmerse 3DOF controller, if this isn't what you wanted, change the drop down on the Game Setup GO");

                break;

            case DevPlatform.samsung_3dof:

                Debug.LogWarning("You're developing using the Samsung/Malibu 3DOF controller, if this isn't what you wanted, change the drop down on the Game Setup GO");

                break;

            default:

                Debug.LogWarning("Oculus/Ximmerse/PSVR/etc, not connected.");

                break;
        }

    }

    /// <summary>
    /// Both Ximmerse platforms use the Daydream click button, rift and samsung_3dof OVR Button.One,
    /// and gearVR and unlisted platforms the left mouse button.
    /// </summary>
    public bool OkButtonUp () {

        switch (devPlatform) {

            case DevPlatform.ximmerse:

                return rc.GetButtonUp(DaydreamButton.Click);

            case DevPlatform.rift:

                return OVRInput.GetUp (OVRInput.Button.One);

            case DevPlatform.gearVR:

                return Input.GetMouseButtonUp(0);

            case DevPlatform.ximmerse_3dof:

                return rc.GetButtonUp(DaydreamButton.Click);

            case DevPlatform.samsung_3dof:

                return OVRInput.GetUp(OVRInput.Button.One);

            default:

                return Input.GetMouseButtonUp(0);

        }

    }

    public bool OkButtonDown () {

        switch (devPlatform) {

            case DevPlatform.ximmerse:

                return rc.GetButtonDown(DaydreamButton.Click);

            case DevPlatform.rift:

                return OVRInput.GetDown (OVRInput.Button.One);

            case DevPlatform.gearVR:

                return Input.GetMouseButtonDown(0);

            case DevPlatform.ximmerse_3dof:

                return rc.GetButtonDown(DaydreamButton.Click);

            case DevPlatform.samsung_3dof:

                return OVRInput.GetDown(OVRInput.Button.One);

            default:

                return Input.GetMouseButtonDown(0);

        }

    }

    public bool OkButtonIsDown () {

        switch (devPlatform) {

            case DevPlatform.ximmerse:

                return rc.GetButton(DaydreamButton.Click);

            case DevPlatform.rift:

                return OVRInput.Get (OVRInput.Button.One);

            case DevPlatform.gearVR:

                return Input.GetMouseButton(0);

            case DevPlatform.ximmerse_3dof:

                return rc.GetButton(DaydreamButton.Click);

            case DevPlatform.samsung_3dof:

                return OVRInput.Get(OVRInput.Button.One);

            default:

                return Input.GetMouseButtonDown(0);

        }

    }

    /// <summary>
    /// On rift and samsung_3dof the app button is read as release of the Escape key.
    /// </summary>
    public bool AppButtonUp()
    {

        switch(devPlatform) {

            case DevPlatform.ximmerse:

                return rc.GetButtonUp(DaydreamButton.App);

            case DevPlatform.rift:

                return Input.GetKeyUp(KeyCode.Escape);

            case DevPlatform.gearVR:

                return Input.GetMouseButtonUp(0);

            case DevPlatform.ximmerse_3dof:

                return rc.GetButtonUp(DaydreamButton.App);

            case DevPlatform.samsung_3dof:

                return Input.GetKeyUp(KeyCode.Escape);

            default:

                return Input.GetMouseButtonUp(0);

        }

    }

    /// <summary>
    /// samsung_3dof reports release of the Back button on the active OVR controller.
    /// </summary>
    public bool AppButtonDown()
    {

        switch (devPlatform)
        {

            case DevPlatform.ximmerse:

                return rc.GetButtonDown(DaydreamButton.App);

            case DevPlatform.rift:

                return Input.GetKeyUp(KeyCode.Escape);

            case DevPlatform.gearVR:

                return Input.GetKeyUp(KeyCode.Escape);

            case DevPlatform.ximmerse_3dof:

                return rc.GetButtonDown(DaydreamButton.App);

            case DevPlatform.samsung_3dof:

                return OVRInput.GetUp(OVRInput.Button.Back, OVRInput.Controller.Active);

            default:

                return Input.GetMouseButtonDown(0);

        }

    }

    public bool AppButtonIsDown()
    {

        switch (devPlatform)
        {

            case DevPlatform.ximmerse:

                return rc.GetButton(DaydreamButton.App);

            case DevPlatform.rift:

                return Input.GetKeyUp(KeyCode.Escape);

            case DevPlatform.gearVR:

                return Input.GetMouseButtonDown(0);

            case DevPlatform.ximmerse_3dof:

                return rc.GetButton(DaydreamButton.App);

            case DevPlatform.samsung_3dof:

                return Input.GetKeyUp(KeyCode.Escape);

            default:

                return Input.GetMouseButtonDown(0);

        }

    }

}
