/*
 * Gaze handler that sets the shared move-cursor flag to true on an OK press, with zero wait.
 */
using UnityEngine;

public class Activate_MoveCursor_Mode : MonoBehaviour, IGazeHandlers {

	public void handleGaze (RaycastHit hit) {
		
		if (CustomInput.customInput.OkButtonDown()) {
			
			GlobalVariables.globalVars.isInMoveCursorMode = true;
			
		}
	}
	
	public float getTimeToWait (){
	
		return 0f;

	}
	
}
