/*
 * A four-stage controller tutorial run as a state machine driven by Update. Start builds four
 * TutorialObjects, each holding initialize, wait and uninitialize delegates, and Update calls
 * whichever one matches the current object's state. Initialize steps rotate a model of the
 * controller a little each frame until a rotation component crosses a threshold, then switch to
 * wait. The wait step pulses a highlighted button until the user presses it. Uninitialize advances
 * currentTutIndex, and the last stage writes a marker file and deactivates this object. The pulse
 * helpers share one stored renderer and material, so only one part can be highlighted at a time.
 */
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Tutorial_Manager : MonoBehaviour 
{
	public GameObject	trigger;
	public GameObject okButton;
	public GameObject backButton;
	public GameObject controller;
	public GameObject moveButtons;
	public GameObject menuButton;

	private CustomInput customInput;
	public Material highlightMaterial;
	/// <summary>
	/// Set by the U key or by a press in a wait step; it stays true so that later frames keep
	/// rotating the model back even after the button is released, and each uninitialize step clears
	/// it.
	/// </summary>
	private bool userInputSatisfied;
	private Color activeColor = Color.green;
	private MeshRenderer currentMeshRenderer;
	private Material originalMaterial;
	private Color originalColor;
	/// <summary>
	/// Guards prepareToPulse so that the original material is captured only once per highlight.
	/// </summary>
	private bool isPulsing;


	/// <summary>
	/// Captured in Start so returnToNeutralPosition can undo the rotations and sway of the painting
	/// stage.
	/// </summary>
	private Vector3 originalContollerPosition;
	private Quaternion originalControllerRotation;

	private int currentTutIndex = 0;
	private TutorialObject currentTutorial;
	private bool tutorialIsOver = false;

	private Quaternion rotateToValues;
	private float totalRotationValue = 0f;


	private enum TutorialState
	{
		initialize, wait, uninitialize
	}


	/// <summary>
	/// Each instance starts in TutorialState.initialize, the enum's default value.
	/// </summary>
	private class TutorialObject
	{
		public TutorialState currentState;
		public Initialize initialize;
		public WaitForUserToComplete waitForUserToComplete;
		public Uninitialize uninitialize;


		public delegate void Initialize ();
		public delegate void WaitForUserToComplete ();
		public delegate void Uninitialize ();		
	}

	private TutorialObject[] tutorialObjects = new TutorialObject[4];



	/// <summary>
	/// Must run before makeThisPulse or stopPulsing, which act on the renderer stored here. The
	/// initialize steps call it every frame; only the first call until stopPulsing saves the material.
	/// </summary>
	void prepareToPulse(GameObject controllerObject)
	{
		if (isPulsing)
			return;
		isPulsing = true;
		currentMeshRenderer = controllerObject.GetComponent<MeshRenderer> ();
		originalMaterial = currentMeshRenderer.material;
		originalColor = originalMaterial.color;
		currentMeshRenderer.material = highlightMaterial;
	}


	void makeThisPulse(GameObject controllerObject)
	{
		// PingPong on Time.time runs 0 to 1 and back over two seconds, fading from black to the
		// highlight colour; at Time.time 1.5 the factor is 0.5, halfway between.
		currentMeshRenderer.material.color = Color.Lerp( Color.black, highlightMaterial.color,  Mathf.PingPong ( Time.time, 1f ) );
	}


	void stopPulsing(GameObject controllerObject)
	{
		isPulsing = false;
		// Restores the material saved in prepareToPulse, then its colour, since the pulse changed
		// the colour of the instance in use.
		currentMeshRenderer.material = originalMaterial;
		currentMeshRenderer.material.color = originalColor;
	}


	void updateState(TutorialState state)
	{
		currentTutorial.currentState = state;
	}


	void Start()
	{
		// Stored here and used by every wait step to read button presses.
		customInput = CustomInput.customInput;

		originalContollerPosition = controller.transform.position;
		originalControllerRotation = controller.transform.rotation;

		#region initializeTutorialOne
			TutorialObject tutorialOne = new TutorialObject();
			#region ONE	
			tutorialOne.initialize = initializeTutorial;
			tutorialOne.waitForUserToComplete = waitForButtonPress;
			tutorialOne.uninitialize = uninitializeTutorial;
			#endregion
			// Array order is the run order; currentTutIndex moves through indices 0 to 3.
			tutorialObjects [0] = tutorialOne;
			#endregion

		#region initializeTutorialTwo
			TutorialObject tutorialTwo = new TutorialObject();
			#region Two
				tutorialTwo.initialize = initializePaint;
				tutorialTwo.waitForUserToComplete = waitForUsertoPaint;
				tutorialTwo.uninitialize = uninitializePaintTut;
			#endregion
				tutorialObjects [1] = tutorialTwo; 
		#endregion

			#region initializeTutorialThree
			TutorialObject tutorialThree = new TutorialObject();
			#region Three
			tutorialThree.initialize = initializeMoveTut;
			tutorialThree.waitForUserToComplete = waitForMoveButtonPress;
			tutorialThree.uninitialize = uninitializeMoveTut;
			#endregion
			tutorialObjects [2] = tutorialThree; 
			#endregion

			#region initializeTutorialFour
			TutorialObject tutorialFour = new TutorialObject();
			#region Four
			tutorialFour.initialize = initializeMenuTut;
			tutorialFour.waitForUserToComplete = waitForMenuPress;
			tutorialFour.uninitialize = uninitializeMenuTut;
			#endregion
			tutorialObjects [3] = tutorialFour; 
			#endregion
	}


	void Update()
	{
		if (Input.GetKeyDown (KeyCode.U)) {
			userInputSatisfied = true;
		}

		if (tutorialIsOver != true)
		{
			// Fetched fresh every frame so that updateState acts on the stage selected by the
			// current index.
			currentTutorial = tutorialObjects [currentTutIndex];

			switch (currentTutorial.currentState)
			{
			case TutorialState.initialize:

			    currentTutorial.initialize();
				break;

			case TutorialState.wait:

				currentTutorial.waitForUserToComplete ();
				break;

			case TutorialState.uninitialize:

				currentTutorial.uninitialize ();
				break;

			default:
				gameObject.SetActive (false);
				break;
			}		
		}
	}


	void initializeTutorial ()
	{
		prepareToPulse (okButton);
		makeThisPulse (okButton);
		// Moves toward wait once the quaternion's x component drops below -0.5.
		rotateController (Vector3.right, 50f, -.5f, -1, TutorialState.wait);
	}

	void waitForButtonPress ()
	{
		makeThisPulse (okButton);

		if (userInputSatisfied || customInput.OkButtonDown() == true) 
		{
			userInputSatisfied = true;
			stopPulsing (okButton);
			// Rotates back the other way until the x component rises above 0, then moves to
			// uninitialize.
			rotateController (Vector3.right, 50f, -0f, 1, TutorialState.uninitialize);		
		}
	}


	void uninitializeTutorial ()
	{
		userInputSatisfied = false;
		currentTutIndex++;
	}


	void initializePaint()
	{
		prepareToPulse (trigger);
		makeThisPulse (trigger);

		// Both rotations are applied each frame; whichever call crosses its threshold first sets
		// the state to wait.
		rotateController (Vector3.forward, 50f, -.6f, -1, TutorialState.wait);
		rotateController (Vector3.up, 50f, -.3f, -1, TutorialState.wait);
	}


	void waitForUsertoPaint()
	{
		makeThisPulse (trigger);

		if (userInputSatisfied || customInput.GetRightTriggerDown () == true) 
		{
			userInputSatisfied = true;
			rotateController (Vector3.forward, 50f, -0f, 1, TutorialState.uninitialize);
			rotateController (Vector3.up, 50f, 0.01f, 1, TutorialState.uninitialize);
		} 
		else
			swayLeftToRight (controller);
	}

		
	void uninitializePaintTut()
	{		
		stopPulsing (trigger);
		userInputSatisfied = false;
		// Resets the pose before the move stage so that its rotation begins from the pose saved in
		// Start.
		returnToNeutralPosition ();
		moveButtons.SetActive (true);
		currentTutIndex++;		
	}
		

	void initializeMoveTut()
	{
		prepareToPulse (okButton);
		makeThisPulse (okButton);
		rotateController (Vector3.right, 25f, -.4f, -1, TutorialState.wait);
	}


	int buttonPressCounter = 0;

	void waitForMoveButtonPress()
	{
		makeThisPulse (okButton);

		if (userInputSatisfied || customInput.OkButtonDown() == true) 
		{
			buttonPressCounter++;
			// Without the U key, four OK presses are needed: three bring the counter to 3 and the
			// fourth makes it 4, which is greater than 3.
			if (userInputSatisfied || buttonPressCounter > 3)
				updateState (TutorialState.uninitialize);				
		}			
	}


	void uninitializeMoveTut()
	{
		stopPulsing (okButton);
		moveButtons.SetActive (false);		
		userInputSatisfied = false;
		currentTutIndex++;
	}

	void initializeMenuTut()
	{
		prepareToPulse(menuButton);
		// Unlike the other stages there is no rotation, so the state changes to wait in the same
		// frame.
		updateState (TutorialState.wait);
	}

	void waitForMenuPress()
	{
		makeThisPulse (menuButton);
		if (customInput.AppButtonDown ()) 
		{
			updateState (TutorialState.uninitialize);
			stopPulsing (menuButton);
		}
	}


	void uninitializeMenuTut()
	{
		saveTutorialWasTaken ();
		// Deactivating stops Update, so currentTutIndex is never read past index 3.
		gameObject.SetActive (false);
	}


	void rotateController(Vector3 axis, float speed, float stopAt, int clockwise, TutorialState stateToSet)
	{
		// Turns about the model's own position by speed degrees per second; at 50 and 60 frames
		// per second that is about 0.83 degrees a frame, and the sign of clockwise flips the axis.
		controller.transform.RotateAround (controller.transform.position, clockwise * axis, speed * Time.deltaTime);

		// The comparison direction follows the turn direction: negative turns wait for the value
		// to fall below stopAt, positive turns for it to rise above.
		if (clockwise < 0) {
			if (getAxisToCompare (axis) < stopAt) {
				updateState (stateToSet);
			}
		} else {
			if (getAxisToCompare (axis) > stopAt) {
				updateState (stateToSet);
			}
		}
	}


	/// <summary>
	/// Returns a raw quaternion component, not an angle, so stopAt values are on the -1 to 1 scale.
	/// </summary>
	float getAxisToCompare(Vector3 axis)
	{
		if (axis == Vector3.forward) {
			return controller.transform.rotation.z;
		} else if (axis == Vector3.up) {
			return controller.transform.rotation.y;		
		} else if (axis == Vector3.right) {
			return controller.transform.rotation.x;		
		} else {
			Debug.LogError ("Invalid rotational Axis. See tutorial Manager.");
			return 0f;
		}

	}

	int swayDirection = 1;
	int swayDuration = 0;

	void swayLeftToRight(GameObject GameObj)
	{
		swayDuration++;
		// The direction flips on every 31st call, then the count restarts from 0.
		if (swayDuration > 30) {
			swayDirection = swayDirection*-1;
			swayDuration = 0;
		}

		// Translate uses the model's local space, moving it 0.3 units per second.
		controller.transform.Translate (Vector3.right * (Time.deltaTime * .3f) * swayDirection);
	}



	void returnToNeutralPosition()
	{
		controller.transform.position = originalContollerPosition;
		controller.transform.rotation = originalControllerRotation;
	}



	void saveTutorialWasTaken()
	{
		FileStream file = File.Create (Application.persistentDataPath + "/tookMalibuTutorial.dat");
		file.Close ();
	}



}
