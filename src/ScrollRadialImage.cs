/*
 * Fills a unit quad radially, sweeping clockwise from the top centre, by range of a full turn.
 * Update rebuilds the mesh whenever range changes. changeMesh copies the corners below the sweep
 * angle, and findPointRad adds the point on the edge where the sweep stops.
 */
using UnityEngine;

public class ScrollRadialImage : MonoBehaviour {

    float _range;
    [Range(0f,1f)]
    public float range;

    private Mesh viewedModel;
    float _lastRange;

    float[] angles = new float[] {0,45,135,225,315,360};
    Vector3[] points = new Vector3[]
        {
            new Vector3(0,0.5f,0),
            new Vector3(0.5f,0.5f,0),
            new Vector3(.5f,-0.5f,0),
            new Vector3(-0.5f,-0.5f,0),
            new Vector3(-0.5f,0.5f,0),
            new Vector3(0,0.5f,0)
        };

    Vector2[] uvs = new Vector2[]
    {
        new Vector2(0.5f,1),
        new Vector2(1f,1f),
        new Vector2(1f,0f),
        new Vector2(0f,0f),
        new Vector2(0,1),
        new Vector2(0.5f,1)
    };
	// Update is called once per frame
	void Update () {
        if (_lastRange != range)
            setNewRange();
        
        _lastRange = range;
	}

    int lastCount;

    void Start()
    {
        _lastRange = range;
        MeshFilter meshFilter = GetComponent<MeshFilter>();
        viewedModel = meshFilter.mesh;
        changeMesh();
    }
    public void setNewRange()
    {

        changeMesh();
    }

    Vector3 findPointRad(float angle)
    {
        // 0 and 360 both land on the top centre, which also keeps i - 1 from going below 0 in the
        // loop.
        if (angle >= 360 || angle <= 0)
            return new Vector3(0,0.5f,0);

        Vector3 p0 = Vector3.zero;
        Vector3 p1 = Vector3.zero;
        float da=0;
        float d = 0;
        for (int i = 0; i < 6; i++)
        {
            if (angles[i] >= angle)
            {
                p0 = points[i - 1];
                p1 = points[i];
                da = angles[i] - angles[i - 1];
                d = angle - angles[i - 1];
                break;
            }
        }

        // Interpolates linearly between the two corners that bracket the angle: 90° lies halfway
        // from 45 to 135, giving (0.5, 0, 0).
        var dpr = d / da;

        var mP = (p1 - p0)*dpr + p0;
        return mP;
    }

    /// <summary>
    /// Rebuilds viewedModel as a fan from the centre through the corners below range * 360 degrees,
    /// ending on the edge at that angle.
    /// </summary>
    void changeMesh()
    {
        float a = range * 360;
        // n counts the corners below the sweep angle: range 0.25 (90°) gives n = 2, and range 0
        // gives n = 0 with no triangles.
        int n = 0;
        while (n < angles.Length && angles[n] < a) n++;
        // Vertex 0 is the centre and stays zero, vertices 1..n are the copied corners, and n+1 is
        // the end point.
        var verts = new Vector3[n + 2];
        var uv = new Vector2[n + 2];
        var tris = new int[n * 3];
        System.Array.Copy(points, 0, verts, 1, n);
        System.Array.Copy(uvs, 0, uv, 1, n);
        verts[n + 1] = findPointRad(a);
        uv[0] = new Vector2(0.5f, 0.5f);
        // Edge points span -0.5..0.5, so adding 0.5 maps them to 0..1 texture coordinates.
        uv[n + 1] = new Vector2(verts[n + 1].x + 0.5f, verts[n + 1].y + 0.5f);
        for (int i = 0; i < n; i++)
        {
            // The first index of each triangle stays 0, so the triangles fan out from the centre.
            tris[i * 3 + 1] = i + 1;
            tris[i * 3 + 2] = i + 2;
        }
        // Fewer vertices than the last build would leave triangles pointing past the end.
        if (verts.Length != lastCount)
            viewedModel.Clear();
        lastCount = verts.Length;
        viewedModel.vertices = verts;
        viewedModel.uv = uv;
        viewedModel.triangles = tris;
    }
}
