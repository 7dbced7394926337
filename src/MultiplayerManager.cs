/*
 * Fetches the logged-in Oculus user, then reads the app's launch details to choose a game type. On
 * a coordinated launch, the first listed room mate creates a UNET match named after the room ID,
 * and every other member searches for that match and joins it. A non-coordinated launch, or a
 * failed user lookup, instantiates the single-player object instead. Joining retries once a second
 * until a match is both listed and joined. infoText shows the room status while creating or
 * joining.
 */
using System.Collections.Generic;
using UnityEngine;
using Oculus.Platform;
using Oculus.Platform.Models;
using UnityEngine.Networking;
using UnityEngine.Networking.Match;

public class MultiplayerManager : MonoBehaviour
{
	ulong roomID;
	User user;
	string roomName;
	NetworkMatch matchMaker;
    public GameObject singlePlayer;
    public Material singlePlayerMaterial;
	TextMesh infoText;
	GameObject TextChild;
	MeshRenderer childMesh;

    void Awake()
    {
        matchMaker = gameObject.AddComponent<NetworkMatch>();

		infoText = GetComponentInChildren<TextMesh>();
		infoText.text = string.Empty;

    }


    void Start()
    {
        Users.GetLoggedInUser().OnComplete(getUserCallback);
    }




    void getUserCallback(Message<User> msg)
    {
        if (!msg.IsError)
        {
            user = msg.Data;
            // The player name and image are stored globally before the game type is chosen, so
            // both paths have them.
            GlobalVariables.globalVars.playerName = user.OculusID;
            GlobalVariables.globalVars.playerImageURL = user.ImageURL;
            DetermineGameType();
        }
        else
        {
            Debug.Log("Getting the Logged in Oculus User Failed (Note this will fail in the editor) so Launch Single Player");
            SetupSinglePlayer();
        }
    }

    void DetermineGameType()
    {
        // Launch details are read through the native CAPI call rather than a request, so they are
        // available immediately.
        LaunchDetails launchInfo = new LaunchDetails(CAPI.ovr_ApplicationLifecycle_GetLaunchDetails());

        if (launchInfo.LaunchType == LaunchType.Coordinated)
        {
            //2 possibilities, either we're the ROOM creator or a ROOM joiner
            roomID = launchInfo.RoomID;
            UserList roomMatesList = launchInfo.Users;
            foreach (User roomMate in roomMatesList)
            {
                // Names and images are appended in launch order, so index i in both lists refers
                // to the same room mate.
                GlobalVariables.globalVars.OculusUserNames.Add(roomMate.OculusID);
                GlobalVariables.globalVars.OculusUserImages.Add(roomMate.ImageURL);
            }


            roomName = roomID.ToString();
            //if we're the first to join the room, then we are the "room creator" and we must create the match
            if (roomMatesList.Data[0].ID == user.ID)
            {
                CreateMatch(roomName);
            }
            else //if not then we're a "room joiner" and need to join the match which the room creator created
            {
                FindInternetMatch(roomName);
            }

        }
        else
        {
            Debug.Log("App Launch was not COORDINATED, so Launch Single Player");
            SetupSinglePlayer();
        }
        // This runs on both branches, including single player.
        NetworkManager.singleton.StartMatchMaker();
    }

    void SetupSinglePlayer()
    {
        GlobalVariables.globalVars.isSinglePlayer = true;
        Samsung_3dof_handedness_manager.playerAKACursorGO = Instantiate(singlePlayer);
    }

    void Update()
    {
        // Pumps completed Oculus requests every frame; without it the GetLoggedInUser callback
        // never fires.
        Request.RunCallbacks();
    }

    public void CreateMatch(string matchName)
    {
        // Requests an advertised match for up to 4 players with no password, empty client
        // addresses, and zero elo and request domain.
        matchMaker.CreateMatch(
            matchName,
            4,
            true,
            "", "", "", 0, 0,
            OnMatchCreate);
        infoText.text = "CREATING ROOM";
    }

    public void OnMatchCreate(bool success, string extendedInfo, MatchInfo matchInfo)
    {
        if (success)
        {
            Debug.Log("------------------Match created successfully----------------");
            // The server listens on port 9000 for the match before the host starts.
            NetworkServer.Listen(matchInfo, 9000);
            NetworkManager.singleton.StartHost(matchInfo);
            infoText.text = string.Empty;
        }
        else
        {
            Debug.Log("------------------Match failed to be created----------------");
            Debug.LogError("Create match failed");
        }
    }

    public void FindInternetMatch(string matchName)
    {
        infoText.text = "JOINING ROOM";
        // Asks for the first page of at most 10 matches named after the room, with private matches
        // filtered out.
        matchMaker.ListMatches(0, 10, matchName, true, 0, 0, OnMatchList);
    }

    public void OnMatchList(bool success, string extendedInfo, List<MatchInfoSnapshot> matches)
    {
        if (success)
        {

            if (matches.Count != 0)
            {
                Debug.Log("A list of matches was returned");

                // Joins the first listed match with no password.
                matchMaker.JoinMatch(matches[0].networkId, "", "", "", 0, 0, OnMatchJoined);
            }
            else
            {
                Debug.Log("No matches in requested room!");
                // TryJoinAgain reuses the stored roomName, and there is no limit on attempts.
                Invoke("TryJoinAgain", 1f);
            }
        }
        else
        {
            Debug.LogError("Couldn't connect to match maker");
            Invoke("TryJoinAgain", 1f);
        }
    }

    public void OnMatchJoined(bool success, string extendedInfo, MatchInfo matchInfo)
    {
        if (success)
        {

            NetworkManager.singleton.StartClient(matchInfo);
            infoText.text = string.Empty;
        }
        else
        {
            Debug.LogError("Join match failed");
            Invoke("TryJoinAgain", 1f);
        }
    }

    void TryJoinAgain()
    {
         FindInternetMatch(roomName);
    }

}
