/*
 * Moves the cursor-tagged object along its local z axis while OK is held. It goes forward when
 * touchpad y is zero or more and backward otherwise, 1.5 units per frame, clamped to the range -71
 * to 300.
 */
using UnityEngine;

public class Samsung_3DOF_TouchInput : MonoBehaviour
{
    public CustomInput customInput;
	private GameObject playerGO;

	void Start()
	{
		Invoke("GetPlayerGO",1f);
	}

	void GetPlayerGO()
	{
		playerGO = GameObject.FindGameObjectWithTag("cursor");
		if(playerGO == null)
		{
			// Retries every half second until a cursor exists, so Update does nothing before then.
			Invoke("GetPlayerGO",.5f);
		}
	}


    void Update()
    {
		if(customInput.OkButtonIsDown() && playerGO != null) 
		{
			if(OVRInput.Get(OVRInput.Axis2D.PrimaryTouchpad, OVRInput.Controller.Active).y >=0)
			{
				playerGO.transform.localPosition += new Vector3(0,0,1.5f);
			}else{
				playerGO.transform.localPosition += new Vector3(0,0,-1.5f);
			}

			LimitRange();
		}
    }

	void LimitRange()
	{
		if (playerGO.transform.localPosition.z <= -71)
		{
			// Clamping rebuilds the whole position, so x and y are reset to zero.
			playerGO.transform.localPosition = new Vector3(0,0,-71);
		}
        if (playerGO.transform.localPosition.z >= 300)
        {
            playerGO.transform.localPosition = new Vector3(0, 0, 300);
        }
    }
}
