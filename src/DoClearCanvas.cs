using UnityEngine;

/// <summary>
/// Gaze target for the bomb icon. Looking at it lights the wick, and pressing OK while looking
/// destroys every drawn stroke and resets the background to white.
/// </summary>
public class DoClearCanvas : MonoBehaviour, IGazeHandlers {

  //START OF BOMB STUFF*************
  MeshRenderer[] childBombMesh;
  ParticleSystem bombParticles;
  private float explosionDuration;
  public ParticleSystem wickParticles;
  private Material iconMaterial;

  public UI_AudioManager ui_Audio;
  public CustomInput customInput;
  public GameObject BackGroundGO; //THis is used to change the bg color after clearing canvas
  //END OF BOMB STUFF*************

  private ClearCanvasUI clearCanvasMenu;

  //We want to control spamming of this function
  private bool readyToClear = true;

  //Get the mesh from the children because its on 2 different objects
  void Start () {
    bombParticles = GetComponent<ParticleSystem>();
    childBombMesh = GetComponentsInChildren<MeshRenderer>();
    explosionDuration = bombParticles.main.duration;
    clearCanvasMenu = GetComponentInParent<ClearCanvasUI>();
  }

  //if we are at this we always want to light the wick.
  public void handleGaze(RaycastHit hit)
  {
    if(readyToClear){
      LightWick();
    }
    // Only one clear per explosion. readyToClear stays false until ReEnableClear runs, so presses
    // during the blast are ignored.
    if (customInput.OkButtonDown() && readyToClear){
      readyToClear = false;
      ui_Audio.UI_Bomb();
      // Re-arm after one full cycle of the explosion particles, whose duration was read in Start.
      Invoke("ReEnableClear", explosionDuration);
      StopWick();
      // Hides the bomb meshes until ReEnableClear shows them again.
      BombVisuals();
      ClearCanvas();
    }
  }
  private void BombVisuals(){
    foreach (var bombMesh in childBombMesh)
    {
      bombMesh.enabled = false;
    }
    wickParticles.Play(false);
    bombParticles.Play(false);
  }

  public void ClearCanvas(){
    //IMPORTANT
    //Use a tag to grab an empty game object then destroy all of it's children.
    Transform strokesParent = GameObject.FindGameObjectWithTag("myStrokesParent").transform;

    // Destroy is deferred to the end of the frame, so destroying children while iterating the
    // parent does not skip any of them. The tagged parent itself is kept.
    foreach(Transform child in strokesParent){
      Destroy(child.gameObject);
    }
    try{
      //Change the bg color back to white
      BackGroundGO.GetComponent<Renderer>().sharedMaterial.color = Color.white;
    }catch(System.Exception){
      Debug.LogError("You didn't provide the background game object to the doClearCanvas script.");
    }
    //Instantiate a new brush stroke to begin drawing with again
    GameObject cursor = GameObject.FindGameObjectWithTag("cursor");
    BrushScript brushScript = cursor.GetComponent<BrushScript>();
    // A fresh stroke is created so drawing can continue once the old strokes are gone.
    brushScript.instantiatePaintStroke(true);
  }

  private void ReEnableClear(){
    //Enable the mesh
    foreach (var bombMesh in childBombMesh)
    {
      bombMesh.enabled = true;
    }
    readyToClear = true;
    clearCanvasMenu.closeCanvasUI = true;
  }
  //Turns on the wick
  private void LightWick(){
    //Sometimes the gaze cursor isn't updated every frame. Send out a special warning that allows the wick to be
    //lit a little longer
    CancelInvoke("StopWick");
    // Each gaze restarts a 0.1 s timer, so the wick stays lit while gazed at and goes out 0.1 s
    // after the last gaze.
    Invoke("StopWick", 0.1f);

    if(!wickParticles.isPlaying){
      wickParticles.Play(false);
    }
  }

  //Turn off the wick
  private void StopWick(){
    wickParticles.Stop(false, ParticleSystemStopBehavior.StopEmittingAndClear);
  }

  public float getTimeToWait()
  {
    return 1f;
  }

}
