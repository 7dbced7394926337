using UnityEngine;

/// <summary>
/// Maps where the gaze hits on the width bar to a brush width while OK is held.
/// </summary>
public class brushWidth : MonoBehaviour, IGazeHandlers {                                //Script to plce on brushWidth menu
    public CustomInput customInput;
    private float maxScale = 0.03f;                                        //max brush width of actual brush
    private float minScale = 0.001f;                                        //min brush width of actual brush
    private float hitPointLocalized;
    private float maxDistanceFromMiddle = 0.5f;                            //dictates the hightlight height being offset from the center of menu
    private Vector3 originalScale;                                        //inital scale of the widthMenuHighlight
    private float totalHeight;                                            // is the total height of the menu
    public GameObject brushPreview_GO;                                    //is the brushUI__Preview GO that displays color, texture, and width sent to brush

	// Use this for initialization
	void Start ()
    {
        originalScale = gameObject.transform.localScale;
        // Full bar height in local units: 0.5 + 0.5 = 1.
        totalHeight = maxDistanceFromMiddle + maxDistanceFromMiddle;
    }


    public void handleGaze(RaycastHit hit)
    {
        // Checks held rather than pressed, so dragging the gaze along the bar keeps updating the
        // width.
        if (customInput.OkButtonIsDown())
        {
            // Local y is negated so the offset grows downward; with the bar spanning -0.5..0.5, a
            // hit at local y = -0.5 gives 0.5.
            hitPointLocalized = transform.InverseTransformPoint(hit.point).y * -1; //localized position of the highlight

            // Shifts into the range 0..1, e.g. 0.5 + 0.5 = 1 at one end and 0 at the other.
            float hightlightOffsetFromMiddle = hitPointLocalized + maxDistanceFromMiddle;
            // Example: an offset of 0.5 gives 0.03 * 0.5 = 0.015.
            float widthScale = maxScale * hightlightOffsetFromMiddle; //inits the width scale by using the menu hightlight 
            // Offsets near 0 would give a preview too thin to see, so the width is held at 0.001
            // or more.
            if (widthScale < minScale)                              //makes sure not too small
            {
                widthScale = minScale;
            }

            // The brush gets the raw 0..1 offset, not the clamped scale, and does its own scaling.
            BrushScript.currentStroke.changeMenuStrokeWidth(hightlightOffsetFromMiddle);//sends the width scale to change te brush

            //preview object sets it's own width based on menu
            brushPreview_GO.transform.localScale = new Vector3(brushPreview_GO.transform.localScale.x, widthScale, brushPreview_GO.transform.localScale.z); 

        }
    }

    

    public float getTimeToWait()
    {

        return 0f;

    }

}
