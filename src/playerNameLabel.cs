/*
 * Shows a networked player's name and picture above them. It also gives the user listed second in
 * the shared name list the second-player material. In single-player mode the labels are hidden;
 * otherwise each image is refetched by an endless coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class playerNameLabel : NetworkBehaviour
{
    public GameObject playerNameGO;
    public GameObject playerImageGO;
    [HideInInspector]
    public string myImageURL;
    public Material secondPlayerMaterial;
    string myPlayerName;
    string currentImage;

    void Start()
    {
        if (!GlobalVariables.globalVars.isSinglePlayer)
        {
            myPlayerName = GlobalVariables.globalVars.playerName;
            myImageURL = GlobalVariables.globalVars.playerImageURL;
            DetemineNameAndColor();
        }
        else
        {
            playerNameGO.SetActive(false);
            playerImageGO.SetActive(false);

        }
    }

    void DetemineNameAndColor()
    {
        if(isLocalPlayer)
        {
            playerNameGO.GetComponent<TextMesh>().text = myPlayerName;
            StartCoroutine(LocalPlayerImage());
            
            // For example, with names [A, B], on B's machine B is not first, so B's own object is
            // recolored.
            if (myPlayerName != GlobalVariables.globalVars.OculusUserNames[0])
            {
                SetSecondPlayerColor();
            }
        }
        else
        {
            // myPlayerName is this machine's name, so a remote label takes the other names. On A's
            // machine the loop meets A first and, since A is listed first, recolors the remote
            // object, then labels it B.
            for (int i = 0; i < GlobalVariables.globalVars.OculusUserNames.Count; i++)
            {
                string user = GlobalVariables.globalVars.OculusUserNames[i];
                if (user != myPlayerName)
                {
                    currentImage = GlobalVariables.globalVars.OculusUserImages[i];
                    playerNameGO.GetComponent<TextMesh>().text = user;
                    StartCoroutine(RemotePlayerImage());
                }
                else if(myPlayerName == GlobalVariables.globalVars.OculusUserNames[0])
                {
                    SetSecondPlayerColor();   
                }
            }
        }
    }

    void SetSecondPlayerColor()
    {
        // Needs a MeshRenderer and a BrushScript on this object.
        GetComponent<MeshRenderer>().material = secondPlayerMaterial;
        var bs = GetComponent<BrushScript>();
        bs.strokeMaterial = secondPlayerMaterial;
        // The current stroke and the cursor materials are shared with the local player, so only
        // the local player's label sets them.
        if (isLocalPlayer)
        {
            BrushScript.currentStroke = new Stroke(secondPlayerMaterial);

            GlobalVariables.globalVars.cursorNetworkStuff.currentMaterial = secondPlayerMaterial;
            GlobalVariables.globalVars.cursorNetworkStuff.previousMaterial = secondPlayerMaterial;
        }
    }
    IEnumerator LocalPlayerImage()
    {
        // A 4x4 placeholder texture that LoadImageIntoTexture resizes and fills. The loop never
        // ends, so the image is downloaded again as soon as each download completes.
        playerImageGO.GetComponent<Renderer>().material.mainTexture = new Texture2D(4, 4, TextureFormat.DXT1, false);
        while (true)
        {
            WWW www = new WWW(myImageURL);
            yield return www;
            www.LoadImageIntoTexture(playerImageGO.GetComponent<Renderer>().material.mainTexture as Texture2D);
            www.Dispose();
        }

    }
    IEnumerator RemotePlayerImage()
    {
        playerImageGO.GetComponent<Renderer>().material.mainTexture = new Texture2D(4, 4, TextureFormat.DXT1, false);
        while (true)
        {
            // currentImage is read on every pass, so a later assignment changes the URL fetched
            // next.
            WWW www = new WWW(currentImage);
            yield return www;
            www.LoadImageIntoTexture(playerImageGO.GetComponent<Renderer>().material.mainTexture as Texture2D);
            www.Dispose();
        }

    }
}
