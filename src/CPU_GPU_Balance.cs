using UnityEngine;

/// <summary>
/// Sets fixed clock levels: lowest CPU, higher GPU, since rendering is the load here.
/// </summary>
public class CPU_GPU_Balance : MonoBehaviour {

	// Use this for initialization
	void Awake () {

		OVRManager.cpuLevel = 0;
		OVRManager.gpuLevel = 2;
		
	}

	

	
}
