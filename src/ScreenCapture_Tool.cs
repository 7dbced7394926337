using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class ScreenCapture_Tool : MonoBehaviour {
	public GameObject mainUiGO;
	public GameObject screenShotCamGO; // This fixes a double frame glitch that happened where the texture rendered twice causing a flash.
	private int randomNumA;
	private int randomNumB;
    public UI_AudioManager ui_Audio;
    TextMesh countDownTextMesh;
    public GameObject countDownBackground;
    string myScreenShotFolderLocation;
    string[] fileNames;

    public RenderTexture myRenderTexture;
    byte[] bytes;

	void Awake()
	{
		countDownTextMesh = gameObject.GetComponentInChildren<TextMesh>();
		countDownTextMesh.text = String.Empty;
		countDownBackground.SetActive(false);

		screenShotCamGO.SetActive(false);
		// Four levels up from the app's data path, so shots land in a shared PaintVR folder on
		// device storage.
		myScreenShotFolderLocation = Application.persistentDataPath + "/../../../../PaintVR/";
	}

	/// <summary>
	/// Parents the countdown to the main camera so it stays in view, and hides the main UI until
	/// DisableText.
	/// </summary>
	public void ActivateCaptureText()
	{
		gameObject.transform.parent = Camera.main.transform;
		gameObject.transform.position = Camera.main.transform.position;
		gameObject.transform.rotation = Camera.main.transform.rotation;
		mainUiGO.SetActive(false); // When you press the button
		countDownBackground.SetActive(true);
		CountDown_To_Capture();
	}

	/// <summary>
	/// A 5-4-3-2-1 countdown chained by one-second Invokes, then capture, about five seconds in
	/// all.
	/// </summary>
	void CountDown_To_Capture()
	{
		countDownTextMesh.text = "Screen Capture in:\n5";
		Invoke("Four",1f);
	}
	void Four()
	{
		countDownTextMesh.text = "Screen Capture in:\n4";
		Invoke("Three",1f);
	}
	void Three()
	{
		countDownTextMesh.text = "Screen Capture in:\n3";
		Invoke("Two",1f);
	}
	void Two()
	{
		countDownTextMesh.text = "Screen Capture in:\n2";
		Invoke("One",1f);
	}
	void One()
	{
		countDownTextMesh.text = "Screen Capture in:\n1";
		Invoke("StartCaptureCoRoutine",1f);
	}

	private void StartCaptureCoRoutine()
	{
		StartCoroutine(CaptureScreenShot());
	}

	IEnumerator CaptureScreenShot()
	{
		screenShotCamGO.SetActive(true);
		// creates Screen Shots folder if it doesn't already exist
		randomNumA = UnityEngine.Random.Range(0,100);
		randomNumB = UnityEngine.Random.Range(0,100);
		if (!Directory.Exists(myScreenShotFolderLocation))
		{
			Directory.CreateDirectory(myScreenShotFolderLocation);
		}

		string myScreenShotLocation = myScreenShotFolderLocation + "PaintVR"+ randomNumA + randomNumB + ".png"; // PaintVR+ something so I don't overwrite a current screencapture.
		// The random part can repeat, so a taken name gets a count added until it is free.
		for (int n = 1; File.Exists(myScreenShotLocation); n++)
			myScreenShotLocation = myScreenShotFolderLocation + "PaintVR"+ randomNumA + randomNumB + "_" + n + ".png";

		//UI code off and a second later save the texture on the screenshot camera. Saving right away causes a flash frame
		//Screenshot taken
		countDownTextMesh.text = String.Empty; // This fixes a double frame glitch
		countDownBackground.SetActive(false);
		YieldInstruction eof = new WaitForEndOfFrame();
		yield return eof;

		// ReadPixels copies from the active render target, so the render texture must be made
		// active first.
		RenderTexture.active = myRenderTexture; // tells the textureToCapture that it needs to be included in texture2D
		Texture2D texture = new Texture2D(myRenderTexture.width, myRenderTexture.height, TextureFormat.RGB24, false);		
		texture.ReadPixels(new Rect(0f, 0f, myRenderTexture.width, myRenderTexture.height),0,0);
		texture.Apply();

		yield return 0;// A final wait frame is required or you get a grey texture G.

		screenShotCamGO.SetActive(false);
		bytes = texture.EncodeToPNG();

		File.WriteAllBytes(myScreenShotLocation, bytes);
		DestroyObject(texture);
		// Two seconds later shows where the file went, then after three more the main UI returns.
		Invoke("TurnOnTextGO",2f); // to leave the Screenshot camera Running. It doesn't struggle much after the write but it starts to cause issues in build.
	}

	void TurnOnTextGO()
	{
		countDownBackground.SetActive(true);
		countDownTextMesh.text = "Screen saved to:\nDeviceStorage/PaintVR";
		ui_Audio.UI_ScreenCap();

		Invoke("DisableText",3f);
	}

	void DisableText()
	{
		countDownBackground.SetActive(false);
		countDownTextMesh.text = String.Empty;
		mainUiGO.SetActive(true);
	}
}
