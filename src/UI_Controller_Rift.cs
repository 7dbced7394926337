/*
 * Same menu toggle as the 3DOF controller, but setup only polls for the brush. The menu's parent,
 * pose and active state are left as the scene sets them until the first press. Each press toggles
 * the menu and swaps the brush and hint labels. When opening, the menu is placed at this object's
 * pose and then detached.
 */
using UnityEngine;

public class UI_Controller_Rift : MonoBehaviour {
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
        {	//get brush model
			GetBrushModel();
		}

	void GetBrushModel()
	{
		brushGO = GameObject.FindGameObjectWithTag("brush");
        // Retries every half second; the app button is ignored until the brush is found.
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
			// The menu is parented only briefly to copy this object's pose, then unparented so
			// that it stays where it was dropped.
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
		
		if(!GlobalVariables.globalVars.isInMoveCursorMode)
			forwardLabel.SetActive(true);
		else
			moveCursorUpDown.SetActive(true);

	}
}
