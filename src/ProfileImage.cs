/*
 * Fetches the logged-in Oculus user's profile image and shows it as this object's main texture.
 * Start asks the platform for the user, the callback keeps the image URL, and a coroutine
 * downloads it into the renderer's material.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Oculus.Platform;
using Oculus.Platform.Models;

public class ProfileImage : MonoBehaviour {
	User user;
	[HideInInspector]public string myImageURL;

	void Start () {
		Users.GetLoggedInUser().OnComplete(getUserCallback);
	}

	void getUserCallback (Message<User> msg) {
		if (!msg.IsError)
		{
			user = msg.Data;
			myImageURL = user.ImageURL;
			StartCoroutine(DisplayImage());
		}
		else
		{
			Debug.Log("Getting the Logged in Oculus User Failed (Note this will fail in the editor) so Launch Single Player");
		}
	}

	IEnumerator DisplayImage() {
		GetComponent<Renderer>().material.mainTexture = new Texture2D(4, 4, TextureFormat.DXT1, false);
		// The loop has no exit, so the image is fetched again after each download finishes, until
		// the coroutine stops.
		while (true) {
			WWW www = new WWW(myImageURL);
			yield return www;
			www.LoadImageIntoTexture(GetComponent<Renderer>().material.mainTexture as Texture2D);
			www.Dispose();
		}
	}
}
