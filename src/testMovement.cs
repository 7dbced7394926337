using UnityEngine;

public class testMovement : MonoBehaviour {

	// Use this for initialization
	void Start () {

	}

	// Update is called once per frame
	void Update () {
		// At full axis this turns 150 degrees per second, while vertical pitches 3 * 5 = 15
		// degrees per second.
		float x=Input.GetAxis("Horizontal")* Time.deltaTime * 150.0f;
	    float y=Input.GetAxis("Vertical") * Time.deltaTime * 3.0f;

	    transform.Rotate(0, x, 0);
	    transform.Rotate(y*5,0,0);
	}
}
