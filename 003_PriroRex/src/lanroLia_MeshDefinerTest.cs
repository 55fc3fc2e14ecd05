using System.Collections.Generic;
using UnityEngine;

public class lanroLia_MeshDefinerTest : MonoBehaviour 
{
    public Transform crosshair;
    public Material material;
    /// <summary>
    /// Points collected by J in the order pressed; emptied after each U.
    /// </summary>
    private List<Vector3> corners;
    /// <summary>
    /// Corner cubes of the most recently created plane; index 0 sits at the plane origin.
    /// </summary>
    private Transform[] lastCornerCubes = new Transform[4];
    /// <summary>
    /// Plane origin, taken from the first point of the current set.
    /// </summary>
    private Vector3 position;
    private Vector3 rotation;
    private MeshFilter lastMeshFilter;

	// Use this for initialization
	void Start () {
        corners = new List<Vector3>();
	}
	
	// Update is called once per frame
	void Update () {
		if(LANROLIA_Editor.EditorMode)
        {
            if (Input.GetKeyDown(KeyCode.J))
            {
                // Offset from this object toward the crosshair with length 275; a crosshair
                // straight ahead along +z gives (0, 0, 275).
                Vector3 v3 = (crosshair.position - transform.position).normalized * 275;
                if (corners.Count == 0)
                {
                    position = v3;
                    rotation = transform.rotation.eulerAngles;
                }
                corners.Add(v3);
                Debug.Log("New Mesh Corner: #" + corners.Count + " "+ transform.InverseTransformPoint(v3)+ "org: " + v3);

            }

            if(Input.GetKeyDown(KeyCode.U))
            {
                Debug.Log("Creating Mesh");
                Mesh m;

                // With fewer than four points, the first two are treated as opposite corners of a
                // rectangle aligned with this object's local x and y axes.
                if (corners.Count < 4)
                {
                    Vector3 localDifference = corners[0] - corners[1];
                     
                    Vector3 localP1 = transform.InverseTransformPoint(corners[0]);
                    Vector3 localP2 = transform.InverseTransformPoint(corners[1]);

                    Vector3 finalDifference = localP2 - localP1;
                    
                    Vector3 finalP1 = localP1;
                    // For localP1 (0,0,z1) and localP2 (10,5,z2), finalP2 is (0,5,z1) and finalP3
                    // is (10,0,z1); the quad runs P1, P2, localP2, P3 around the rectangle.
                    Vector3 finalP2 = localP1 + new Vector3(0, finalDifference.y, 0);
                    Vector3 finalP3 = localP1 + new Vector3(finalDifference.x, 0, 0);

                    // The corners go back to world space so CreateMesh gets the same kind of
                    // points as in the four-point branch.
                    m = CreateMesh(transform.TransformPoint(finalP1), transform.TransformPoint(finalP2), transform.TransformPoint(localP2), transform.TransformPoint(finalP3));
                }
                else
                {
                    m = CreateMesh(corners[0], corners[1], corners[2], corners[3]);
                }

                // The plane is placed at the first point because CreateMesh makes every vertex
                // relative to its first argument.
                CreateGameObject(position, m);
                // Cleared once the plane and its corner cubes have been created.
                corners.Clear();
                
                lanroLia_Notification.Info("Created Mesh");
            }

            if (Input.GetKeyDown(KeyCode.I))
            {
                // Positions are read first because moving the plane drags its child cubes; they
                // are written back after the plane moves.
                var p1 = lastCornerCubes[0].position;
                var p2 = lastCornerCubes[1].position;
                var p3 = lastCornerCubes[2].position;
                var p4 = lastCornerCubes[3].position;
                
                Mesh m = CreateMesh(p1, p2, p3, p4);
                lastMeshFilter.mesh = m;
                lastMeshFilter.transform.position = lastCornerCubes[0].position;
                lastCornerCubes[0].position = p1;
                lastCornerCubes[1].position = p2;
                lastCornerCubes[2].position = p3;
                lastCornerCubes[3].position = p4;

            }
        }
	}

    /// <summary>
    /// Builds a two-triangle quad whose vertices are v2, v3 and v4 taken relative to v1, so the
    /// mesh origin sits at v1; v1 (1,0,0) and v2 (1,2,0) give a second vertex of (0,2,0). The
    /// corners must run in order around the quad for triangles 0-1-2 and 0-2-3 to cover it. UVs map
    /// v1 to (0,0), v2 to (0,1), v3 to (1,1) and v4 to (1,0). It also logs the corners, including
    /// an overlaymedia line with all twelve coordinates.
    /// </summary>
    private Mesh CreateMesh(Vector3 v1, Vector3 v2, Vector3 v3, Vector3 v4)
    {
        

        Mesh m = new Mesh();
		m.name = "ScriptedMesh";
				
		// Only the first vertex gets the 0.01 offset along z.
		m.vertices = new Vector3[]{
            new Vector3(0, 0, 0.01f), 
            v2 - v1, 
            v3 - v1, 
            v4 - v1
        };

		m.uv = new Vector2[]{
			new Vector2 (0, 0),
			new Vector2 (0, 1),
			new Vector2(1, 1),
            new Vector2(1, 0)
		};

		m.triangles = new int[] {0, 1, 2, 0, 2, 3};
		m.RecalculateNormals();

        Debug.Log("######################## OVERLAYMEDIA CORNER########### ");
        Debug.Log("OVERLAYMEDIA CORNER p1: " + v1);
        Debug.Log("OVERLAYMEDIA CORNER p2: " + v2);
        Debug.Log("OVERLAYMEDIA CORNER p3: " + v3);
        Debug.Log("OVERLAYMEDIA CORNER p4: " + v4);

        Debug.Log("<overlaymedia path=\"\" p1=\"" + v1.x +", " +v1.y+", "+v1.z+ "\" p2=\"" + v2.x + ", " + v2.y + ", " + v2.z + "\" p3=\"" + v3.x + ", " + v3.y + ", " + v3.z + "\" p4=\"" + v4.x + ", " + v4.y + ", " + v4.z + "\" enabledOnStart=\"true\"/>");

        return m;
    }

	/// <summary>
	/// Builds a width by height rectangle in the xy plane at z 0.01, with the same UV layout and
	/// triangle order as the four-point overload.
	/// </summary>
	private Mesh CreateMesh(float width, float height)
	{
		Mesh m = new Mesh();
		m.name = "ScriptedMesh";

		m.vertices = new Vector3[]{
			new Vector3(0, 0, 0.01f),
			new Vector3(0, height, 0.01f),
			new Vector3(width, height, 0.01f),
			new Vector3( width, 0, 0.01f )
		};

		m.uv = new Vector2[]{
			new Vector2 (0, 0),
			new Vector2 (0, 1),
			new Vector2(1, 1),
			new Vector2(1, 0)
		};

		m.triangles = new int[] {0, 1, 2, 0, 2, 3};
		m.RecalculateNormals();

		return m;
	}

    /// <summary>
    /// Replaces the previous corner cubes, placed at the four mesh vertices around the given position.
    /// </summary>
    private GameObject CreateGameObject(Vector3 postion, Mesh m)
    {
        GameObject thePlane = new GameObject("Plane");
        MeshFilter meshFilter = (MeshFilter)thePlane.AddComponent(typeof(MeshFilter));
        meshFilter.mesh = m;
        lastMeshFilter = meshFilter;
        MeshRenderer renderer = thePlane.AddComponent(typeof(MeshRenderer)) as MeshRenderer;
		renderer.material = material;

        
        thePlane.transform.position = postion;
        
        for (int i = 0; i < 4; i++)
        {
            GameObject go = GameObject.CreatePrimitive(PrimitiveType.Cube);
            go.transform.localScale = Vector3.one * 10;
            // Cube 0 takes the plane origin rather than vertex 0, which carries the 0.01 z offset;
            // the others add their vertex, which is already relative to the origin.
            go.transform.position = i == 0 ? postion : postion + m.vertices[i];
            go.AddComponent<lanroLia_OverlaymediaPointEdit>();
            // With worldPositionStays true, the cubes keep their placed positions when they become
            // children of the plane.
            go.transform.SetParent(thePlane.transform, true);
            // Cubes from the previous plane are destroyed, so only the latest plane keeps editable
            // corners.
            if (lastCornerCubes[i] != null)
            {
                Destroy(lastCornerCubes[i].gameObject);
            }
            lastCornerCubes[i] = go.transform;
        }
        return thePlane;
    }
}
