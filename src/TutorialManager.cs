/*
 * A three-step painting tutorial that advances through a step number checked every frame by
 * Update. Step 1 waits for a two-second touch and hold, step 2 counts small horizontal slides, and
 * step 3 shows a brush-menu hint for five seconds. The object then destroys itself and writes an
 * empty marker file whose existence records that the tutorial was taken. The A and B keys jump
 * straight to steps 2 and 3.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;

public class TutorialManager : MonoBehaviour {

	/// <summary>
	/// Selects which input handler Update runs: 1, 2 or 3; any other value reaches the default
	/// branch.
	/// </summary>
	private int					tutorialStep;
	public GameObject			GearVRModel;
	public GameObject 			tutorialTextGO;
	private Text 				tutorialText;
	public GameObject			GearVR_ImageGO;

	public GameObject 			TouchAndHoldParticle;
	public GameObject 			SlideCursorParticle;

	private int 				numberOfSlides = 0;

	public	float				fiveSecondsLater;

	void Start ()
	{
		SlideCursorParticle.SetActive (false);
		// Must be cached before any step sets tutorialText.text.
		tutorialText = tutorialTextGO.GetComponent<Text>();
		tutorialText.text = "TOUCH & HOLD \n TO PAINT";
		TutorialStepOne ();
	}

	void Update()
	{
		switch (tutorialStep)
		{
		case 1:			
			StepOneInput ();
			break;

		case 2:
			StepTwoInput ();
			break;
			
		case 3:
			StepThreeInput ();
			break;

		default:
			print ("IF you see this message, something is wrong with the tutorial.");
			break;
		}

		// Key shortcuts skip the wait conditions but still run the normal step transitions.
		if (Input.GetKeyDown (KeyCode.A)) {			
			TutorialTwo ();
		}

		if (Input.GetKeyDown (KeyCode.B)) {
			TutorialThree ();
		}
	}



	/// <summary>
	/// TUTORIAL STEP ONE
	/// </summary>
	void TutorialStepOne()
	{
		tutorialStep = 1;
	}

	void StepOneInput()
	{
		// Pressing schedules TutorialTwo two seconds out and releasing cancels it, so the touch
		// must be held a full two seconds; CancelInvoke with no name clears every pending Invoke
		// on this behaviour.
		if (Input.GetMouseButtonDown (0))
			Invoke ("TutorialTwo", 2f);
		else if (Input.GetMouseButtonUp (0))
			CancelInvoke ();			
	}

	void TutorialTwo()
	{
		tutorialStep = 2;
		TouchAndHoldParticle.SetActive (false);
		SlideCursorParticle.SetActive (true);
		tutorialText.text = "SLIDE LEFT & RIGHT TO MOVE \n CLOSER OR FURTHER AWAY";
	}

	/// <summary>
	/// TUTORIAL STEP TWO
	/// </summary>
	void StepTwoInput()
	{

		float y = Input.GetAxis ("Mouse X") * -1f;
		// Counts frames with any nonzero horizontal movement under a magnitude of 2, so 90 such
		// frames, not 90 separate gestures, finish the step.
		if (y != 0f && Mathf.Abs (y) < 2f) 
		{
			numberOfSlides++;
			if (numberOfSlides >= 90)
				TutorialThree ();
		}
	}


	/// <summary>
	/// TUTORIAL STEP THREE
	/// </summary>
	void TutorialThree()
	{
		tutorialStep = 3;
		SlideCursorParticle.SetActive (false);
		GearVR_ImageGO.SetActive (false);
		tutorialText.text = "CHANGE BRUSH WITH MENU\n ON YOUR LEFT";
		// Absolute deadline checked each frame by StepThreeInput; at Time.time 12.0 it becomes
		// 17.0.
		fiveSecondsLater = Time.time + 5f;
		// Called once right away; it cannot end the tutorial yet because the deadline lies five
		// seconds ahead.
		StepThreeInput ();
	}

	void StepThreeInput()
	{
		if (Time.time > fiveSecondsLater) {
			endTutorial ();
		}
	}

	/// <summary>
	/// ENDING TUTORIAL
	/// </summary>
	void endTutorial()
	{
		// Destroy takes effect after the current frame, so the save call below still runs.
		Destroy (gameObject);
		saveTutorialWasTaken ();
	}

	void saveTutorialWasTaken()
	{
		// File.Create makes an empty file or truncates an existing one; closing it right away
		// leaves only the file's presence as the flag.
		FileStream file = File.Create (Application.persistentDataPath + "/tookGearTouchPadTutorial.dat");
		file.Close ();
	}
}
