/*
 * Turns right-trigger input into paint strokes for the local or single-player brush. A press
 * starts a stroke at the nozzle, holding adds points and plays the brush sound, and releasing (or
 * opening the menu mid-stroke) finishes it and creates a new paint-stroke object for the next
 * stroke. Awake creates the static Stroke and the first paint-stroke instance before Start places
 * the brush on a hand anchor, or unparents it for a remote player. The brush can also be pushed
 * along its local z axis, within clamped bounds, by the touchpad in move-cursor mode or by
 * horizontal mouse motion on gearVR while painting.
 */
using UnityEngine.Networking;
using UnityEngine;


public class BrushScript : NetworkBehaviour {

    MeshLineRenderer currentLine;
    int numClicks = 0;
    /// <summary>
    /// Local-z bounds used by moveCursorOnZAxis; any step past them is clamped and the brush is not
    /// moved that call.
    /// </summary>
    private float maxZPosition = 20f;
    private float minZPosition = -.85f;
    private float magnifierThreshold = 5f;

    public GameObject player;
    public GameObject test;

    //paint stroke vars
    public static Stroke currentStroke;
    private CustomInput customInput;
    private GameObject rightHandAnchor, leftHandAnchor, paintOriginPointGO;
    private bool isRightHand;
    public GameObject nozzle;
    public GameObject debugTextGO;
    public TextMesh debugText;
    public float width;
    public float minWidth;
    public float maxWidth;
    public Material strokeMaterial;
    public GameObject myStrokesParentGO;
    public GameObject allOtherStokesParentGO;
    /// <summary>
    /// Brush's current local z, read from the transform in Start and advanced only when a z step
    /// lands inside the bounds.
    /// </summary>
    private float currentZ;
    private GlobalVariables globalVariables;
    private bool menuIsClosed;
    /// <summary>
    /// Set when a stroke is started, so the add and finish branches only act on a stroke that was
    /// begun with a press while the menu was closed.
    /// </summary>
    private bool wasPainting = false;
    private bool isMovingAwayFromUs = false;
    public bool isUsingPenTool;

    //Below variables relate to drawing lines
    public StrokeInterface paintStrokeScript;
    public GameObject paintStrokeGO;
    private GameObject paintStrokeInstance;
    private float magnification;
    private float updatedZ;
    private Vector3 destination;
    /// <summary>
    /// Latched when a step would go below minZPosition; while set, only positive (outward) input is
    /// accepted.
    /// </summary>
    private bool isAtMinZPostion;
    private AudioSource brushAudio;

    private string currentPlatform;
    private int debugCount = 0;

    public GameObject brushModel;

    private void Update() {

        // Remote copies of a networked brush skip all input handling; they are only parented in
        // Start.
        if (isLocalPlayer || GlobalVariables.globalVars.isSinglePlayer) {

            menuIsClosed = !GlobalVariables.globalVars.isMenuOpen;

            isUsingPenTool = GlobalVariables.globalVars.isUsingPenTool;

            // Runs before and independently of the painting branches, so z can be adjusted while
            // the OK button is held in either tool mode.
            if (GlobalVariables.globalVars.isInMoveCursorMode) {

                if (customInput.OkButtonIsDown()) {

                    Vector2 input = OVRInput.Get(OVRInput.Axis2D.PrimaryTouchpad);

                    moveCursorOnZAxis(input.y);

                }

            }

            // Both branches follow the same start, add and finish sequence; here addToStroke
            // receives isUsingPenTool, which is true inside this branch, while the else branch
            // passes false.
            if (isUsingPenTool) {

                if (customInput.GetRightTriggerDown() && menuIsClosed) {

                    // Position and up direction are written into the shared Stroke before
                    // startNewStroke, so the stroke begins at the nozzle's current pose.
                    currentStroke.updatedPosition = nozzle.transform.position;
                    currentStroke.upDir = nozzle.transform.up;

                    currentStroke.updateWidth(1f);

                    paintStrokeScript.startNewStroke(currentStroke);

                    wasPainting = true;

                }

                if (customInput.RightTriggerIsDown() && wasPainting && menuIsClosed) { //Add points to line to be drawn as you shoot

                    // currentPlatform holds the enum name from Awake, so this matches
                    // DevPlatform.gearVR. Mouse X is negated, so positive horizontal motion pulls
                    // the brush toward lower z.
                    if(currentPlatform == "gearVR") {

                        moveCursorOnZAxis(Input.GetAxis("Mouse X") * -1f);

                    }

                    if (menuIsClosed) { //If menu is open, turn off strokes

                        currentStroke.updatedPosition = nozzle.transform.position;
                        currentStroke.upDir = nozzle.transform.up;

                        currentStroke.updateWidth(1f);

                        paintStrokeScript.addToStroke(currentStroke, isUsingPenTool);

                        if (!brushAudio.isPlaying) {

                            brushAudio.Play();

                        }

                    }

                }

                // && binds tighter than ||, so this reads (trigger released && painting && menu
                // closed) || (menu open && painting): opening the menu ends an active stroke even
                // while the trigger is still held.
                if (customInput.getRightTriggerUp() && wasPainting && menuIsClosed || !menuIsClosed && wasPainting) { //If the menu is open and we stop drawing, finish that stroke too. If we dont, it will keep being drawn in

                    currentStroke.updatedPosition = nozzle.transform.position;
                    currentStroke.upDir = nozzle.transform.up;

                    paintStrokeScript.checkForAndHandleSingleTap(currentStroke);

                    // Creates a fresh paint-stroke object and repoints paintStrokeScript at it,
                    // leaving the finished stroke on the previous object.
                    instantiatePaintStroke(true);

                    // Cleared so this finish branch does not fire again on later frames while the
                    // menu stays open.
                    wasPainting = false;

                    brushAudio.Stop();

                }

            }

            else {

                if (customInput.GetRightTriggerDown() && menuIsClosed) {

                    Debug.Log("test");

                    currentStroke.updatedPosition = nozzle.transform.position;
                    currentStroke.upDir = nozzle.transform.up;

                    currentStroke.updateWidth(1f);

                    paintStrokeScript.startNewStroke(currentStroke);

                    wasPainting = true;

                }

                if (customInput.RightTriggerIsDown() && wasPainting && menuIsClosed) { //Add points to line to be drawn as you shoot

                    if (currentPlatform == "gearVR") {

                        moveCursorOnZAxis(Input.GetAxis("Mouse X") * -1f);

                    }

                    if (menuIsClosed) { //If menu is open, turn off strokes

                        currentStroke.updatedPosition = nozzle.transform.position;
                        currentStroke.upDir = nozzle.transform.up;

                        currentStroke.updateWidth(1f);

                        paintStrokeScript.addToStroke(currentStroke, false);

                        if (!brushAudio.isPlaying) {

                            brushAudio.Play();

                        }

                    }

                }

                if (customInput.getRightTriggerUp() && wasPainting && menuIsClosed || !menuIsClosed && wasPainting) { //If the menu is open and we stop drawing, finish that stroke too. If we dont, it will keep being drawn in

                    currentStroke.updatedPosition = nozzle.transform.position;
                    currentStroke.upDir = nozzle.transform.up;

                    paintStrokeScript.checkForAndHandleSingleTap(currentStroke);

                    instantiatePaintStroke(true);

                    wasPainting = false;

                    brushAudio.Stop();

                }

            }

        }

    }

    private void resetBrushPosition() {

        GameObject leftHand = GameObject.FindGameObjectWithTag("leftHandPlayerObject");

        this.gameObject.transform.position = leftHand.transform.position;

    }

    /// <summary>
    /// Converts raw axis input into a z step whose size grows with distance. Example: input 0.5 at
    /// currentZ 2 gives 0.0075 plus 2 × 0.006 = 0.012, so z becomes 2.0195; at currentZ 10 the
    /// extra term is 10 × 0.02 = 0.2, so the same input moves much further.
    /// </summary>
    private void moveCursorOnZAxis(float input) {

        // Computed from the sign of the raw input before scaling, so it decides whether the min-z
        // latch may be left.
        isMovingAwayFromUs = input > 0;

        if (!isAtMinZPostion || (isAtMinZPostion && isMovingAwayFromUs)) {

            isAtMinZPostion = false;

            // Ignores zero and any input with magnitude 2 or more.
            if (input != 0 && Mathf.Abs(input) < 2) {

                input *= .015f;

                magnification = currentZ < 4f ? currentZ * .006f : currentZ * .020f;

                // The distance term is added in the direction of travel, so negative input grows
                // more negative.
                input = input > 0 ? input + magnification: input - magnification;

                updatedZ = currentZ + input;

                // Only the in-range branch below moves the transform and updates currentZ; the
                // clamping branches just record the bound in updatedZ.
                if (updatedZ < minZPosition) {

                    isAtMinZPostion = true;

                    updatedZ = minZPosition;

                }

                else if (updatedZ > maxZPosition) {

                    updatedZ = maxZPosition;
                    
                }

                else {

                    destination.z = updatedZ;
                    this.transform.localPosition = destination;
                    currentZ = updatedZ;

                }

            }

        }

    }

    /// <summary>
    /// Changes width by a quarter of the vertical mouse axis and clamps it. Example: width 1, input
    /// 0.4 gives 1.1, and a result under minWidth snaps to minWidth.
    /// </summary>
    private void handleMouseY() { //Used for changing the width/ size of the paintStroke

        float input = Input.GetAxis("Mouse Y");

        if (input != 0 && Mathf.Abs(input) < 2) {

            width += input * .25f;

            if (width < minWidth) {

                width = minWidth;

            }

            else if (width > maxWidth) {

                width = maxWidth;

            }

        }

    }

    private void Start() {
        // Seeds currentZ from the position set in the scene, so the first z step starts from
        // there.
        currentZ = this.transform.localPosition.z;

        menuIsClosed = GlobalVariables.globalVars.isMenuOpen;

        if (isLocalPlayer || GlobalVariables.globalVars.isSinglePlayer) {

            rightHandAnchor = GameObject.FindGameObjectWithTag("rightHand");
            leftHandAnchor = GameObject.FindGameObjectWithTag("leftHandPlayerObject");

            // On samsung_3dof the stroke origin follows whichever hand holds the tracked remote:
            // right if a right remote is connected, otherwise left. Every other platform uses the
            // right-hand anchor.
            if(CustomInput.customInput.devPlatform == CustomInput.DevPlatform.samsung_3dof) {

                isRightHand = OVRInput.IsControllerConnected(OVRInput.Controller.RTrackedRemote);

                paintOriginPointGO = isRightHand ? rightHandAnchor : leftHandAnchor;

            }

            else {

                paintOriginPointGO = rightHandAnchor;
            }

            setControllerHandedness(gameObject, paintOriginPointGO);

        }

        else {

            this.transform.parent = null;

            // The paint stroke made in Awake is drawn by the remote player, so it is theirs.
            paintStrokeInstance.transform.parent = allOtherStokesParentGO.transform;

        }

    }

    /// <summary>
    /// Parents playerObject first and then copies world position and rotation, which leaves it with
    /// zero local offset, so it follows the anchor from then on.
    /// </summary>
    public static void setControllerHandedness(GameObject playerObject, GameObject paintOriginPointGO) {

        playerObject.transform.parent = paintOriginPointGO.transform;
        playerObject.transform.position = paintOriginPointGO.transform.position;
        playerObject.transform.rotation = paintOriginPointGO.transform.rotation;

    }

    void Awake() {

        destination = new Vector3();

        // Both stroke parents are found by tag here, before instantiatePaintStroke below needs
        // myStrokesParentGO.
        myStrokesParentGO = GameObject.FindGameObjectWithTag("myStrokesParent");
        allOtherStokesParentGO = GameObject.FindGameObjectWithTag("strokeParent");

        // Static, so every BrushScript in the scene shares this one Stroke. Set first, so the
        // paintStroke made below carries a copy of it.
        currentStroke = new Stroke(strokeMaterial);

        instantiatePaintStroke(true); //To initialize Awake() and Start() in PaintStroke Script

        GameObject customInputGO = GameObject.FindGameObjectWithTag("customInput");

        // Kept for the per-frame trigger queries in Update; Start reads the static
        // CustomInput.customInput instead.
        customInput = customInputGO.GetComponent<CustomInput>();

        currentPlatform = customInput.devPlatform.ToString();

        brushAudio = GetComponent<AudioSource>();

        if (currentPlatform == "gearVR") {

            // Fixed model rotation applied only for gearVR.
            brushModel.transform.Rotate(-110.35f, 60f, 151.98f);

        }

    }

    /// <summary>
    /// Instantiates a paint-stroke object, parents it under the local or the others' stroke parent,
    /// and makes it the target of later startNewStroke and addToStroke calls.
    /// </summary>
    public GameObject instantiatePaintStroke(bool createdByMe) {

        paintStrokeInstance = Instantiate(paintStrokeGO);

        if (createdByMe) {

            paintStrokeInstance.transform.parent = myStrokesParentGO.transform;
            
        }

        else {

            paintStrokeInstance.transform.parent = allOtherStokesParentGO.transform;

        }

        paintStrokeScript = paintStrokeInstance.GetComponent<StrokeInterface>();

        if(currentStroke != null) {

            // Replaces the shared static Stroke with a new object built from the previous one, so
            // the new paint stroke does not share a Stroke object with the one just finished. A
            // null currentStroke is passed on as null.
            currentStroke = new Stroke(currentStroke);

        }

        paintStrokeInstance.GetComponent<paintStroke>().currentStroke = currentStroke;

        return paintStrokeInstance;

    }

    private void enableChildParticles() {
    }

    private void disableChildParticles() {
    }
}
