using UnityEngine;

public class moveYourselfTest : MonoBehaviour
{

	void Update ()
	{
		// Moves a tenth of a unit per second along local forward.
		transform.Translate(Vector3.forward * (Time.deltaTime / 10)); //move forward slowly, for VR motion sim testing
	}
}
