/*
 * Gaze handler that sets the shared pen-tool flag to true on an OK button press.
 */
using UnityEngine;

public class Activate_Line_Mode : MonoBehaviour, IGazeHandlers {
		
	public void handleGaze (RaycastHit hit) {
		
		if (CustomInput.customInput.OkButtonDown()) {
			
			GlobalVariables.globalVars.isUsingPenTool = true;
		}
		
	}
	
	public float getTimeToWait (){
	
		return 0f;

	}
	
}
