/*
 * Shows the Oculus confirm-quit dialog when Escape is released, logging the time. Start disables
 * this component on the samsung_3dof platform, so Update never runs there.
 */
using UnityEngine;

public class backButtonGearVR : MonoBehaviour
{

    void Start()
    {
        if (CustomInput.customInput.devPlatform == CustomInput.DevPlatform.samsung_3dof)
        {
            enabled = false;
        }
    }

    void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {

            ShowConfirmQuitMenu();

        }
    }

    private void ShowConfirmQuitMenu()
    {
        Debug.Log("[PlatformUI-ConfirmQuit] Showing @ " + Time.time);
        OVRManager.PlatformUIConfirmQuit();
    }

}
