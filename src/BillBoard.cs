/*
 * Each late update, copies the main camera's rotation so this object faces the same way.
 */
using UnityEngine;

public class BillBoard : MonoBehaviour
{

    Quaternion originalRotation;

    void LateUpdate()
    {
        transform.rotation = Camera.main.transform.rotation;
    }


}
