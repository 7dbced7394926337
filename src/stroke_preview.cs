using UnityEngine;

public class stroke_preview : MonoBehaviour {

  /// <summary>
  /// Start and Update are empty; this component only declares a Stroke field.
  /// </summary>
  Stroke strokeAttributes;

	// Use this for initialization
	void Start () {

	}

	// Update is called once per frame
	void Update () {

	}
}
