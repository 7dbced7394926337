using UnityEngine;

public class ChangeBrushTexture : MonoBehaviour, IGazeHandlers {     //set the strokeMaterial of the brush.
	

	public bool stretchTexture;                                     //the brush strokes stretch the texture. if false, repeats texture
	public GameObject UIPreviewGO;                                    //UI_Preview GO, is setting the material here too
	public Material brushTextureMaterial;                            //The material that we want to set as the brush
	public CustomInput customInput;

	/// <summary>
	/// Applies this icon's texture material to the current stroke on an OK press.
	/// </summary>
	public void handleGaze (RaycastHit hit) {
		
		if (CustomInput.customInput.OkButtonDown()) {
			
			BrushScript.currentStroke.ChangeMaterial(brushTextureMaterial, stretchTexture);
			// Reads the material back from the stroke rather than using brushTextureMaterial, so
			// the preview matches whatever ChangeMaterial stored.
			SetUIPreviewColor(BrushScript.currentStroke.strokeMaterial);

		}
		
	}

	private void SetUIPreviewColor (Material updatedMaterial)
	{
		GlobalVariables.globalVars.currentLineMaterial = updatedMaterial;
		UIPreviewGO.GetComponent<MeshRenderer>().material = updatedMaterial;
	}

	public float getTimeToWait (){
	
		return 0f;

	}

}
