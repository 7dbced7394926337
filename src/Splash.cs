using UnityEngine;

public class Splash : MonoBehaviour {

  private Animator anim;
  public CustomInput customInput;

  // Use this for initialization
  void Start () {
    anim = GetComponent<Animator>();
    // The outro animation is triggered 3 seconds after start.
    Invoke("splashOutro", 3);
  }

  void splashOutro(){
    anim.SetTrigger("playSplashOutro");
  }

  //Disable the Splash gameObject
  void disableLogo(){
    // A tutorial is spawned only when its marker file is absent from persistentDataPath. Other
    // platforms get no tutorial.
    if(customInput.devPlatform == CustomInput.DevPlatform.gearVR){
      //If New Player then and createTutorialManager


      if(!System.IO.File.Exists(Application.persistentDataPath + "/tookGearTouchPadTutorial.dat")){
        //Create the tutorial Manager Asset if it's a new player
        Instantiate(Resources.Load("TutorialManager", typeof(GameObject)));
      }

    }else if(customInput.devPlatform == CustomInput.DevPlatform.samsung_3dof){
      if(!System.IO.File.Exists(Application.persistentDataPath + "/tookMalibuTutorial.dat")){
        //Create the TutorialManager
        Instantiate(Resources.Load("Sam_3DOF_TutorialManager", typeof(GameObject)));
      }
    }
    // The splash is deactivated whether or not a tutorial was spawned.
    gameObject.SetActive(false);
  }
}
