using UnityEngine;

/// <summary>
/// Moves the camera rig forward in the gaze direction while the button is held, speeding up the
/// longer it is held.
/// </summary>
public class Fly : MonoBehaviour {
    private float baseSpeed;
    private float accelerationFactor;
	private GameObject mainCamGO;
    public GameObject flyModeIcon; //Holds the enable fly switch, to be turned off
    private EnableFlyMode flyModeScript;//Script that is clicked to use Fly Mode
    public GameObject RocketCamModel;
    public GameObject RocketFlame;

    // Use this for initialization
    void Awake () {
        baseSpeed = 5;
        accelerationFactor = 1; //grows while flying
		mainCamGO = transform.Find("Main Camera").gameObject;
        flyModeIcon = GameObject.FindGameObjectWithTag("flyMode");
        flyModeScript = flyModeIcon.GetComponent<EnableFlyMode>();
        RocketCamModel.SetActive(false);
        RocketFlame.SetActive(false);
    }
	
	// Update is called once per frame
	void Update ()
    {
        //Click accelerates inititial speed
        if (Input.GetMouseButtonDown(0) || Input.GetMouseButton(0))
        {
            
            flyFwd();
            RocketFlame.SetActive(true);
        } else if (Input.GetMouseButtonUp(0) || !Input.GetMouseButton(0))
        {
            accelerationFactor = 1;
            RocketFlame.SetActive(false);
        }
        //Exit Fly Mode
        if (Input.GetKeyDown(KeyCode.Escape)) {

            // Escape leaves fly mode and gives control back to the brush.
            RocketCamModel.SetActive(false);
           
            flyModeScript.switchMode(false);

		}
    }

	void flyFwd ()
    {
        float deltaTime = Time.deltaTime; //Time.deltaTime is the time since last fram.

		//Accels the rocket
        accelerationFactor = accelerationFactor + 2 * deltaTime;

		//Flies the rocket in the direction of the mainCam. Since it is a child of cameraMover, it moves relative to the centerEye mount.
		transform.Translate (mainCamGO.transform.forward * baseSpeed * accelerationFactor * deltaTime);
    }
}
