using UnityEngine;

/// <summary>
/// The icon menu stays detached in world space. While button 0 is held with the menu closed, it is
/// reattached to this object every frame so it follows the controller.
/// </summary>
public class UI_Controller : MonoBehaviour
{

    public GameObject IconUI_Prefab;

    void Start()
    {

        GearVRSetup();

    }

    void GearVRSetup()
    {

        // It starts detached at this object's pose.
        IconUI_Prefab.transform.parent = null;
        IconUI_Prefab.transform.position = this.gameObject.transform.position;
        IconUI_Prefab.transform.rotation = this.gameObject.transform.rotation;

    }

    void Update()
    {

        if (Input.GetMouseButton(0))
        {

            //if the menu is open, set the menu as it's own parent again
            if (GlobalVariables.globalVars.isMenuOpen && IconUI_Prefab.transform.parent != null)
            {

                IconUI_Prefab.transform.parent = null;

            }

            //if the menu is closed, then teleport to GO, And parent it to USE it on a joystick move
            else if (!GlobalVariables.globalVars.isMenuOpen)
            {

                TeleportPosition();

            }

        }

        else if(Input.GetMouseButtonUp(0))
        {

            //Always set the Canvas as it's own parent on release of the joystick, if we're using parent-space on the GO as reference so it moves with the controller
            IconUI_Prefab.transform.parent = null;

        }

    }

    private void TeleportPosition()
    {

        IconUI_Prefab.transform.parent = this.gameObject.transform;
        IconUI_Prefab.transform.position = this.gameObject.transform.position;
        IconUI_Prefab.transform.rotation = this.gameObject.transform.rotation;

    }

}
