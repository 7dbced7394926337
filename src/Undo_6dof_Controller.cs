/*
 * Fires an undo from the right Ximmerse controller's App button, using the check-free setUndo
 * path.
 */
using UnityEngine;
using Ximmerse.InputSystem;

public class Undo_6dof_Controller : MonoBehaviour {
	
	[HideInInspector]
	public ControllerInput rc;

	public UndoLine undoLine;

	void Start () {
		// Looked up once in Start; Update reads its button state every frame.
		rc = ControllerInputManager.instance.GetControllerInput( ControllerType.RightController );
	}

	void Update () {

		if (rc.GetButtonDown(Ximmerse.InputSystem.DaydreamButton.App))
		{
			undoLine.setUndo();
		}

	}
}
