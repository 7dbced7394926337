using UnityEngine;
using UnityEngine.UI;
public class OurFPSCounter : MonoBehaviour {
	public Text fpsText;

	// Update is called once per frame
	void Update () {
		fpsText.text = OVRPlugin.GetAppFramerate().ToString();
	}

	//Set as child of camera
	void Start() {
		// Parenting to the main camera keeps the counter in view.
		gameObject.transform.parent = Camera.main.transform;
	}
}
