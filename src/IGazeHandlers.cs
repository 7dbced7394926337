using UnityEngine;

/// <summary>
/// Implemented by every gaze target. GazeTracker calls handleGaze on each one on the object it hits
/// once getTimeToWait milliseconds of gaze have passed.
/// </summary>
public interface IGazeHandlers {

	void handleGaze (RaycastHit hit);

	float getTimeToWait ();

}
