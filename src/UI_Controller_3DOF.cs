/*
 * Toggles a floating menu with the app button on a 3DOF setup. Start detaches and hides the menu,
 * then polls for the object tagged "brush" until it exists. Each press then shows or hides the
 * menu, swapping the brush and the hint labels and setting the global menu flag. When opening, the
 * menu is placed at this object's pose and left there in world space.
 */
using UnityEngine;

public class UI_Controller_3DOF : MonoBehaviour {
	
	public GameObject UI_Prefab;
	public CustomInput customInput;
    GameObject brushGO;

	[HideInInspector]
	public bool menuOpen = false;

	public UI_AudioManager ui_Audio;

	public GameObject okLabel;
	public GameObject forwardLabel;

	public GameObject moveCursorUpDown;
    public GameObject player_Pos_GearVR_3DOF;

    void Start () {
		GearVRSetup();
	}

     void GearVRSetup()
        {			
			// Detaching keeps the menu from following this object while it is hidden.
			UI_Prefab.transform.parent = null;
			UI_Prefab.transform.position = gameObject.transform.position;
			UI_Prefab.transform.rotation = gameObject.transform.rotation;
			UI_Prefab.SetActive(false);
			menuOpen = false;
			moveCursorUpDown.SetActive(false);
			//get brush model
			GetBrushModel();
		}

	void GetBrushModel()
	{
		brushGO = GameObject.FindGameObjectWithTag("brush");
        // Retries every half second until the brush exists; Update ignores the app button until
        // then, because MenuOpened and MenuClosed use brushGO.
        if (brushGO == null)
        {
            Invoke("GetBrushModel", .5f);
        }
	}


	void Update () {

			if(customInput.AppButtonDown() && brushGO != null)
			{
				if(menuOpen) {
					menuOpen = false;
					UI_Prefab.SetActive(false);
					MenuClosed();
				}
				else if(!menuOpen) {
					menuOpen = true;
					UI_Prefab.SetActive(true);
					TeleportAndDrop();
					MenuOpened();
				}
			}
	}

		private void TeleportAndDrop()
		{
			// Parenting and then unparenting copies this object's pose once, leaving the menu
			// fixed in the world.
			UI_Prefab.transform.parent = gameObject.transform;
			UI_Prefab.transform.position = gameObject.transform.position;
			UI_Prefab.transform.rotation = gameObject.transform.rotation;
			UI_Prefab.transform.parent = null;			
		}

	void MenuOpened()
	{
		GlobalVariables.globalVars.isMenuOpen = true;
		brushGO.SetActive(false);
		forwardLabel.SetActive(false);
		moveCursorUpDown.SetActive(false);
		okLabel.SetActive(true);
		ui_Audio.UI_OpenCloseSound();
	}

	void MenuClosed()
	{
		GlobalVariables.globalVars.isMenuOpen = false;
		brushGO.SetActive(true);
		okLabel.SetActive(false);
		
		// Restores whichever hint matches the current cursor mode; MenuOpened hides both.
		if(!GlobalVariables.globalVars.isInMoveCursorMode)
			forwardLabel.SetActive(true);
		else
			moveCursorUpDown.SetActive(true);

	}
 }
