/*
 * A gaze button that, when OK is pressed, saves to its slot and plays the capture sound. It shows
 * DONE! for a second, then restores the label text captured in Awake.
 */
using UnityEngine;

public class SaveIcon : MonoBehaviour, IGazeHandlers {
    public SaveLoadControl saveLoadControl;
    public CustomInput customInput;
    private TextMesh buttonTextMesh;
    private string doneText = "DONE!";
    private string buttonText;
    public UI_AudioManager audioManager;
    public int saveSlotNumber;

    void Awake () {
        buttonTextMesh = GetComponentInChildren<TextMesh>();
        // Captured once, so later changes to the label are lost on restore.
        buttonText = buttonTextMesh.text;
    }

    public void handleGaze(RaycastHit hit)
    {
        if (customInput.OkButtonDown())
        {
            saveLoadControl.Save(saveSlotNumber);
            audioManager.UI_ScreenCap();
            buttonTextMesh.text = doneText;
            Invoke("RestoreText",1f);
        }
    }

    void RestoreText()
    {
        buttonTextMesh.text = buttonText;
    }

    public float getTimeToWait()
    {
        return 1f;
    }
}
