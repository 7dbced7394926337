using UnityEngine;

public class LoadSlotA : MonoBehaviour, IGazeHandlers
{
	//	Responsible for confetti load animation
	[SerializeField]
	private ParticleSystem myParticles;
	[SerializeField]
	private SaveLoadUI saveLoadUI;
	private BrushScript brushScript;

	private void Start()
	{
		saveLoadUI = GetComponentInParent<SaveLoadUI>();
	}

	//	Public function handleGaze - Interface (IGazeHandlers)
	public void handleGaze(RaycastHit hit)
	{
		ColorExplosion();
		ClearCanvas();	
	}

	//	Public function getTimeToWait - Interface (IGazeHandlers)
	public float getTimeToWait()
	{
		return 1.0f;
	}

	//	Private Confetti explosion function
	void ColorExplosion()
	{
		// The particle system is fetched from this object on every call, replacing whatever was
		// assigned in the inspector.
		myParticles = GetComponent<ParticleSystem>();
		var _duration = myParticles.main.duration;
		myParticles.Play();
		// Stops the confetti after one main duration; for example, a 2 s system stops 2 s after
		// Play.
		Invoke("StopParticles", _duration);

		// close the save load menu
		saveLoadUI.closeSaveLoadUI = true;
	}

	//	send the message to stop the particles
	void StopParticles()
	{
		myParticles.Stop();
	}

	//	clear the canvas before loading the drawing
	void ClearCanvas()
	{
		//	Destroy each child under the canvas
		foreach(Transform _child in GameObject.FindGameObjectWithTag("myStrokesParent").transform)
		{
			Destroy(_child.gameObject);
		}

		brushScript = GameObject.FindGameObjectWithTag("cursor").GetComponent<BrushScript>();
		// A new paint stroke is started only after the old stroke children are destroyed. Slot 0
		// is then loaded.
		brushScript.instantiatePaintStroke(true);
		LoadLines();
	}

	//	Init the loadlines function
	void LoadLines()
	{
		SaveLoadControl.control.Load(0);
	}

}
