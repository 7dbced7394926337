/*
 * Extends the UNET NetworkManager so that, after the base handling, a client disconnect flags the
 * game as single player and instantiates singlePlayerGO.
 */
using UnityEngine;
using UnityEngine.Networking;


public class NetManagerOverrides : NetworkManager
{
    public GameObject singlePlayerGO;


    public override void OnClientDisconnect(NetworkConnection conn)
    {
        base.OnClientDisconnect(conn);

        // stop matchmaking, revert to single player (Oculus Review Prep)
        SetupSinglePlayer();
    }

    void SetupSinglePlayer()
    {
        GlobalVariables.globalVars.isSinglePlayer = true;
        Instantiate(singlePlayerGO);
        
    }

}
