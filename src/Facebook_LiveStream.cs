/*
 * Gaze handler that checks its input for an OK press and reports a one-second wait.
 */
using UnityEngine;

public class Facebook_LiveStream : MonoBehaviour, IGazeHandlers {
	
	public CustomInput customInput;
	
	public void handleGaze (RaycastHit hit) {

		if (customInput.OkButtonDown()) {
		

		}

	}

	public float getTimeToWait (){

		return 1f;

	}
}
