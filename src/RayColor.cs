using UnityEngine;

public class RayColor : MonoBehaviour {
	public GameObject trackedRightHand;
	LayerMask colorPickerlayerMask;
	LayerMask UIlayerMask;
	GameObject activeBrush;
	GameObject BrushTipGO;
	GameObject BrushTipModelGO;
	public GameObject UIPreviewGO; // for primary controller on screen menu (We need to shoot a ray from the brush instead of from CenterEyeAnchor)
	LineRenderer line;
	Ray myRay;
	RaycastHit hit;
	public CustomInput customInput;
	bool usingHandControl;
	public GameObject UI_Reticle_GO_or_LaserPointer; // on Screen UI
	GameObject brushGO; // Used to disable the brush model when showing the menu ON MOBILE, ON RIFT KEEP BRUSH VISIBLE.
	GameObject laserEndPointWhenNotOnMenuUI;
	bool isTouchPad;
    bool isRift;

	void Awake () {
		colorPickerlayerMask = LayerMask.GetMask("ColorPicker");
		UIlayerMask = LayerMask.GetMask("UI");
		// child this under the brush because the start should be the same position as brush. End position is Always "forward" in local coordinates.
		laserEndPointWhenNotOnMenuUI = new GameObject("laserEndPoint");
		laserEndPointWhenNotOnMenuUI.transform.parent = gameObject.transform;
		// Puts the idle laser end one unit along the parent's forward, so with no menu hit the
		// line still points straight out.
		laserEndPointWhenNotOnMenuUI.transform.position = transform.TransformPoint(gameObject.transform.parent.transform.forward);
	}

	void Start () {
		usingHandControl = GlobalVariables.globalVars.usingHandControls;
		if(!usingHandControl)
		{
			UI_Reticle_GO_or_LaserPointer.SetActive(false);
		}else{
			line = GetComponent<LineRenderer>();
			line.enabled = false;
		}

		GetBrushModel();
		isTouchPad = CustomInput.customInput.devPlatform == CustomInput.DevPlatform.gearVR;
        isRift = CustomInput.customInput.devPlatform == CustomInput.DevPlatform.rift;
	}

	/// <summary>
	/// Polls every half second until an object tagged "brush" exists, since it may be spawned after
	/// this script starts.
	/// </summary>
	void GetBrushModel()
	{
		brushGO = GameObject.FindGameObjectWithTag("brush");
		if(brushGO == null)
		{
			Invoke("GetBrushModel", .5f);
		}
	}

	/// <summary>
	/// Each frame the ray from the tracked hand first drives the menu laser, then, if it hits the
	/// colour picker while OK is held, samples the texture colour under the hit point.
	/// </summary>
	void Update () {
		myRay = new Ray(trackedRightHand.transform.position, trackedRightHand.transform.forward);
		CheckForUIHit();
		if (Physics.Raycast(myRay, out hit, 100f, colorPickerlayerMask))
		{
			if(customInput.OkButtonIsDown())
			{
				Renderer rend = hit.transform.GetComponent<Renderer>();
				MeshCollider meshCollider = hit.collider as MeshCollider;

				// Textures need a MeshCollider for hit.textureCoord to be meaningful; any missing
				// piece skips the rest of this frame.
				if (rend == null || rend.sharedMaterial == null || rend.sharedMaterial.mainTexture == null || meshCollider == null)
					return;

				Texture2D tex = rend.material.mainTexture as Texture2D;
				Vector2 pixelUV = hit.textureCoord;
				// UV is 0..1, so scaling by size gives the pixel, e.g. UV (0.5, 0.25) on 256x128
				// reads pixel (128, 32).
				pixelUV.x *= tex.width;
				pixelUV.y *= tex.height;

				Color myColor = tex.GetPixel((int)pixelUV.x, (int)pixelUV.y);
				Material newMaterial = BrushScript.currentStroke.changeColor(myColor); // This function updates the currentStroke Object and returns the updated Material

				// if I haven't painted a stroke yet, the activeBrush object hasn't been activated yet.
				if(activeBrush == null)
				{
					if(GlobalVariables.globalVars.isSinglePlayer)
					{
						activeBrush = GameObject.FindGameObjectWithTag("cursor");
					}else{
						activeBrush = GlobalVariables.globalVars.localCursorGO;
					}
				}
				SetBrushTipColor(newMaterial); // Update the BrushTip to the new color so you know what you'll paint.
				SetUIPreviewColor(newMaterial);
			}
	    }
	}

	/// This code colors the Brush Tip MESH to the Color you select so you can see it.
	void SetBrushTipColor(Material updatedMaterial)
	{
		GlobalVariables.globalVars.currentLineMaterial = updatedMaterial;

		BrushTipGO = activeBrush.transform.Find("BrushTip").gameObject;
		BrushTipGO.GetComponent<MeshRenderer>().material = updatedMaterial;

		// this is kind of a Hack-tastic fix because I'm lazy.
		// Basically if your tip is red, this script sets your stroke to brick red
		// Then since the stroke instantly is created when you draw, when you next draw the stroke will be brick red
		BrushScript brushScript = activeBrush.GetComponent<BrushScript>();
		brushScript.strokeMaterial = updatedMaterial;

		// This is multiplayer (coop) networking stuff. 
		// Since each player has a tip mesh (cursor), we need to tell the network the color change so each player sees it.
		if (!GlobalVariables.globalVars.isSinglePlayer)
		{ 
			GlobalVariables.globalVars.cursorNetworkStuff.currentMaterial = updatedMaterial;
		}
	}

	/// Updates the UI_Preview_QuadGO dynamically
	void SetUIPreviewColor(Material updatedMaterial)
	{
		GlobalVariables.globalVars.currentLineMaterial = updatedMaterial;
		UIPreviewGO.GetComponent<MeshRenderer>().material = updatedMaterial;
	}

	/// Turn on the Laser Pointer On When Menus Are Open 
	void CheckForUIHit()
	{
		if(isTouchPad || isRift) // GearVR and Rift, Laser Pointer should only be on when hovering over the UI and not painting
		{
			// Both raycasts write into the shared hit field, so EnableUILaser uses whichever layer
			// was hit last.
			if (Physics.Raycast(myRay, out hit, 100f, UIlayerMask) || Physics.Raycast(myRay, out hit, 100f, colorPickerlayerMask))
			{
				GlobalVariables.globalVars.isMenuOpen = true;
				EnableUILaser(true);
			}else{
				GlobalVariables.globalVars.isMenuOpen = false;
				DisableUILaser();
			}
		}else if(GlobalVariables.globalVars.isMenuOpen)
		{
			if ((Physics.Raycast(myRay, out hit, 100f, UIlayerMask) || Physics.Raycast(myRay, out hit, 100f, colorPickerlayerMask)))
			{ 
				EnableUILaser(true);
			}else{
				EnableUILaser(false);
			}
		}else{
			DisableUILaser();
		}
	}

	/// <summary>
	/// With hand control a line is drawn to the hit point or the idle end; otherwise the reticle
	/// object is shown instead.
	/// </summary>
	void EnableUILaser(bool didHitMenu)
	{
		if (usingHandControl)
		{
			line.enabled = true;
			line.SetPosition(0, transform.position);
			if(didHitMenu)
			{
				line.SetPosition(1, hit.point);
				if(brushGO != null && isRift)
				{
					brushGO.SetActive(false);
				}
			}else{
				line.SetPosition(1, laserEndPointWhenNotOnMenuUI.transform.position);
			}
		}else{
			UI_Reticle_GO_or_LaserPointer.SetActive(true);
			if(brushGO != null && isTouchPad)
			{
				brushGO.SetActive(false);
			}
		}
	}

	void DisableUILaser()
	{
		if(usingHandControl)
		{
			line.enabled = false;
			if(brushGO != null && isRift)
			{
				brushGO.SetActive(true);
			}
		}else{
			UI_Reticle_GO_or_LaserPointer.SetActive(false);

			// This branch only runs without hand control, which on Rift is never the case, so the
			// GearVR check alone is enough.
			if(brushGO != null && customInput.devPlatform == CustomInput.DevPlatform.gearVR) // GearVR and Rift compatible because this statement never happens on rift
			{
				brushGO.SetActive(true);
			}
		}
	}

}
