/*
 * A keyboard harness for saving and loading. S or L picks the action, which persists between
 * presses and starts as save. The keys 0 to 3 then run it on that slot through the SaveLoadControl
 * singleton.
 */
using UnityEngine;

public class save_load_QA_Tests : MonoBehaviour {

	private int slotNumber;
	private string saveOrLoad = "save";

	void Update () {

		if(Input.GetKeyDown(KeyCode.S))
		{
			saveOrLoad = "save";
		}else if(Input.GetKeyDown(KeyCode.L))
		{
			saveOrLoad = "load";
		}

		if(Input.GetKeyDown(KeyCode.Alpha0))
		{
			slotNumber = 0;
			doAction();
		}else if(Input.GetKeyDown(KeyCode.Alpha1))
		{
			slotNumber = 1;
			doAction();
		}else if(Input.GetKeyDown(KeyCode.Alpha2))
		{
			slotNumber = 2;
			doAction();
		}else if(Input.GetKeyDown(KeyCode.Alpha3))
		{
			slotNumber = 3;
			doAction();
		}
	}

	void doAction()
	{
		if(saveOrLoad == "save")
		{
			SaveLoadControl.control.Save(slotNumber);
		}else{
			SaveLoadControl.control.Load(slotNumber);
		}
	}

}
