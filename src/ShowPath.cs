/*
 * Each frame casts a ray backward from the aim object and, where it hits a Ground-tagged collider,
 * rebuilds a single triangle. The triangle's tip is the hit's offset from this object with y set
 * to 0. The mesh is only rebuilt once the hit has moved more than dist from the previous one.
 * myPoint returns the tip in world space.
 */
using UnityEngine;

public class ShowPath : MonoBehaviour {

    private Mesh viewedModel;

    private Vector3 newPoint;

    private Vector3 pointl;
    private Vector3 pointr;
    public Vector3 pointc;

    public GameObject aim;

    public Transform camera;

    Vector2[] UVs = new Vector2[]
        {
            new Vector2 (0, 0),
            new Vector2 (1, 0),
            new Vector2 (0.5f, 1)
        };

        int[] triangles = new int[] {
            0,
            1,
            2
        };

    float dist=0.2f;
    Vector3 lastPoint;
	// Use this for initialization
	void Start () {
        MeshFilter meshFilter = GetComponent<MeshFilter>();
        viewedModel = meshFilter.mesh;
	}
	
	// Update is called once per frame
	void Update () {
        RemakeMesh();
	}

    void RemakeMesh()
    {
        var aimRay=new Ray(aim.transform.position,-aim.transform.forward);

        
            var hits = Physics.RaycastAll(aimRay);
            foreach (var hit in hits)
            {
                if (hit.transform.tag == "Ground")
                {
                    // lastPoint starts at zero, which forces the first build.
                    if (Vector3.Distance(lastPoint, hit.point) > dist || lastPoint==Vector3.zero)
                    {
                        Debug.Log(hit.point);
                        pointc = hit.point - transform.position;
                        pointc = new Vector3(pointc.x, 0f, pointc.z);
                        // The base corners are pointc turned 90° each way and scaled to length 1:
                        // for pointc (0,0,4) they are (-1,0,0) and (1,0,0).
                        pointl = new Vector3(-pointc.z, 0f, pointc.x).normalized * 1f;
                        pointr = new Vector3(pointc.z, 0f, -pointc.x).normalized * 1f;
                        Vector3[] newVerts = new Vector3[3];
                        newVerts[0] = pointl;
                        newVerts[1] = pointr;
                        newVerts[2] = pointc;


                        viewedModel.vertices = newVerts;
                        viewedModel.triangles = triangles;
                        viewedModel.uv = UVs;
                        viewedModel.RecalculateBounds();
                        lastPoint = hit.point;
                    }
                    // Only one Ground hit is used per frame, even when the mesh is not rebuilt.
                    break;
                }
            }
        

    }

    public Vector3 myPoint()
    {
        return pointc+transform.position;
    }
}
