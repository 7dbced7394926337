/*
 * Clicking the right controller's touchpad moves the cursor object along its local z axis. It adds
 * 2 when the touch y is at most 0.5 and subtracts 2 otherwise, then clamps z to -220..27.
 */
using UnityEngine;

public class TouchPadInput : MonoBehaviour {

	Ximmerse.InputSystem.ControllerInput rc;
	GameObject playerGO;

	// Use this for initialization
	void Start () {
		// Until this delayed lookup runs, playerGO is null and Update ignores clicks.
		Invoke("GetPlayerGO", 1.0f);
		rc = Ximmerse.InputSystem.ControllerInputManager.instance.GetControllerInput(Ximmerse.InputSystem.ControllerType.RightController);
	}

	void GetPlayerGO(){
		playerGO = GameObject.FindGameObjectWithTag("cursor");
	}

	// Update is called once per frame
	void Update () {
		// GetButton stays true while held, so the cursor moves 2 units every frame.
		if(Ximmerse.InputSystem.DaydreamExtension.GetButton(rc, Ximmerse.InputSystem.DaydreamButton.Click) && playerGO != null){
			if(Ximmerse.InputSystem.DaydreamExtension.GetTouchPos(rc).y <= 0.5f){
				playerGO.transform.localPosition += new Vector3(0,0,2.0f);
			}else{
				playerGO.transform.localPosition += new Vector3(0,0,-2.0f);
			}
			LimitRange();
		}
	}

	void LimitRange(){
		// Clamping resets x and y to 0; z = -222 becomes (0,0,-220).
		if(playerGO.transform.localPosition.z <= -220.0f){
			playerGO.transform.localPosition = new Vector3(0,0,-220.0f);
		}
		if(playerGO.transform.localPosition.z >= 27.0f){
			playerGO.transform.localPosition = new Vector3(0,0,27.0f);
		}
	}

}
