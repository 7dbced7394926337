using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Syncs painting state and material across the network and draws remote players' strokes from
/// their cursor position.
/// </summary>
public class cursorNetworkStuff : NetworkBehaviour {

    StrokeInterface paintStrokeScript;
    BrushScript brushScript;

    [HideInInspector]
    public Material previousMaterial;

    //These insanely verbose local variables used to replace usage of syncList
    //Temporary fix for a linux unity version installation bug that failed to include the syncList 'setDirty()' function
    bool isPaintingLocal;
    private bool wasPaintingOnPrevTick;
    public Material currentMaterial;
    MeshRenderer localMeshRenderer;
    Stroke currentStroke;

    [SyncVar(hook = "updateLocalFingerState")]
    public bool isPainting;

    [SyncVar(hook = "onMaterialChange")]
    public string currentMaterialName;

    /// <summary>
    /// SyncVar hook: the local player already knows its own state, so only remote copies cache the
    /// value.
    /// </summary>
    void updateLocalFingerState(bool isPainting)
    {
        if (isLocalPlayer)
        {
            return;
        }
        isPaintingLocal = isPainting;
    }

    // Super messy method of having all clients keep their material proper as a result of changing the colors online
    // Necessary since synclist was not being setDirty() properly
    void onMaterialChange(string newMaterialName)
    {

        // Names may carry a suffix after a space; only the first part names the resource.
        char splitIntoMaterialNameAndhandName = ' ';
        string[] materialNameBrokenIntoParts = newMaterialName.Split(splitIntoMaterialNameAndhandName);
        string materialName = materialNameBrokenIntoParts[0]; // materialName will be the first part of string
        currentMaterial = Resources.Load("color_picker_colors/standard/" + materialName, typeof(Material)) as Material;

        // An unknown name would leave the cursor without a material, so the last known one is used
        // instead.
        if (currentMaterial == null)
        {
            currentMaterial = previousMaterial;
        }
        GetComponent<MeshRenderer>().material = currentMaterial;

    }

    void Awake() {

        // Runs before Start, so currentMaterial here is the Inspector value; Update sets the real
        // material on each tick.
        currentStroke = new Stroke(currentMaterial);     
    }

    void Start()
    {
        brushScript = this.GetComponent<BrushScript>();
        paintStrokeScript = brushScript.paintStrokeScript;
        // Both start equal so no material command is sent until the colour actually changes.
        currentMaterial = previousMaterial = brushScript.strokeMaterial;

    }



    void Update()
    {

        if (isLocalPlayer)
        {

            //Figuring out the local player's current state, and then feeding that info into [SynVar(hooks)]
            if (Input.GetMouseButtonDown(0))
            {

                // The four branches cover every case; the net result is that isPainting follows
                // whether the button is held.
                isPainting = true;

            }
            else if (Input.GetMouseButton(0))
            {

                isPainting = true;

            }
            else if (Input.GetMouseButtonUp(0))
            {

                isPainting = false;

            }
            else if (!Input.GetMouseButton(0))
            {

                isPainting = false;

            }

            //Transfer the local player's paint data (currently only changeit is the material ) to the brushScript by calling a command
            CmdUpdatePaintingState(isPainting);
            // Material changes go out only while painting, so a colour picked in the menu syncs on
            // the next stroke.
            if (isPainting)
            {

                //Updateing material, if different from the previous frame we send this information over to the server via a command
                // (is different occurs when the player has changed the brush's color)
                if (previousMaterial != currentMaterial) {

                    CmdUpdateMaterial(currentMaterial.name);
                    previousMaterial = currentMaterial;
                }
            }
        }
        else
        {

            //Grabbing non-local player states to draw remote clients' paint strokes

            if (isPaintingLocal)
            {

                //Start new stroke for the brush if starting to draw
                if (!wasPaintingOnPrevTick)
                {
                    // Position, material and orientation are refreshed before each call because
                    // the same Stroke object is reused.
                    currentStroke.updatedPosition = transform.position;
                    currentStroke.strokeMaterial = currentMaterial;
                    currentStroke.upDir = transform.up;

                    paintStrokeScript.startNewStroke(currentStroke);
                    wasPaintingOnPrevTick = true;
                }
                //If already drawing, just add positions to current stroke each tick
                else
                {
                    currentStroke.updatedPosition = transform.position;
                    currentStroke.strokeMaterial = currentMaterial;
                    currentStroke.upDir = transform.up;
                    paintStrokeScript.addToStroke(currentStroke, false);
                    wasPaintingOnPrevTick = true;
                }
            }
            //If menu button pressed (player is not drawing) stop writing to the stroke, and instantiate a new painstroke
            //When a new player is drawing, make sure to give the new player a stroke to draw with
            else if (wasPaintingOnPrevTick)
            {

                currentStroke.updatedPosition = transform.position;
                currentStroke.upDir = transform.up;
                paintStrokeScript.checkForAndHandleSingleTap(currentStroke);
                paintStrokeScript = brushScript.instantiatePaintStroke(false).GetComponent<paintStroke>();
                wasPaintingOnPrevTick = false;
            }
        }
    }

    public override void OnStartLocalPlayer()
    {
        // Only the local player's instance registers itself, so menu code always reaches the local
        // cursor.
        GlobalVariables.globalVars.cursorNetworkStuff = this;
        GlobalVariables.globalVars.localCursorGO = this.gameObject;
        
    }

    [Command]
    void CmdUpdatePaintingState(bool newState)
    {
        // Runs on the server; the SyncVar then carries the value to every client's hook.
        isPainting = newState;
    }

    [Command]
    void CmdUpdateMaterial(string newMaterialName)
    {
        currentMaterialName = newMaterialName;
    }
}
