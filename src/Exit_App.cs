/*
 * On an OK press while gazed at, asks the Oculus platform UI to confirm quitting.
 */
using UnityEngine;

public class Exit_App : MonoBehaviour, IGazeHandlers {
	
	public CustomInput customInput;
	
	public void handleGaze (RaycastHit hit) {

		if (customInput.OkButtonDown()) {

			 OVRManager.PlatformUIConfirmQuit();

		}

	}

	public float getTimeToWait (){

		return 1f;

	}
}
