using UnityEngine;

/// <summary>
/// Gaze target that backs out of the clear-canvas menu. It sets the line material, plays a burst
/// tinted with that material's colour and asks ClearCanvasUI to close.
/// </summary>
public class DontClearCanvas : MonoBehaviour, IGazeHandlers {
  ParticleSystem myParticles;
  public Material thisMaterial; /*Which Material is this material supposed to represent*/
  private ClearCanvasUI clearCanvasUI;

  void Start(){
    clearCanvasUI = GetComponentInParent<ClearCanvasUI>();
  }

  public void handleGaze(RaycastHit hit)
  {
    Camera.main.GetComponent<GlobalVariables>().currentLineMaterial = thisMaterial;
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
    main.startColor = thisMaterial.color; //Change the particles color
    var explosionDuration = main.duration;
    myParticles.Play(); //Play the particles
    // Stops after one cycle of the system's duration.
    Invoke ("StopParticles", explosionDuration);
    clearCanvasUI.closeCanvasUI = true;
  }
  void StopParticles(){
    myParticles.Stop();
  }
}
