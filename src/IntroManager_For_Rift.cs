/*
 * Initializes the Oculus Platform SDK on wake, waits three seconds after start, then asks whether
 * the user is entitled to the app. An error result shows a message in infoText, and success
 * replaces the current scene with "rift".
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Oculus.Platform;
using Oculus.Platform.Models;

public class IntroManager_For_Rift : MonoBehaviour
{
	public Text infoText, errorText;

	void Awake ()
	{
		try
		{
			Oculus.Platform.Core.Initialize();
		}
		catch (System.Exception e)
		{
			infoText.text = "Oculus Platform SDK failed to initialize. Log in to the Oculus App and try again.";
			infoText.enabled = true;
			
			Debug.LogException(e, this);
		}

		// errorText is hidden whether or not initialization threw.
		errorText.enabled = false;
	
	}

	void Start ()
	{
		// Invoke looks the method up by name, so renaming it breaks the delay.
		Invoke("Check_Oculus_Entitlement", 3.0f);
	}
	
	void Check_Oculus_Entitlement ()
	{
		Oculus.Platform.Entitlements.IsUserEntitledToApplication().OnComplete(delegate(Message msg) {
				
			if(msg.IsError)
			{
				infoText.text = "Yaaar Matey, this be a pirated build. \n\n info@studio.example";
				infoText.enabled = true;

			}else{

				Load_Rift_Scene();
			}
		});
	
	}
	
	void Load_Rift_Scene ()
	{
		infoText.text = "LOADING";					
		SceneManager.LoadScene("rift", LoadSceneMode.Single);
		
	}
	
}
