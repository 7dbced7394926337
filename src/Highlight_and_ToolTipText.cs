using UnityEngine;

/// <summary>
/// Gaze highlight, tooltip and click for a menu icon; brush icons also stay selected as a single
/// choice within their parent.
/// </summary>
public class Highlight_and_ToolTipText : MonoBehaviour, IGazeHandlers {
	
	private Material iconMaterial; //Holds the material from the icon that this script is on
	public string toolTipText; //Text that gets sent to the tooltip prefab
	public GameObject ToolTipTextGO; //Text GO that displays the toolTipText
	public CustomInput customInput; //Input script that is owned by a GO that is a child to the Main Camera
	private Color oldColor; //We start the green color, then revert back to this old color.
    public bool isSelected; // tracking a brush icon that is selected. when another brush is selected, these aren't highlighted, only selected.
    private bool isABrushIcon; //checks to see if the brushIcon tag is present in this icon
    private Transform mainUI; //Holds the transform of this icons parent
    private Animator anim;
	public UI_AudioManager ui_Audio;	//Audio manager that both selects the UI click sound, and then plays the click sound while we animate it.


    void Awake() {

        iconMaterial = gameObject.GetComponent<MeshRenderer>().material;
        oldColor = iconMaterial.color;
        anim = gameObject.GetComponent<Animator>();

        if (gameObject.CompareTag("brushIcon"))
        {
            isABrushIcon = true;
        }

        mainUI = gameObject.transform.parent.transform;

        CheckIsSelected();

    }
	
	public void handleGaze (RaycastHit hit) {
        if (!isSelected)
        {
            AddHighlight();
        }
        // Set on every gaze frame so the icon under the gaze wins among neighbours.
        ChangeToolTipText(); //Happens multiple times to ensure we are showing the right tooltip, when many menu GOs are close together.

        if (CustomInput.customInput.OkButtonDown()) {

            if (isABrushIcon)
            {

                if (mainUI != null)
                {
                    // Only brush-tagged siblings are deselected, so other icons keep their own
                    // state.
                    foreach (Transform child in mainUI)
                    {
                        if (child.CompareTag("brushIcon"))
                        {
                            child.GetComponent<Highlight_and_ToolTipText>().deselect();

                        }
                    }
                }

                //The brush icons call AddHighlight if in gaze
                AddHighlight();
                // Set after AddHighlight so the highlight is not scheduled to fade out.
                isSelected = true;

            }

            if (anim != null)

            {
                anim.SetTrigger("OnClick"); // Click animation. Note: to add icons with click anim, from now on they will need an animator.

            }

			ui_Audio.UI_SelectSound();

        }
	}

	private void AddHighlight () { //Resets the highlight time, adds the highlight, and sets the Ooooh animation
		
		// Drops a pending RemoveHighlight, so a steady gaze keeps the highlight and it clears 0.1
		// s after the gaze leaves.
		CancelInvoke();
		iconMaterial.color = Color.green;

		if (anim != null) {

			anim.SetBool("OnGaze", true);

		}

        if (!isSelected)
        {
            Invoke("RemoveHighlight", 0.1f); //Highlight selections will remove after a given amount of ms
        }
	}

	private void RemoveHighlight () { //Reverts color to old color, and toggles off animations
		
        // A selected icon stays green even when not gazed at.
        if (!isSelected)
        {
            iconMaterial.color = oldColor;
            if (anim != null)
            {
                anim.SetBool("OnGaze", false);
            }
        }
	}

    public void deselect()
    {
        isSelected = false;
        RemoveHighlight();
    }

	private void ChangeToolTipText () { //Passes this icons toolTipText to the ToolTipGO to allow it to display properly
		
		ToolTipTextGO.GetComponent<TextMesh>().text = toolTipText;
	}

    private void CheckIsSelected() {//checks to  see if the highlight should be on or off
        if (isSelected)
        {
            AddHighlight();
        }
    }





    public float getTimeToWait()
    {

        return 1f;

    }

}
