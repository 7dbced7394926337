using UnityEngine;

public class Modal_UI_Setup : MonoBehaviour
{
	public GameObject MainUI_GO; //shrink this down
	public GameObject SubMenuPlacement_GO; //move this sub menu uis to this

	void OnEnable ()
	{
		// The main UI drops to 1% scale while this menu is open, and OnDisable restores it to full
		// size.
		MainUI_GO.transform.localScale = new Vector3(.01f,.01f,.01f); //shrink down main ui
		
		//move this sub menu to where we said
		if(CustomInput.customInput.devPlatform == CustomInput.DevPlatform.gearVR){
			// The menu moves to the placement anchor only on Gear VR.
			this.gameObject.transform.position = SubMenuPlacement_GO.transform.position;
			this.gameObject.transform.rotation = SubMenuPlacement_GO.transform.rotation;
		}

	}


	void OnDisable ()
	{
		MainUI_GO.transform.localScale = Vector3.one;
		this.gameObject.SetActive(false);
	}

}
