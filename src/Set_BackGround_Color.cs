/*
 * When the OK input is pressed while this object is gazed at, the background material takes the
 * colour of the brush preview's material.
 */
using UnityEngine;

public class Set_BackGround_Color : MonoBehaviour, IGazeHandlers {

  public GameObject BackGroundGO;
  Material backGroundMat;
  public GameObject brushPreviewGO;
  Material brushPreviewMat;

  public CustomInput customInput;

  private void Start() {
    // The shared material is edited, so every renderer using it turns white at start.
    backGroundMat = BackGroundGO.GetComponent<Renderer>().sharedMaterial;
    backGroundMat.color = Color.white;
  }

  public void handleGaze(RaycastHit hit)
  {
    if(customInput.OkButtonDown())
    {
      //Get the color from the brushPreview
      brushPreviewMat = brushPreviewGO.GetComponent<Renderer>().sharedMaterial;
      //Change the color of our BG Material
      backGroundMat.color = brushPreviewMat.color;
    }
  }
  public float getTimeToWait()
  {
    return 1f;
  }
}
