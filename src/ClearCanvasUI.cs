/*
 * Shows and hides a menu by toggling every child MeshRenderer and BoxCollider, collected once in
 * Awake, which also hides them at startup. Other code sets the one-shot flags closeCanvasUI or
 * openClearCanvasMenu, and Update handles them: closing (or Escape) wins over opening, and opening
 * first moves the menu to the ColorPickerTeleport transform.
 */
using UnityEngine;

public class ClearCanvasUI : MonoBehaviour {

	private MeshRenderer[] childMesh;
	private BoxCollider[] childCollider;

    public GameObject ColorPickerTeleport;

    [HideInInspector]
    public bool closeCanvasUI;
    [HideInInspector]
    public bool openClearCanvasMenu;

    void Awake () {

		childMesh = GetComponentsInChildren<MeshRenderer>();
		childCollider = GetComponentsInChildren<BoxCollider>();

		DisableChildren();
		
	}
	
	void Update () {

		if(closeCanvasUI || Input.GetKeyDown(KeyCode.Escape)) {

            // Each flag is reset as soon as it is handled, so one request acts once.
            closeCanvasUI = false;
			DisableChildren();

        }

        else if(openClearCanvasMenu) {

            openClearCanvasMenu = false;
            EnableChildren();

		}
		
	}

	void DisableChildren() {

		foreach (MeshRenderer mesh in childMesh) {

			mesh.enabled = false;

		}

		foreach (BoxCollider collider in childCollider) {

			collider.enabled = false;

		}

	}

	void EnableChildren () {

        this.gameObject.transform.position = ColorPickerTeleport.transform.position;
        this.gameObject.transform.rotation = ColorPickerTeleport.transform.rotation;

        foreach (MeshRenderer mesh in childMesh) {

            mesh.enabled = true;

        }

        foreach (BoxCollider collider in childCollider) {

            collider.enabled = true;

        }

    }

}
