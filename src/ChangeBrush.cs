/*
 * On gaze, swaps between two brush objects, carrying the active brush's material to the other one
 * and starting a fresh stroke built from it. After the swap, the gazed object hides its own
 * renderer, plays a particle burst tinted with its own material and sets the shared colorPicked
 * flag. No OK press is checked, so gazing alone triggers the swap, and a one-second wait is
 * reported.
 */
using UnityEngine;

public class ChangeBrush : MonoBehaviour, IGazeHandlers {
    public GameObject defaultBrush;
    public GameObject spiralBrush;
	private Renderer rend;
	private Material thisMaterial;
	private ParticleSystem myParticles;

	void Awake ()
	{
		rend = GetComponent <Renderer> ();
		thisMaterial = rend.material;
	}

    public void handleGaze(RaycastHit hit)
    {

        // If neither brush is active, no swap happens, but the renderer is still hidden and the
        // burst still plays.
        if (defaultBrush.activeSelf)
        {

            defaultBrush.SetActive(false);
            spiralBrush.SetActive(true);
            // The spiral brush's renderer and BrushScript live on a child, while the default brush
            // holds its own, hence the different lookups.
            spiralBrush.GetComponentInChildren<MeshRenderer>().material = defaultBrush.GetComponent<MeshRenderer>().material;
            BrushScript curBrush = spiralBrush.GetComponentInChildren<BrushScript>();
            // New strokes are built from the current stroke, so it is rebuilt from the carried
            // material as well as strokeMaterial.
            curBrush.strokeMaterial = spiralBrush.GetComponentInChildren<MeshRenderer>().material;
            BrushScript.currentStroke = new Stroke(curBrush.strokeMaterial);
        }
        else if (spiralBrush.activeSelf)
        {

            spiralBrush.SetActive(false);
            defaultBrush.SetActive(true);
            defaultBrush.GetComponent<MeshRenderer>().material = spiralBrush.GetComponentInChildren<MeshRenderer>().material;
            BrushScript unSpiralBrush = defaultBrush.GetComponent<BrushScript>();
            unSpiralBrush.strokeMaterial = defaultBrush.GetComponent<MeshRenderer>().material;
            BrushScript.currentStroke = new Stroke(unSpiralBrush.strokeMaterial);
        }

		rend.enabled = false;
		ColorExplosion ();
    }
    

    public float getTimeToWait()
    {

        return 1f;

    }

	/// <summary>
	/// The tint comes from the material cached in Awake, and the stop is scheduled after the main
	/// module's duration in seconds.
	/// </summary>
	void ColorExplosion ()
	{
		myParticles = GetComponent <ParticleSystem>();
		ParticleSystem.MainModule ma = myParticles.main;
		ma.startColor = thisMaterial.color;
		float dur = ma.duration;
		myParticles.Play();
		Invoke("StopParticles", dur);
		GlobalVariables.colorPicked = true;
	}

	void StopParticles ()
	{
		myParticles.Stop();
	}

}
