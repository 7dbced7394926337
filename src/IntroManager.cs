using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Start screen: shows the prompt, detects a controller and loads the scene for the headset.
/// </summary>
public class IntroManager : MonoBehaviour
{
	public Text infoText;                   //Click or tap message
	public Text errorText;                  //Load failure message       


	private bool controllerConnected; //If oculus controller is connected
	private bool userIsLegit;         //If the user is allowed to proceed
	private bool m_isOculusGo;

	void Awake ()
	{
		//state the "Click/tap" message windows of text are turned off
		infoText.enabled = false;
		errorText.enabled = false;
	}

	void Start() {

		userIsLegit = true;

		proceedAsNormal();
	}

	void proceedAsNormal ()
	{
		// The prompt shows after 4 s and the error after 18 s unless a controller cancels them
		// first.
		Invoke ("ShowClickMessage", 4);
		Invoke("CouldNotConnect", 18);
	}

	void ShowClickMessage(){ //turns on the text, "click or tap to start"

		infoText.text = "CLICK OR TAP TO START";
		infoText.enabled = true;

	} 
	
	void CouldNotConnect (){
		
		infoText.enabled = false;
		errorText.enabled = true;
	}

	void Update () {

		//Here we see if we have an oculus controller connected and proceed accordingly
		CheckForController ();

		//If the user has dictated they are ready to go, and they are legit, we proceed to main scene
		if (OVRInput.GetDown (OVRInput.Button.One, OVRInput.Controller.Active) || Input.GetKeyUp(KeyCode.Space)) {

			if (userIsLegit) {

				LoadGearVRScene();

			}

		}

	}

	void CheckForController () {

		//Returns true if left or right Oculus controller is connected
		controllerConnected = OVRInput.IsControllerConnected (OVRInput.Controller.LTrackedRemote) || OVRInput.IsControllerConnected (OVRInput.Controller.RTrackedRemote);

		//Load scene, and allow for user input since the controller is connected
		if (controllerConnected && userIsLegit) {
			
			// Cancels both pending Invokes, including the click message.
			CancelInvoke(); //Cancels the couldNotConnect invoker
			Check_For_OculusGo();
		}
	}

    private void Check_For_OculusGo() {
        // Matches the exact product name string; any other headset with a controller loads the
        // 3DOF scene.
        m_isOculusGo = OVRPlugin.productName == "Oculus Go";
        if (m_isOculusGo)
        {
            Load_OculusGO_Scene();
        }
        else
        {
            Load3dofScene();
        }
    }

	//Below are all methods that load in one of our existing scenes
	
	void LoadGearVRScene ()
    {
        infoText.text = "LOADING";
		SceneManager.LoadScene("prototype");
	}

	void Load3dofScene ()
    {
        infoText.text = "LOADING";
        SceneManager.LoadScene("samsung3DOF");
	}

    void Load_OculusGO_Scene()
    {
        infoText.text = "LOADING";
        SceneManager.LoadScene("OculusGo");
    }
}
