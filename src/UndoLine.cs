/*
 * Removes a painted stroke when the undo element is gazed at and OK is pressed, or when setUndo is
 * called directly. The strokes are the children of the object tagged "myStrokesParent". The
 * canUndo latch allows one undo per press: pressing hides the mesh and clears the latch, and
 * releasing OK while gazing restores both.
 */
using UnityEngine;

public class UndoLine : MonoBehaviour, IGazeHandlers 
{
    MeshRenderer undoMesh;
    public CustomInput customInput;
    GameObject myStrokesParent;
    bool canUndo = true;
    public UI_AudioManager ui_Audio;

    private void Awake()
    {
        undoMesh = GetComponent<MeshRenderer>();
        myStrokesParent = GameObject.FindGameObjectWithTag("myStrokesParent");
    }

    public void handleGaze(RaycastHit hit)
    {
        // Release is checked first so that a release and a new press in the same call re-enable
        // before the press is handled.
        if (customInput.OkButtonUp() && !canUndo)
        {
            ReEnableUndo();
        }

        if (customInput.OkButtonDown() && canUndo)
        {
           

            setUndo();
        }
    }

    public void setUndo()
    {
        canUndo = false;
        // Clearing canUndo here also blocks gaze undo after a call from another script until OK is
        // released.
        Undo();
    }

    void Undo()
    {
        ui_Audio.UI_Undo();
        
        undoMesh.enabled = false;

        // Removes the second-to-last child: with 5 strokes, index 3 is destroyed and the newest
        // stays. With fewer than 2 strokes nothing is removed, but the sound still plays and the
        // mesh is still hidden.
        int strokeCount = myStrokesParent.transform.childCount;

        if (strokeCount >= 2)
        {
            int strokeIndex = strokeCount - 2;
            Destroy(myStrokesParent.transform.GetChild(strokeIndex).gameObject);
        }
    }

    void ReEnableUndo()
    {
        canUndo = true;
        undoMesh.enabled = true;
    }

    public float getTimeToWait()
    {
        return 1f;
    }
}
