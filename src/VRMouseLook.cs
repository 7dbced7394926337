using UnityEngine;

public class VRMouseLook : MonoBehaviour
{
    /// <summary>
    /// Unity creates MonoBehaviours itself; this constructor performs no setup.
    /// </summary>
    public VRMouseLook(){

    }
}
