/*
 * A gaze button that starts the screen capture countdown when OK is pressed. Awake replaces the
 * inspector tool reference with the one on screenCap_GO.
 */
using UnityEngine;

public class ScreenCapture_FacePaint : MonoBehaviour, IGazeHandlers
{
	public GameObject screenCap_GO;
	public ScreenCapture_Tool screenCapture_Tool_script;
    public CustomInput customInput;

	void Awake()
	{
		screenCapture_Tool_script = screenCap_GO.GetComponent<ScreenCapture_Tool>();
	}

    public void handleGaze(RaycastHit hit)
    {
        if (customInput.OkButtonDown())
        {
            screenCapture_Tool_script.ActivateCaptureText();
        }
    }

    public float getTimeToWait()
    {
        return 1f;
    }
}
