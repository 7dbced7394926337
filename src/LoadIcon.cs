using UnityEngine;

public class LoadIcon : MonoBehaviour,IGazeHandlers {

	//this script lives on each material icon prefab and is the thing that handles the gaze-over action that loads a material from the save/load menu
	public SaveLoadControl saveLoadControl;
	public int loadSlotNumber; //set this number on each particular instantiated load icon prefab
	public CustomInput customInput;
	TextMesh buttonTextMesh;
	string buttonText;
	string doneText = "DONE!";
	public UI_AudioManager audioManager;
	public DoClearCanvas doClearCanvas;

	//get the button's text mesh, grab its text so we can restore it when we're done
	void Awake() {

		buttonTextMesh = this.GetComponentInChildren<TextMesh>();
		buttonText = buttonTextMesh.text;
	}

	public void handleGaze(RaycastHit hit)
	{
		//when we gaze at the icon and press the button, then clear the canvas and load the material icon
		if(customInput.OkButtonDown()) {

			// The canvas is cleared before Load so the saved strokes are not added on top of the
			// current ones.
			doClearCanvas.ClearCanvas();
			saveLoadControl.Load(loadSlotNumber);

			//play success sound
			audioManager.UI_ScreenCap();

			//change the button text to indicate the action is done
			buttonTextMesh.text = doneText;

			// After one second the label captured in Awake is put back.
			Invoke("RestoreText", 1.0f);
		}
		
	}

	void RestoreText() {
		//put this here in case we don't close the material ui and then open it again
		buttonTextMesh.text = buttonText;
	}

	public float getTimeToWait()
	{
		return 1.0f;
	}

}
