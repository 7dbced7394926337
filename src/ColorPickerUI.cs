using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The left index trigger or Escape toggles the picker. Opening it moves it to ColorPickerTeleport
/// and puts every stroke on the xRay shader; closing it puts them back on Standard.
/// </summary>
public class ColorPickerUI : MonoBehaviour {
  MeshRenderer[] childMesh;
  BoxCollider[] childCollider;

  private Material[] standardMaterials; /*All the standard materials*/

  private GlobalVariables globalVars;
  public Shader xRay;
  private Shader standardShader;

  Animator anim;
  private bool colorMenuOpen;

  //Teleport Position in the scene so people can swith locations
  public GameObject ColorPickerTeleport;
  //Container for the Preview colors
  private List<GameObject> colorObjects = new List<GameObject>();

  // Use this for initialization
  void Awake () {
    anim  = GetComponent<Animator>();
    //We don't want to see the color picker UI when we first start the game or go to the scene
    //Need the reference because color picker is a child
    childMesh = GetComponentsInChildren<MeshRenderer>();
    childCollider = GetComponentsInChildren<BoxCollider>();
    // The picker starts hidden and cannot be gazed at until it is first opened.
    DisableChildrenMesh();

    //Grab the global vars script from the camera
    globalVars = Camera.main.GetComponent<GlobalVariables>();
    standardShader = Shader.Find("Standard");

    // Swatches are matched by index: the i-th child tagged "color" gets the i-th loaded material.
    // There must be at least as many materials as tagged children, or the loop indexes out of
    // range.
    standardMaterials = Resources.LoadAll<Material>("color_picker_colors/standard");
    //Put all the children named color into a gameObject array
    foreach (Transform child in transform)
    {
       if(child.CompareTag("color")){
         colorObjects.Add(child.gameObject);
       }
    }

    //Go through and change the materials of the preview color objects
    for (int i = 0; i < colorObjects.Count; i++)
    {
      GameObject colorGameObject = colorObjects[i];
      //I want to add a check to make sure each material is type Material
      if(colorGameObject != null){
        colorGameObject.GetComponent<Renderer>().material = standardMaterials[i];
      }
    }
  }

	// Update is called once per frame
	void Update () {
    ColorPickerInput();
	}

  void ColorPickerInput(){
    //Check for inputs ***Put this in the update so the changes take affect immeditately
    if(!colorMenuOpen && (OVRInput.GetDown(OVRInput.RawButton.LIndexTrigger, OVRInput.Controller.Active) || Input.GetKeyDown(KeyCode.Escape))){
      // The local and global flags are kept in step so other scripts see the menu as open.
      colorMenuOpen = globalVars.isMenuOpen = true;
      anim.SetTrigger("playIntro");
      EnableChildren();
      updateStrokesShader(xRay);
    }else if(colorMenuOpen && (OVRInput.GetDown(OVRInput.RawButton.LIndexTrigger, OVRInput.Controller.Active) || Input.GetKeyDown(KeyCode.Escape))){
      globalVars.isMenuOpen = colorMenuOpen = false;
      anim.SetTrigger("playOutro");
      DisableChildrenCollider(); /*Needs this so we can't look at the color picker between frames when it's closing*/
      updateStrokesShader(standardShader);
    }else if(GlobalVariables.colorPicked){
      colorMenuOpen = GlobalVariables.colorPicked = globalVars.isMenuOpen = false;
      anim.SetTrigger("playOutro");
      DisableChildrenCollider();
      updateStrokesShader(standardShader);
    }
  }
  void DisableChildrenCollider(){
    foreach (var item in childCollider)
    {
      item.enabled = false;
    }
  }

  /// <summary>
  /// Also disables the colliders, so hidden swatches cannot be gazed at.
  /// </summary>
  void DisableChildrenMesh(){
    foreach (var item in childMesh)
    {
      item.enabled = false;
    }
    foreach (var item in childCollider)
    {
      item.enabled = false;
    }
  }
  void EnableChildren(){
    gameObject.transform.position = ColorPickerTeleport.transform.position;
    gameObject.transform.rotation = ColorPickerTeleport.transform.rotation;
    foreach (var item in childMesh)
    {
      item.enabled = true;
    }
    foreach (var item in childCollider)
    {
      item.enabled = true;
    }
  }

  //This function iterates through all the strokes in the scene and updates them to the default shader so they don't get
  //stuck on the X-ray shader.
  void updateStrokesShader(Shader newShader){
    //Get all of the strokes from the stroke parent
    Transform strokesParent = GameObject.FindGameObjectWithTag("strokeParent").transform;
    foreach(Transform child in strokesParent){
      GameObject stroke = child.gameObject;
      Renderer rend = stroke.GetComponent<Renderer>();
      // sharedMaterial edits the material asset itself, so every renderer using that material
      // switches shader, not just this stroke.
      rend.sharedMaterial.shader = newShader;
    }
    //We need this one for strokes we draw during the game
    Transform myStrokesParent = GameObject.FindGameObjectWithTag("myStrokesParent").transform;
    foreach(Transform child in myStrokesParent){
      GameObject stroke = child.gameObject;
      Renderer rend = stroke.GetComponent<Renderer>();
      rend.sharedMaterial.shader = newShader;
    }
  }
}
