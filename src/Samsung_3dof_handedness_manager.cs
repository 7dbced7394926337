using UnityEngine;

/// <summary>
/// I renamed this "Samsung_3dof_handedness_manager" because I realized it also handles more than just shuffling game objects around.
/// This also is responsible for the Samsung_3dof hand switching—
/// —when you switch the primary headset controller, it moves the position of your brush to the controller you hold.
/// </summary>
public class Samsung_3dof_handedness_manager : MonoBehaviour
{
	// Hand-switching
	private bool cachedValueIsSamsung3dof;
	private bool isRightHand;
	/// <summary>
	/// Anchors are found once by tag, so anchors created later are not picked up.
	/// </summary>
	private GameObject rightHandAnchor; // only downside is that this is no longer dynamically updated if you plug in a hand mid state
	private GameObject leftHandAnchor;
	private GameObject paintOriginPointGO; // active hand that paints

	// debug code to display in viewport.
	private GameObject debugTextGO;
	private TextMesh debugText;
	private int debugCount;


	// Native Player AKA Player cursor finger Thing where you paint
	public static GameObject playerAKACursorGO;

	/// <summary>
	/// Anything other than the Samsung 3DOF platform disables this object so Update never runs.
	/// </summary>
	void Start()
	{
		if(CustomInput.customInput.devPlatform == CustomInput.DevPlatform.samsung_3dof)
		{
			cachedValueIsSamsung3dof = true;
			// The right remote being connected decides handedness; if it is not connected the left
			// anchor is used.
			isRightHand = OVRInput.IsControllerConnected(OVRInput.Controller.RTrackedRemote);
			rightHandAnchor = GameObject.FindGameObjectWithTag("rightHand");
			leftHandAnchor = GameObject.FindGameObjectWithTag("leftHandPlayerObject");
			paintOriginPointGO = isRightHand ? rightHandAnchor : leftHandAnchor;
		}else{
			gameObject.SetActive(false);
		}
	}

	void Update()
	{
		if(cachedValueIsSamsung3dof)
		{
			checkIfUserSwitchedHandedness();
		}
	}

	/// This code RIP-OFFED from https://docs.unity3d.com/ScriptReference/OVRInput.html and modified for the onScreen debug text
	private void checkIfUserSwitchedHandedness()
	{
		bool isCurrentlyRightHand = OVRInput.IsControllerConnected(OVRInput.Controller.RTrackedRemote);
		// display debug text on viewport
		if(debugText != null) 
		{
			debugText.text = "isCurrentlyRightHand = " + isCurrentlyRightHand + "\nrightHandAnchor is null" + (rightHandAnchor == null) + "\nleftHandAnchor is null" + (leftHandAnchor == null) + "\n" + debugCount++;
		}
		// Only a change in handedness moves the cursor, so the reparenting cost is paid once per
		// switch, not every frame.
		if(isRightHand != isCurrentlyRightHand) // when the player switches primary controller hand, all positions should be moved to the new hand
		{
			isRightHand = isCurrentlyRightHand;

			// set our Paint Start Posit to the new hand.
			if(isRightHand)
			{
				paintOriginPointGO = rightHandAnchor;
			}else{
				paintOriginPointGO = leftHandAnchor;
			}

			// move our painter cursor/AKA Brush to the correct hand. I reapply the Tilt Offsets here so I dont have to do extra calculations on the rest of the players per frame by attaching this to the handAnchors.
			if(playerAKACursorGO != null)
			{
				BrushScript.setControllerHandedness(playerAKACursorGO, paintOriginPointGO);
			}
		}
	}
}
