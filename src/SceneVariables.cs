/*
 * Keeps its object alive across scene loads, carrying the GearVR controller flag.
 */
using UnityEngine;

public class SceneVariables : MonoBehaviour {
    [HideInInspector] public bool GearVRControllerConnected;

    void Awake () {
        DontDestroyOnLoad (gameObject);
	}
}
