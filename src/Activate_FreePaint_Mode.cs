/*
 * Gaze handler that, on an OK button press while gazed at, turns the shared pen-tool flag off and
 * asks for no wait.
 */
using UnityEngine;

public class Activate_FreePaint_Mode : MonoBehaviour, IGazeHandlers {
	
	// Use this for initialization
	void Awake () {
		
		
	}
	
	public void handleGaze (RaycastHit hit) {
		
		if (CustomInput.customInput.OkButtonDown()) {
			
			GlobalVariables.globalVars.isUsingPenTool = false;
			
		}
		
	}
	
	public float getTimeToWait (){
	
		return 0f;

	}
	
}
