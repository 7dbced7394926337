using UnityEngine;
/// <summary>
/// Debug only: G clears the canvas.
/// </summary>
public class clearCanvas_QA_Tests : MonoBehaviour {

	public DoClearCanvas doClearCanvasScript;

	// Update is called once per frame
	void Update()
    {
		if (Input.GetKeyDown(KeyCode.G))
		{
			doClearCanvasScript.ClearCanvas();
		}
	}
}
