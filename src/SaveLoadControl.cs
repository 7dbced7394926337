using UnityEngine;
using System.IO;
using System;

public class SaveLoadControl : MonoBehaviour {
	public static SaveLoadControl control;
	public bool tutorialComplete;
	public GameObject paintStrokesParent;
	private MeshData[] loadedMeshData;
	private BrushScript brushScript;
	public GameObject BackGroundGO;
	private Material backGroundMat;

	private SerializableMeshData meshDataToSave = new SerializableMeshData();
	[Serializable]
	public class SerializableMeshData
	{
		public MeshData[] allMeshData;
		public float[] bgColor;
	}

	[Serializable]
	public class MeshData {
		public Vector3[] vertices;
		public Vector3[] normals;
		public Vector2[] uv;
		public int[] triIndices;
		public string materialName;
		public float[] color;
		public bool isGlowing;
	}


	void Awake () {
		control = this;

        backGroundMat = BackGroundGO.GetComponent<Renderer>().sharedMaterial;
    }

	/// <summary>
	/// Stored as r, g, b, a in that order; Load and the stroke rebuild read indices 0-3 back in the
	/// same order.
	/// </summary>
	private float[] serializeColor(Color strokeColor) // The Color class isn't serializable, so you can't save it in a file. This is a replacement.
	{
		float[] myColor = new float[4];
		myColor[0] = strokeColor.r;
		myColor[1] = strokeColor.g;
		myColor[2] = strokeColor.b;
		myColor[3] = strokeColor.a;
		return myColor;
	}

	/// <summary>
	/// Every child of paintStrokesParent must carry a paintStroke and MeshFilter, since each is
	/// read without a null check.
	/// </summary>
	MeshData[] getAllPaintStrokesData () { // All MESH objects are not serializable and can't be saved in a file on the device hard drive. Only simple values can be saved. The MeshData class allows us to save a serializable intermediary of the their information. 
		MeshData[] tempMeshes =  new MeshData[paintStrokesParent.transform.childCount];
		int i = 0;

        foreach (Transform child in paintStrokesParent.transform)
        {
            MeshData myMeshData = new MeshData();

            // get initial reference objects
            GameObject go = child.gameObject;
            Stroke stroke = child.GetComponent<paintStroke>().currentStroke;

            // get all data points
            Mesh myMesh = go.GetComponent<MeshFilter>().mesh;
            Material currentMat = go.GetComponent<MeshRenderer>().material;

            // store mesh data
            myMeshData.vertices = myMesh.vertices;
            myMeshData.normals = myMesh.normals;
            myMeshData.uv = myMesh.uv;
            myMeshData.triIndices = myMesh.triangles;

            // Store material data
            myMeshData.color = serializeColor(currentMat.color);
            myMeshData.isGlowing = stroke.isGlowing;
            myMeshData.materialName = stroke.originalMaterialName;

            tempMeshes[i] = myMeshData;

            i++;
        }

	    return tempMeshes;
	}

	/// <summary>
	/// One file per slot, e.g. slot 2 writes "saveSlot2.dat" under persistentDataPath, overwriting
	/// any earlier save.
	/// </summary>
	public void Save (int slotNumber)
	{
		string mySaveSlotFilePath = Application.persistentDataPath + "/saveSlot" + slotNumber + ".dat";

		meshDataToSave.allMeshData = getAllPaintStrokesData();
		meshDataToSave.bgColor = serializeColor(backGroundMat.color);

		// Convert the local object into a JSON string
		string meshDataToJson =  JsonUtility.ToJson(meshDataToSave);

		File.WriteAllText(mySaveSlotFilePath, meshDataToJson); // writes our meshDataToSave object to the file.
	}

	public void Load(int slotNumber)
	{
	 	string mySaveSlotFilePath = Application.persistentDataPath + "/saveSlot" + slotNumber + ".dat"; //File.Exists doesn't allow ~user references.

		// A missing slot file makes Load a no-op, leaving the current drawing untouched.
		if(File.Exists(mySaveSlotFilePath))
		{
			// gets the serialized meshData back from file
			string myJsonFromFile = File.ReadAllText(mySaveSlotFilePath);
			SerializableMeshData loadedMeshDataFromJson = JsonUtility.FromJson<SerializableMeshData>(myJsonFromFile); // Convert the JSON string back into an object

			// Applies to save slot
			reapplySavedPaintStrokes(loadedMeshDataFromJson.allMeshData);
			// bgColor must hold four values; an older or hand-edited file with fewer would throw
			// here.
			BackGroundGO.GetComponent<Renderer>().sharedMaterial.color = new Color(loadedMeshDataFromJson.bgColor[0],loadedMeshDataFromJson.bgColor[1],loadedMeshDataFromJson.bgColor[2],loadedMeshDataFromJson.bgColor[3]);
		}
	}

	/// <summary>
	/// Rebuilds each saved stroke as a new stroke object under paintStrokesParent; existing strokes
	/// are not removed, so loading adds on top.
	/// </summary>
	void reapplySavedPaintStrokes(MeshData[] allMeshData)
	{
		// Get reference to brushscript for cursor tag
		brushScript = GameObject.FindGameObjectWithTag("cursor").GetComponent<BrushScript>();

		for(int i = 0; i < allMeshData.Length; ++i)
		{
			// Store all arrays from stroke mesh
			Vector3[] verticesToCopy = new Vector3[allMeshData[i].vertices.Length];
			Vector3[] normalsToCopy = new Vector3[allMeshData[i].normals.Length];
			Vector2[] uvsToCopy = new Vector2[allMeshData[i].uv.Length];
			int[] trisIndicesToCopy = allMeshData[i].triIndices;

			// Store general stroke info
			string name = allMeshData[i].materialName;
			bool glowing = allMeshData[i].isGlowing;
			float[] colorValues = allMeshData[i].color;

			// doing this copying because i need to loop through it anyways to instantiate multiple new stroke mesh gameObjects
			for(int j = 0; j < allMeshData[i].vertices.Length; ++j)
			{
				verticesToCopy[j] = allMeshData[i].vertices[j];
				normalsToCopy[j] = allMeshData[i].normals[j];
				uvsToCopy[j] = allMeshData[i].uv[j];
			}

			char separator = ' ';
			// Only the text before the first space is used as the resource name, so a saved name
			// like "Glow 3" loads "Glow".
			string[] nameParts = name.Split(separator);
			string materialName = nameParts[0];

			// make a new GameObject with a mesh to store the vertices and other things about the paintstroke from above data.
			GameObject newReconstructedPaintStrokeGO = brushScript.instantiatePaintStroke(true);

			// make a new material and set the colors based on the stored data
			Material newMat = Resources.Load("stroke/brushes/"+materialName,typeof(Material)) as Material;
			// A name with no brush resource, such as the second player's material, is rebuilt on this brush's material.
			if (newMat == null)
				newMat = brushScript.strokeMaterial;
			string originalMatName = newMat.name;
			try{
				newMat = Instantiate(newMat);
				newMat.name = newMat.name + i.ToString();
			}catch (Exception){Debug.LogError("Alex/Sam - Load Function can't find the base material that its trying to load. The material name from the users save file must match one that we have in the resources folder path used above");}
			newMat.color = new Color(colorValues[0],colorValues[1],colorValues[2],colorValues[3]);

			// set the new game object to have the new material from above.
			newReconstructedPaintStrokeGO.GetComponent<MeshRenderer>().material = newMat;
			newReconstructedPaintStrokeGO.transform.parent = paintStrokesParent.transform;

			// finally reference the new game object mesh so we can edit it with the saved mesh information.
			Mesh newReconstructedMesh = newReconstructedPaintStrokeGO.GetComponent<MeshFilter>().mesh;
			if (glowing)
			{
				// Emission is the stroke colour scaled by the gamma-space value of 23, giving the
				// glowing look.
				float intensity = 23;
				Color finalColor = newMat.color * Mathf.LinearToGammaSpace(intensity);
				newMat.EnableKeyword("_EMISSION");
				newMat.SetColor("_EmissionColor", finalColor);
			}

			// although we don't use the paintStroke Glowing bool, I set this on the new paint stroke just in case. The mesh,
			// material, and stroke classes all have isGlowing bools.
			paintStroke strokeReference = newReconstructedPaintStrokeGO.GetComponent<paintStroke>();
			Stroke curStroke = new Stroke(newMat,originalMatName,glowing);
			strokeReference.currentStroke = curStroke;

			// BOOM reapply save data to new mesh
			newReconstructedMesh.vertices = verticesToCopy;
			newReconstructedMesh.normals = normalsToCopy;
			newReconstructedMesh.uv = uvsToCopy;
			// Triangles are set last because Unity checks the indices against the vertex array
			// already assigned.
			newReconstructedMesh.triangles = allMeshData[i].triIndices;

		}

		brushScript.instantiatePaintStroke(true); // creates a new stroke so i don't draw over top of the loaded strokes when i first draw.
	}



}
