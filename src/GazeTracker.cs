/*
 * Each frame casts a ray forward from this object and, when the hit object carries IGazeHandlers
 * components, sets the global isGazingAtRelevantObject flag and calls handleGaze on each handler
 * once gaze on that tag has lasted its required time. didGazeLongEnough keeps one running timer
 * keyed by tag, and any change of tag restarts it.
 */
using UnityEngine;

public class GazeTracker : MonoBehaviour {

    private float currentGazeDuration;

    private string lastGazedAtThing;

    /// <summary>
    /// Durations are in milliseconds and 0 fires at once. Example: 500 at about 16.7 ms per frame
    /// takes about 30 frames. A new tag resets the timer and returns false on that frame.
    /// </summary>
    bool didGazeLongEnough(float requiredDuration, string hitName){

        if(requiredDuration == 0f){

            return(true);

        }

        if(hitName == lastGazedAtThing){

            // The timer is advanced once per call, so several handlers on one object advance it
            // several times per frame. It keeps growing past the threshold, so handleGaze fires
            // every frame after that.
            currentGazeDuration += Time.deltaTime * 1000;

            if(currentGazeDuration >= requiredDuration){

                return(true);

            }

        }

        else {

            lastGazedAtThing = hitName;

            currentGazeDuration = 0f;

        }

        return(false);
    }

    void Update () {

        RaycastHit hit;

        // The factor of 10 does not limit range: Raycast without a maxDistance argument tests to
        // infinity.
        Vector3 fwd = transform.TransformDirection (Vector3.forward) * 10;

        if (Physics.Raycast (transform.position, fwd, out hit)) {

            GameObject gazeObject = hit.collider.gameObject;

            IGazeHandlers[] gazeObjects = gazeObject.GetComponents<IGazeHandlers>();

            if(gazeObjects.Length > 0){

                GlobalVariables.globalVars.isGazingAtRelevantObject = true;

                foreach(IGazeHandlers thisGazeObject in gazeObjects){

                    if (didGazeLongEnough(thisGazeObject.getTimeToWait(), gazeObject.tag)) {

                        thisGazeObject.handleGaze(hit);

                    }

                }

            }

            else {

                GlobalVariables.globalVars.isGazingAtRelevantObject = false;

            }

        }

        else {

            GlobalVariables.globalVars.isGazingAtRelevantObject = false;

        }

    }

}
