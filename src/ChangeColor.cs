using UnityEngine;

/// <summary>
/// Colour swatch. Gazing makes its material the current line, brush tip and stroke material, and in
/// multiplayer also the networked cursor material.
/// </summary>
public class ChangeColor : MonoBehaviour, IGazeHandlers {
	private Renderer rend;
	private Material thisMaterial; /*Which Material is this material supposed to represent*/

	private ParticleSystem myParticles;

	private GlobalVariables globalVars;
	private cursorNetworkStuff cursorNetworkStuff;
	private BrushScript cursorBrushScript;
	private GameObject BrushTipGO;
	private GameObject brushTipModelGO;

	void Awake () {
		rend = GetComponent<Renderer>();
		// Renderer.material returns a per-renderer instance, so this swatch holds its own copy
		// rather than the shared asset.
		thisMaterial = rend.material;
		globalVars = Camera.main.GetComponent<GlobalVariables>();
	}

	public void handleGaze(RaycastHit hit)
	{
		globalVars.currentLineMaterial = thisMaterial;
		GameObject cursorGO;
		if(globalVars.isSinglePlayer){
			cursorGO = GameObject.FindGameObjectWithTag("cursor");
		}else/*Multiplayer*/{
			cursorGO = globalVars.localCursorGO;
		}

		//This will only run on the first colorPickerUI
		if(BrushTipGO == null){
			// Cached once. The cursor found on the first gaze keeps being used for all later
			// gazes.
			BrushTipGO = cursorGO.transform.Find("BrushTip").gameObject;
			brushTipModelGO = cursorGO.transform.Find("BrushTipModel").gameObject;
			cursorBrushScript = cursorGO.GetComponent<BrushScript>();
		}
		//Change visual of current color preview
		BrushTipGO.GetComponent<MeshRenderer>().material = thisMaterial;
		brushTipModelGO.GetComponent<MeshRenderer>().material = thisMaterial;

		//Change the strokeMaterial
		cursorBrushScript.strokeMaterial = thisMaterial;
		// Strokes are built from the current stroke, so it takes the swatch's colour too.
		BrushScript.currentStroke.changeColor(thisMaterial.color);
		//Only do this when not single player
		if(!globalVars.isSinglePlayer){
			globalVars.cursorNetworkStuff.currentMaterial = thisMaterial;
		}
	}

	public float getTimeToWait()
	{
		return 1f;
	}
}
