/*
 * Runs once in Awake, only when both backgrounds are assigned. On devices whose model string
 * contains either listed code, it swaps the heavy background for the lighter one, hides the glow
 * icon and turns off HDR on the main camera.
 */
using UnityEngine;

public class degradeGracefully : MonoBehaviour {

	public GameObject heavyBackground;
	public GameObject preformantBackground;
	public GameObject glowIconGO;
	
	void Awake () {
		
		if (heavyBackground != null && preformantBackground != null) {
			
			degradeIfLowEnd();
		}
	}

	void degradeIfLowEnd() {
		
		string deviceModel = SystemInfo.deviceModel;
		string[] splitDeviceModel = {"G92", "N92"};// splitDeviceModel is equal to S6 and S5 device models
		
		for (int i = 0; i < splitDeviceModel.Length; i++) {

			if(deviceModel.IndexOf(splitDeviceModel[i]) > -1) {
				
				DisableGlow();
				preformantBackground.SetActive(true);
				heavyBackground.SetActive(false);
			}
		}
	}

	void DisableGlow(){
		
		glowIconGO.SetActive(false);
		Camera.main.allowHDR = false;
	}
}
