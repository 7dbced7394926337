/*
 * Keyboard test hooks: A turns the current stroke green, and B switches it to its own
 * paintersBrush material with stretching on.
 */
using UnityEngine;

public class brushSwapTests : MonoBehaviour {
   
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.A))
        {

            BrushScript.currentStroke.changeColor(Color.green);
        }

        if (Input.GetKeyDown(KeyCode.B))
        {
            BrushScript.currentStroke.ChangeMaterial(BrushScript.currentStroke.paintersBrush, true);
        }
    }
}
