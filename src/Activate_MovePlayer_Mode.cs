/*
 * Gaze handler that clears the shared move-cursor flag on an OK press, reversing
 * Activate_MoveCursor_Mode.
 */
using UnityEngine;

public class Activate_MovePlayer_Mode : MonoBehaviour, IGazeHandlers {

	public void handleGaze (RaycastHit hit) {
		
		if (CustomInput.customInput.OkButtonDown()) {
			
			GlobalVariables.globalVars.isInMoveCursorMode = false;
		}
		
	}
	
	public float getTimeToWait (){
	
		return 0f;

	}
	
}
