/*
 * Every time the object is enabled, its renderer takes the current global line material.
 */
using UnityEngine;

public class updateColorOnEnable : MonoBehaviour {

	void OnEnable () {

        // Assigning sharedMaterial shares the global material rather than creating a per-renderer
        // instance.
        GetComponent<MeshRenderer>().sharedMaterial = GlobalVariables.globalVars.currentLineMaterial;
		
	}
}
