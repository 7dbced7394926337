/*
 * Gazing at this object hides it, shows the rocket object, sets the shared colorPicked flag and
 * enters fly mode. switchMode enables the Fly script on the camera mover and sets the cursor's
 * BrushScript and MeshRenderer to the opposite state, so drawing and flying exclude each other.
 * Start must have run before any gaze or switchMode call.
 */
using UnityEngine;

public class EnableFlyMode : MonoBehaviour, IGazeHandlers {
    private Fly flyScript;
    private GlobalVariables globalVars;
    private Renderer rend;
    private GameObject cameraMoverGO;
    public GameObject camRocket;

    void Awake ()
    {
        rend = GetComponent<Renderer>();
    }


    // Use this for initialization
    void Start() {
        cameraMoverGO = GameObject.FindGameObjectWithTag("cameraMover");
        flyScript = cameraMoverGO.GetComponent<Fly>();
		globalVars = Camera.main.GetComponent<GlobalVariables>();
    }

    public void handleGaze (RaycastHit hit)
    {
        rend.enabled = false;

        //Removing the recentering UI
		GlobalVariables.colorPicked = true;
		camRocket.SetActive(true);
      
		switchMode(true);
    }

    public void switchMode (bool enableFly)
    {
		bool drawStateToSet = !enableFly;

		flyScript.enabled = enableFly;

        // Prefers the networked local cursor when set, otherwise the object tagged cursor.
        if(globalVars.localCursorGO != null)
        {
			globalVars.localCursorGO.GetComponent<BrushScript>().enabled = drawStateToSet;

			globalVars.localCursorGO.GetComponent<MeshRenderer>().enabled = drawStateToSet;
        }
        else
        {
            GameObject cursor = GameObject.FindGameObjectWithTag("cursor");
			cursor.GetComponent<BrushScript>().enabled = drawStateToSet;
            cursor.GetComponent<MeshRenderer>().enabled = drawStateToSet;

        }
        
    }

    public float getTimeToWait()
    {

        return 0f;
    }
}
