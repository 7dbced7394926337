/*
 * Builds a double-sided ribbon mesh along a brush path. Each accepted pen position becomes a
 * point, and every point after the first adds four vertices (bottom and top edge, front and back
 * copies), twelve triangle indices, and matching normals and UVs. startNewStroke must run first to
 * seed point 0. addToStroke then drops positions closer than minDistance, builds the first quad
 * when the second point arrives, and after that appends one segment per point. The geometry arrays
 * keep zeroed spare capacity, and after each change the whole arrays are pushed to the mesh.
 */
using UnityEngine;


[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
public class paintStroke : MonoBehaviour, StrokeInterface
{
    /// <summary>
    /// These count the filled entries of triIndices, vertices, normals and uv. Because the arrays
    /// carry spare capacity past these counts, the counts, not Length, give the next write
    /// position.
    /// </summary>
    private int currTriCount = 0;
    private int currVertexCount = 0;
    private int currNormalCount = 0;
    private int currUVCount = 0;

    public float time;
    public float minDistance;
    public Color startColor;
    public Color endColor;
    public float width;
    Vector2[] uv = new Vector2[0];
    [HideInInspector]
    Vector3[] vertices = new Vector3[0];
    Vector3[] normals = new Vector3[0];
    int[] triIndices = new int[12];
    private Stroke stroke;
    public Stroke currentStroke;
    private Mesh mesh;
    private MeshRenderer meshRenderer;
    public bool alwaysUp = false;
    /// <summary>
    /// Extra capacity, in points, added each time the geometry arrays grow. It starts at 10 points
    /// (40 vertices, 120 indices), then rises to 20, 30 and so on, up to 100.
    /// </summary>
    int moreSpaceMultiplier = 10;
    int currentStrokeIndex = 0;
    /// <summary>
    /// Grows by one per accepted point, so its Length is the point count.
    /// </summary>
    strokePoint[] strokePoints = new strokePoint[1];
    strokePoint[][] allStrokeSets = new strokePoint[0][];
    int currentPointIndex = 0;
    public class strokePoint
    {
        public Vector3 point;
        public Vector3 upDir;
        public Vector3 forward;
        public float time;
    }

    strokePoint currentPoint;
    Vector3 currentPosition;
    float now;

    void Start()
    {
        // MeshFilter.mesh returns this renderer's own mesh instance. meshRenderer is set here, so
        // Start must have run before startNewStroke or addToStroke is called.
        mesh = GetComponent<MeshFilter>().mesh;
        meshRenderer = GetComponent<MeshRenderer>();
    }

    /// <summary>
    /// Seeds point 0 at stroke.updatedPosition and leaves currentPointIndex at 1, the slot
    /// addToStroke writes each new point into. initializeNewPoint copies currentPosition and now
    /// from the previous addToStroke call, and only the position is replaced afterwards.
    /// </summary>
    public void startNewStroke(Stroke stroke)
    {
        currentStroke = stroke;
        meshRenderer.sharedMaterial = stroke.strokeMaterial;

        currentPointIndex = 0;
        strokePoints[0] = new strokePoint();
        currentPoint = strokePoints[0];
        initializeNewPoint(stroke.upDir);
        strokePoints[0].point = stroke.updatedPosition;
        currentStrokeIndex++;
        currentPointIndex++;
    }

    /// <summary>
    /// Rebuilds the first quad from points 0 and 1. With the pen tool the ribbon therefore stays a
    /// single quad whose far end follows the latest point.
    /// </summary>
    public void updateSecondPenPoint(Stroke stroke)
    {
        generateFirstQuadMeshData();
    }

    public void checkForAndHandleSingleTap(Stroke stroke)
    {
        // Length 1 means no second point was ever accepted. The 0.001 nudge along the camera's
        // right moves the position away from point 0, but a quad appears only if the resulting
        // distance exceeds minDistance.
        if(strokePoints.Length == 1)
        {
            stroke.updatedPosition += Camera.main.transform.right * .001f;
            stroke.strokeMaterial = meshRenderer.sharedMaterial;
            stroke.isSingleTap = true;
            addToStroke(stroke);
        }
    }
    public void addToStroke(Stroke stroke, bool isUsingPenTool = false)
    {
        meshRenderer.sharedMaterial = stroke.strokeMaterial;
        currentPosition = stroke.updatedPosition;
        now = Time.time;
        currentStroke = stroke;

        // Compares squared lengths to avoid a square root. For example, minDistance 0.01 needs a
        // sqrMagnitude above 0.0001.
        if (((currentPoint.point) - (currentPosition)).sqrMagnitude > (minDistance * minDistance))
        {
            currentPoint = new strokePoint();
            initializeNewPoint(stroke.upDir);

            // currentPointIndex stays 1, so the newest point always replaces slot 1 and the slots
            // after it stay null. The array Length is what counts the points.
            strokePoints = resizepointsArray(strokePoints, 1);
            strokePoints[currentPointIndex] = currentPoint;
            Debug.Log(currentPointIndex);
            // The first quad needs both ends, so it is built only when the second point arrives.
            if(strokePoints.Length == 2)
            {
                createFirstQuad();
            }

            if (isUsingPenTool)
            {
                updateSecondPenPoint(currentStroke);
            }
            else if (strokePoints.Length > 2)
            {
                // Spare slots stay at Vector3.zero, so a non-zero last vertex means the arrays are
                // full. For example, after the first quad all 8 vertices are used, so vertices
                // grows to 48 and triIndices to 132.
                if(vertices[vertices.Length - 1]!=Vector3.zero)
                {
                    vertices = resizeVector3Array(vertices, 4 * moreSpaceMultiplier);
                    // Spare indices stay 0, so the mesh receives them as zero-area triangles on
                    // vertex 0.
                    triIndices = resizeTrianglesArray(triIndices, 12 * moreSpaceMultiplier);
                    normals = resizeVector3Array(normals, 4 * moreSpaceMultiplier);
                    uv = resizeVector2Array(uv, 4 * moreSpaceMultiplier);
                    if (moreSpaceMultiplier < 100)
                        moreSpaceMultiplier += 10;
                }
                // Order matters: addTriangles reads the previous segment's indices, and addNormals
                // uses the triangles just added together with the vertices from addVertices.
                addVertices();
                addTriangles();
                addNormals();
                if (stroke.shouldStretch)
                    addUVsAndStretch();
                else
                    addUVs();
                updateMesh();
            }
        }
    }

    /// <summary>
    /// Takes currentPosition and now from the latest addToStroke call, not from the stroke
    /// argument.
    /// </summary>
    private void initializeNewPoint(Vector3 upDir)
    {
        currentPoint.point = currentPosition;
        currentPoint.time = now;
        currentPoint.upDir = upDir;

    }

    /// <summary>
    /// Sizes the empty arrays to 8 entries: one quad with front and back copies. triIndices already
    /// holds 12 slots from its initializer.
    /// </summary>
    void createFirstQuad()
    {
        vertices = resizeVector3Array(vertices, 8);
        uv = resizeVector2Array(uv, 8);
        normals = resizeVector3Array(normals, 8);
        generateFirstQuadMeshData();
    }

    /// <summary>
    /// Vertices 0 and 2 are the previous point's bottom and top edges, and 1 and 3 are the current
    /// point's, each offset by half the width along upDir; 4 to 7 repeat them for the back face.
    /// The fill counts are reset to the array lengths, so this expects arrays that have not grown
    /// yet.
    /// </summary>
    private void generateFirstQuadMeshData()
    {
        //uv coords
        uv [0] = Vector2.zero;
        uv [1] = Vector2.right;
        uv [2] = Vector2.up;
        uv [3] = Vector2.one;
        uv[4] = Vector2.zero;
        uv[5] = Vector2.right;
        uv[6] = Vector2.up;
        uv[7] = Vector2.one;
        //vertices
        strokePoint lastPoint = strokePoints[currentPointIndex - 1];
        currentPoint = strokePoints[currentPointIndex];
        vertices[0] = lastPoint.point + lastPoint.upDir * -currentStroke.width/2.0f;
        vertices[1] = currentPoint.point + currentPoint.upDir * -currentStroke.width/2.0f;
        vertices[2] = lastPoint.point + lastPoint.upDir * currentStroke.width/2.0f;
        vertices[3] = currentPoint.point + currentPoint.upDir * currentStroke.width/2.0f;
        for (int i = 4; i<vertices.Length; i++)
        {
            vertices[i] = vertices[i - 4];
        }
        //tris
        int[] points = new int[] { 0, 2, 1, 2, 3, 1, 4, 5, 6, 6, 5, 7 };
        for (int i = 0; i<triIndices.Length; i++)
        {
            triIndices[i] = points[i];
        }
        //normals
        Vector3 normal0 = getNormal(points[0]);
        normals[0] = normal0;
        normals[1] = normal0;
        normals[2] = normal0;
        normals[3] = normal0;
        normals[4] = normal0 * -1; //back face normals point the opposite way
        normals[5] = normal0 * -1;
        normals[6] = normal0 * -1;
        normals[7] = normal0 * -1;

        currVertexCount = vertices.Length;
        currUVCount = uv.Length;
        currNormalCount = normals.Length;
        currTriCount = triIndices.Length;
        updateMesh();
    }
    /// <summary>
    /// i is an offset into triIndices, not a vertex index. The result is the normalized cross
    /// product of the two edges leaving the triangle's first vertex, and it is zero for a
    /// degenerate triangle.
    /// </summary>
    private Vector3 getNormal(int i)
    {
        int index1 = triIndices[i + 0];
        int index2 = triIndices[i + 1];
        int index3 = triIndices[i + 2];
        Vector3 side1 = vertices[index2] - vertices[index1];
        Vector3 side2 = vertices[index3] - vertices[index1];
        Vector3 normal = Vector3.Cross(side1, side2).normalized;
        return normal;
    }

    private void addVertices()
    {
        currentPoint = strokePoints[currentPointIndex];
        // Writes bottom, top, bottom, top for the current point: the first pair joins the front
        // face and the second pair the back face. For example, after the first quad these are
        // vertices 8 to 11.
        int vI = currVertexCount;
        vertices[vI] = currentPoint.point + currentPoint.upDir * -currentStroke.width/2.0f;
        vertices[vI+1] = currentPoint.point + currentPoint.upDir * currentStroke.width/ 2.0f;
        vertices[vI+2] = currentPoint.point + currentPoint.upDir * -currentStroke.width/2.0f;
        vertices[vI+3] = currentPoint.point + currentPoint.upDir * currentStroke.width/2.0f;
        currVertexCount += 4;
    }

    private void addTriangles()
    {
        // Every 12-index block holds the previous end's front bottom, front top, back bottom and
        // back top at offsets 2, 4, 7 and 11. After the first quad these read 1, 3, 5 and 7.
        int p1 = triIndices[currTriCount - 1 - 9];
        int p2 = triIndices[currTriCount - 1 - 7];
        int p3 = triIndices[currTriCount - 1 - 4];
        int p5 = triIndices[currTriCount - 1 - 0];
        // The block's last index is the highest vertex so far, so adding 1 to 4 gives the vertices
        // addVertices just wrote.
        int p6 = triIndices[currTriCount - 1] + 1;
        int p7 = triIndices[currTriCount - 1] + 2;
        int p8 = triIndices[currTriCount - 1] + 3;
        int p9 = triIndices[currTriCount - 1] + 4;
        int i = currTriCount;

        // In the example this writes front (1,3,8),(3,9,8) and back (5,10,7),(7,10,11). That puts
        // the new end at offsets 2, 4, 7 and 11 again, ready for the next call.
        triIndices[i] = p1;
        triIndices[i + 1] = p2;
        triIndices[i + 2] = p6;
        triIndices[i + 3] = p2;
        triIndices[i + 4] = p7;
        triIndices[i + 5] = p6;
        triIndices[i + 6] = p3;
        triIndices[i + 7] = p8;
        triIndices[i + 8] = p5;
        triIndices[i + 9] = p5;
        triIndices[i + 10] = p8;
        triIndices[i + 11] = p9;

        currTriCount += 12;
    }

    private void addNormals()
    {
        int nI = currNormalCount;

        // Uses the normal of the segment's first front triangle (1,3,8 in the example) for the new
        // front pair, and reverses it for the back pair.
        Vector3 normal0 = getNormal(currTriCount - 12);
        Vector3 reversedNormal0 = normal0 * -1;                                      //for the reversed normals
        normals[nI] = normal0;
        normals[nI + 1] = normal0;
        normals[nI + 2] = reversedNormal0;
        normals[nI + 3] = reversedNormal0;
        currNormalCount += 4;
    }

    public void addUVs()
    {
        // u rises by 1 per segment from the last filled UV, and v is 0 on bottom edges and 1 on
        // top edges. For example, uv[7].x is 1 after the first quad, so slots 8 to 11 get u 2.
        float lastUVx = uv[currUVCount - 1].x;
        for (int i = currUVCount; i < currUVCount + 4 ; i = i + 2)
        {
            uv[i] = new Vector2(lastUVx + 1, 0);
            uv[i+1] = new Vector2(lastUVx + 1, 1);
        }
        currUVCount += 4;
    }

    /// <summary>
    /// Spreads u from 0 to 1 over the whole stroke, rewriting every UV each time a point is added.
    /// </summary>
    public void addUVsAndStretch()
    {
        //number of points
        int numP = currUVCount + 4;
        //number of quads, one fewer than the points along the stroke
        int numQ = numP / 4 - 1;
        // For example, with 8 UVs filled, numP is 12 and numQ is 2, so the first quad's far end
        // gets u 0.5 and the new end gets u 1.
        float uvIncrements = 1.0f / numQ;
        int multiplier = 1;
        uv[1] = new Vector2(uvIncrements, 0);
        uv[3] = new Vector2(uvIncrements, 1);
        uv[5] = new Vector2(uvIncrements, 0);
        uv[7] = new Vector2(uvIncrements, 1);
        for (int i = 8; i < numP - 1; i = i + 4)
        {
            multiplier++;
            uv[i] = new Vector2(uvIncrements * multiplier, 0);
            uv[i + 1] = new Vector2(uvIncrements * multiplier, 1);
            uv[i + 2] = new Vector2(uvIncrements * multiplier, 0);
            uv[i + 3] = new Vector2(uvIncrements * multiplier, 1);
        }
        //and just the last one as well manually
        uv[numP - 1] = Vector2.one;
        uv[numP - 2] = Vector2.right;
        uv[numP - 3] = Vector2.one;
        uv[numP - 4] = Vector2.right;
        currUVCount += 4;
    }

    void updateMesh()
    {
        // Clearing first and assigning triangles last means the index list is checked against the
        // new vertex array. Bounds are recomputed because the ribbon's extent changes.
        mesh.Clear();
        mesh.vertices = vertices;
        mesh.uv = uv;
        mesh.normals = normals;
        mesh.triangles = triIndices;
        mesh.RecalculateBounds();
    }

    /// <summary>
    /// Each resize helper copies into a larger array. New slots are null for points and zero for
    /// vectors and indices.
    /// </summary>
    strokePoint[] resizepointsArray(strokePoint[] oldArray, int spaceToAdd)
    {
        strokePoint[] newArray = new strokePoint[oldArray.Length + spaceToAdd];
        for (int i = 0; i < oldArray.Length; i++)
        {
            newArray[i] = oldArray[i];
        }
        return newArray;
    }

    Vector3[] resizeVector3Array(Vector3[] oldArray, int spaceToAdd)
    {
        Vector3[] newArray = new Vector3[oldArray.Length + spaceToAdd];
        for (int i = 0; i < oldArray.Length;i++)
        {
            newArray[i] = oldArray[i];
        }
        return newArray;
    }

    [HideInInspector]
    public Vector2[] resizeVector2Array(Vector2[] oldArray, int spaceToAdd)
    {
        Vector2[] newArray = new Vector2[oldArray.Length + spaceToAdd];
        for (int i = 0; i < oldArray.Length; i++)
        {
            newArray[i] = oldArray[i];
        }
        return newArray;
    }
    int[] resizeTrianglesArray(int[] oldArray, int spaceToAdd)
    {
        int[] newArray = new int[oldArray.Length + spaceToAdd];
        for (int i = 0; i < oldArray.Length; i++)
        {
            newArray[i] = oldArray[i];
        }
        return newArray;
    }
}
