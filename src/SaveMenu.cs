using UnityEngine;

public class SaveMenu : MonoBehaviour, IGazeHandlers {
    public CustomInput customInput;
    public GameObject UI_ROTATOR_GO;
    public SaveLoadUI saveLoadUI;
    Animator anim;

    void Awake () {
        anim = UI_ROTATOR_GO.GetComponent<Animator>();
    }

    // Pretty bad to have button logic here, but this is 1 off and this was the fastest way to fix the c# rotator dependency on the inspector
    public void handleGaze(RaycastHit hit)
    {
        if (customInput.OkButtonDown())
        {
            anim.SetTrigger("RotateToSettings");
            saveLoadUI.openSaveLoadMenu = true;
        }
    }

    public float getTimeToWait()
    {
        return 1f;
    }
}
