/*
 * Shows or hides the save/load menu by toggling every child MeshRenderer and BoxCollider gathered
 * in Awake. The object stays active while the menu is invisible and can't be hit. Other code such
 * as SaveMenu sets the two public flags, and Update acts on them and clears each one after use.
 */
using UnityEngine;

public class SaveLoadUI : MonoBehaviour {
    MeshRenderer[] childMesh;
    BoxCollider[] childCollider;
    public GameObject ColorPickerTeleport;
    [HideInInspector]public bool closeSaveLoadUI;
    [HideInInspector]public bool openSaveLoadMenu;

    void Awake () {
        childMesh = GetComponentsInChildren<MeshRenderer>();
        childCollider = GetComponentsInChildren<BoxCollider>();
        DisableChildren();
    }
	
	void Update () {

        // Closing wins: if a close or Escape comes in the same frame as an open request, the menu
        // closes and openSaveLoadMenu stays set, so it opens next frame.
        if (closeSaveLoadUI || Input.GetKeyDown(KeyCode.Escape))
        {
            closeSaveLoadUI = false;
            DisableChildren();
        }
        else if (openSaveLoadMenu)
        {
            openSaveLoadMenu = false;
            EnableChildren();
        }
    }

    void DisableChildren()
    {
        foreach(MeshRenderer child in childMesh)
        {
            child.enabled = false;
        }

        foreach (BoxCollider child in childCollider)
        {
            child.enabled = false;
        }
    }

    void EnableChildren()
    {
        // Each opening first moves the menu to the ColorPickerTeleport pose.
        gameObject.transform.position = ColorPickerTeleport.transform.position;
        gameObject.transform.rotation = ColorPickerTeleport.transform.rotation;

        foreach (MeshRenderer child in childMesh)
        {
            child.enabled = true;
        }

        foreach (BoxCollider child in childCollider)
        {
            child.enabled = true;
        }
    }

}
