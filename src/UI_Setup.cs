/*
 * Attaches this object to the object tagged "leftHand" unless the platform is samsung_3dof.
 */
using UnityEngine;

public class UI_Setup : MonoBehaviour {

	GameObject activeLeftHandGO;

	void Start () {
		activeLeftHandGO = GameObject.FindGameObjectWithTag ("leftHand");

        // If no object has the tag, activeLeftHandGO is null and reading its transform throws; the
        // catch logs the error and the object stays unparented.
        try
        {
            if (CustomInput.customInput.devPlatform != CustomInput.DevPlatform.samsung_3dof)
            {
                transform.parent = activeLeftHandGO.transform;
            }
        }
        catch (System.Exception e)
        {
            Debug.LogError("Can't find game object with tag leftHand. This probably happened due to an sdk update. Error: " + e);
        }
	}

}
