using UnityEngine;

/// <summary>
/// Gazing at the gear hides it and plays its particle burst. It then raises flags that close the
/// colour picker and open the clear-canvas menu.
/// </summary>
public class SettingsGear : MonoBehaviour, IGazeHandlers {
  private Material thisMaterial; /*Which Material is this material supposed to represent*/
  ParticleSystem myParticles;

  BoxCollider collider;
  MeshRenderer mesh;
  public GameObject ClearCanvasGO;
  private ClearCanvasUI clearCanvasUI;

  void Awake(){
    collider = GetComponent<BoxCollider>();
    mesh = GetComponent<MeshRenderer>();
  }

  public void handleGaze(RaycastHit hit)
  {
    // With the collider off, gaze raycasts no longer hit the gear.
    collider.enabled = false; //Turn off Collider
    mesh.enabled = false; //Turn off Mesh
    ColorExplosion();
  }

  public float getTimeToWait()
  {
    return 1f;
  }

  void ColorExplosion(){
    //SHOW EXPLOSION PARTICLES
    myParticles = GetComponent<ParticleSystem>();
    var main = myParticles.main;
    var explosionDuration = main.duration;
    myParticles.Play();
    Invoke ("StopParticles", explosionDuration);

    // ColorPickerUI.Update reads this flag, closes the picker and restores the standard shader on
    // strokes.
    GlobalVariables.colorPicked = true;
    clearCanvasUI = ClearCanvasGO.GetComponent<ClearCanvasUI>();
    clearCanvasUI.openClearCanvasMenu = true;
  }
  void StopParticles(){
    myParticles.Stop();
  }
}
