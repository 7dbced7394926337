using UnityEngine;
using System.Collections.Generic;
/// <summary>
/// Scene-wide state reached through the static globalVars.
/// </summary>
public class GlobalVariables : MonoBehaviour
{

    [HideInInspector]
	public static GlobalVariables globalVars = null;		//Singleton with static access key
    [HideInInspector]
    public bool isMenuOpen;
    [HideInInspector]
    public bool usingHandControls;
    [HideInInspector]
    public bool isUsingPenTool;
    [HideInInspector]
    public bool isInMoveCursorMode;
    [HideInInspector]
    public Material currentLineMaterial; //Keeps track of color selected with color picker
    [HideInInspector]
    public float strokeWidth; //Keeps width as set by the brushMenuScript
    [HideInInspector]
    public bool isGazingAtRelevantObject; // may not be in use
    [HideInInspector]
    public string playerName;
    [HideInInspector]
    public string playerImageURL;
    [HideInInspector]
    public cursorNetworkStuff cursorNetworkStuff;
    [HideInInspector]
    public GameObject localCursorGO;
    [HideInInspector]
    public List<string> OculusUserNames = new List<string>();
    [HideInInspector]
    public List<string> OculusUserImages = new List<string>();
	/// <summary>
	/// Static, so the flag outlives scene loads, unlike the instance fields.
	/// </summary>
	[HideInInspector]
	public static bool colorPicked;
    [HideInInspector]
    public bool isSinglePlayer;

    void Awake ()
	{
		// The last GlobalVariables to wake wins; globalVars is null until some Awake has run.
		globalVars = this;
	}
}
