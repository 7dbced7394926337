/*
 * Gaze handler that deactivates its parent object, captured in Awake, when this script's own input
 * reference reports an OK press.
 */
using UnityEngine;

public class Close_UI : MonoBehaviour, IGazeHandlers {
	
	public CustomInput customInput;
	
	private GameObject thisUIParent;
	
	void Awake (){
		thisUIParent = gameObject.transform.parent.gameObject;
	
	}

	public void handleGaze (RaycastHit hit) {

		if (customInput.OkButtonDown()) {
			thisUIParent.SetActive(false);
		}

	}

	public float getTimeToWait (){

		return 1f;

	}
}
