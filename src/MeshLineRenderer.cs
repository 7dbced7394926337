using UnityEngine;

/// <summary>
/// Line renderer component that BrushScript keeps a field for; nothing is called on it.
/// </summary>
public class MeshLineRenderer : MonoBehaviour {
}
