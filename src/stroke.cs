using UnityEngine;

/// <summary> Data structure for a stroke. </summary>
public class Stroke {

	/// <summary> Material given to a line, changeble via stroke picker. </summary>
	public Material strokeMaterial;
	/// <summary> a "secret" method of identifying the original material and matching to the original string </summary>
	public string originalMaterialName;
	/// <summary> which color is selected by the player. </summary>
	public Color color;

	public bool isSingleTap;

	/// <summary> does this stroke stretch, or bubble & pop? </summary>
	public bool shouldStretch = true;

	/// <summary> is this stroke glowing, or not? </summary>
	public bool isGlowing;

	/// <summary> the maximu, width any stroke can spawn at, based on the trigger value this will be scaled down if not 100% trigger </summary>
	public float maxWidth = 0.1f;
	/// <summary> the minimum width any stroke can spawn at, staying a constant no matter the trigger value the player is squeezing </summary>
	public float minWidth = 0.01f;
	/// <summary> the width of the stroke after taking the trigger calulation into account </summary>
	public float width;

	/// <summary> the width of the stroke from the menuSliders </summary>
	public float strokeWidthFromMenu;

	/// <summary>Updated position of the brush.</summary>
	public Vector3 updatedPosition = new Vector3();

	public Vector3 upDir = new Vector3();
	/// <summary>Default material for new stroke instances.</summary>
	public Material paintersBrush = Resources.Load("stroke/brushes/paintersBrush") as Material;

	/// <summary> Default constructor, primarily used for paintersBrush </summary>
	public Stroke(Material strokeMaterial){
		this.strokeMaterial = strokeMaterial;
		color = strokeMaterial.color;
		// A new stroke starts at half the maximum width: 0.1 / 2 = 0.05.
		width = maxWidth/2;
		strokeWidthFromMenu = width;
		originalMaterialName = strokeMaterial.name;
		isGlowing = false;
	}

	/// <summary> Overloaded constructor, so it can be used as default *with* modifications </summary>
	public Stroke(Material strokeMaterial, string originalMaterialName, bool isGlowing){
		this.strokeMaterial = strokeMaterial;
		color = strokeMaterial.color;
		width = maxWidth/2;
		strokeWidthFromMenu = width;
		this.originalMaterialName = originalMaterialName;
		this.isGlowing = isGlowing;
	}

	/// <summary> Copy constructor, used for history and undo references </summary>
	public Stroke(Stroke strokeToDuplicate){
		// width, isSingleTap and the position vectors are not copied. width stays 0 until
		// updateWidth is called.
		strokeMaterial = strokeToDuplicate.strokeMaterial;
		originalMaterialName = strokeToDuplicate.originalMaterialName;
		color = strokeToDuplicate.color;
		shouldStretch = strokeToDuplicate.shouldStretch;
		isGlowing = strokeToDuplicate.isGlowing;
		strokeWidthFromMenu = strokeToDuplicate.strokeWidthFromMenu;
	}
  /// <summary> Instantiates a copy of the parameter material, then returns it. </summary>
  public Material CreateNewMaterial(Material strokeMaterial){
    // Returns a new instance on every call, so edits to it leave the source material and other
    // strokes that use it unchanged.
    return Material.Instantiate(strokeMaterial);
  }

	/// <summary> changes current strokematerial, then reapplying user color on that material </summary>
	public void ChangeMaterial(Material strokeMaterial, bool shouldStretch){
		this.strokeMaterial = CreateNewMaterial(strokeMaterial);
		this.strokeMaterial.color = color;
		if (isGlowing){
			turnOnGlow();
		}
		// The name is taken from the argument rather than the copy, because Unity appends
		// "(Clone)" to instantiated names.
		originalMaterialName = strokeMaterial.name;
		this.shouldStretch = shouldStretch;
	}

	/// <summary> Change the current material of the stroke to the new color provided. </summary>
	public Material changeColor(Color color){
		strokeMaterial = CreateNewMaterial(strokeMaterial);
		strokeMaterial.color = color;
		this.color = color;
		//Turn on emission if neccessary
		if (isGlowing){
			turnOnGlow();
		}
		return strokeMaterial;
	}

	/// <summary> given the percentage from a 3DOF menu, returns the stroke width logically </summary>
	public void changeMenuStrokeWidth(float percentage){
		// percentage is expected in 0..1, e.g. 0.5 gives 0.1 * 0.5 = 0.05. It is not clamped, and
		// minWidth is not applied here.
		strokeWidthFromMenu = maxWidth * percentage;
	}

  /// <summary> Update the width of the brush based on the trigger input. </summary>
  public void updateWidth(float triggerDownFloat){
    // Example: a menu width of 0.05 with the trigger at 0.6 gives 0.03. A released trigger gives
    // 0.
    width = strokeWidthFromMenu * triggerDownFloat;
		Debug.Log(strokeWidthFromMenu);
    Debug.Log(triggerDownFloat);
  }

	private void turnOnGlow(){
		float intensity = 2.0f;
		Color color = strokeMaterial.color * Mathf.LinearToGammaSpace(intensity);
		// The Standard shader only uses _EmissionColor while the _EMISSION keyword is enabled.
		strokeMaterial.EnableKeyword("_EMISSION");
		strokeMaterial.SetColor("_EmissionColor", color);
		isGlowing = true;
	}

	public void toggleGlowEffect(){
		// A copy is made before toggling, so the previous material is left as it was.
		strokeMaterial = CreateNewMaterial(strokeMaterial);
		if (isGlowing){
			strokeMaterial.DisableKeyword("_EMISSION");
			isGlowing = false;
		}else{
			turnOnGlow();
		}
	}
}
