/*
 * Holds only empty Start and Update methods, so it does nothing at runtime.
 */
using UnityEngine;

public class VrVisualDebugger : MonoBehaviour {
    
	void Start () {
		
	}
	

	void Update () {
		
	}
}
