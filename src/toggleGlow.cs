/*
 * When OK is pressed while this object is gazed at, glow on the current stroke is toggled. The
 * resulting material is shown on the UI preview and becomes the current line material.
 */
using UnityEngine;

public class toggleGlow : MonoBehaviour, IGazeHandlers {

	public GameObject UIPreviewGO;
	public CustomInput customInput;

	public void handleGaze(RaycastHit hit){
		if (customInput.OkButtonDown()){
			BrushScript.currentStroke.toggleGlowEffect();

			SetUIPreviewColor(BrushScript.currentStroke.strokeMaterial);
		}
	}

	private void SetUIPreviewColor(Material updatedMaterial){
		//CHANGE THE UI TO THE PREVIEW ONE
    GlobalVariables.globalVars.currentLineMaterial = updatedMaterial;
    UIPreviewGO.GetComponent<MeshRenderer>().material = updatedMaterial;
	}

	public float getTimeToWait(){
		// Returns 0, where the other gaze handlers here return 1.
		return 0;
	}
}
