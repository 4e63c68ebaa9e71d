// Stand-in for the Unity engine: plain records (audio, particles, renderers, materials, meshes, camera,
// text, immediate GUI, gizmos). They keep what is set on them and draw or play nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public float pitch = 1, time;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// Once played, isPlaying stays true until Stop. In Unity it also turns false when the clip
        /// ends.
        /// </summary>
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        /// <summary>
        /// Here isPlaying stays true until Stop. In Unity a system that finishes on its own stops
        /// playing.
        /// </summary>
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public class Renderer : Component
    {
        Material shared, own;
        public bool enabled = true;
        public Material sharedMaterial { get { return shared; } set { shared = value; own = null; } }
        // As in Unity, reading material gives this renderer its own copy of the shared material.
        public Material material
        {
            get { if (own == null && shared != null) shared = own = new Material(shared); return shared; }
            set { shared = own = value; }
        }
    }
    public class MeshRenderer : Renderer { }
    public class SpriteRenderer : Renderer { }
    public class LineRenderer : Renderer
    {
        /// <summary>
        /// Holds exactly two positions, with no positionCount to change that. Unity's line renderer
        /// can hold any number.
        /// </summary>
        readonly Vector3[] positions = new Vector3[2];
        public void SetPosition(int index, Vector3 position) { positions[index] = position; }
        public Vector3 GetPosition(int index) { return positions[index]; }
    }

    public class Shader : Object
    {
        /// <summary>
        /// Any name gives a new shader here. Unity returns null for a shader it cannot find.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        public Shader shader;
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source)
        {
            shader = source.shader; name = source.name;
            colors = new Dictionary<string, Color>(source.colors); floats = new Dictionary<string, float>(source.floats);
        }
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public void SetColor(string name, Color value) { colors[name] = value; }
        public Color GetColor(string name) { return colors.TryGetValue(name, out var c) ? c : default(Color); }
        public void SetFloat(string name, float value) { floats[name] = value; }
        public float GetFloat(string name) { return floats.TryGetValue(name, out var f) ? f : 0; }
    }

    public class Mesh : Object
    {
        Vector3[] verts = new Vector3[0];
        int[] tris = new int[0];
        public Vector2[] uv = new Vector2[0];
        // As in Unity, an array that leaves a triangle index past the last vertex is refused with an error.
        public Vector3[] vertices
        {
            get { return verts; }
            set { if (Array.Exists(tris, i => i >= value.Length)) Debug.LogError("Mesh.vertices is too small. The supplied vertex array has less vertices than are referenced by the triangles array."); else verts = value; }
        }
        public int[] triangles
        {
            get { return tris; }
            set { if (Array.Exists(value, i => i < 0 || i >= verts.Length)) Debug.LogError("Failed setting triangles. Some indices are referencing out of bounds vertices."); else tris = value; }
        }
        public void Clear() { verts = new Vector3[0]; tris = new int[0]; uv = new Vector2[0]; }
        /// <summary>
        /// Does nothing here, and this mesh keeps no bounds. Unity recomputes the bounding volume
        /// from the vertices.
        /// </summary>
        public void RecalculateBounds() { }
    }

    public class MeshFilter : Component
    {
        Mesh shared, own;
        public Mesh sharedMesh { get { return shared; } set { shared = value; own = null; } }
        // As in Unity, reading mesh gives this filter its own copy of the shared mesh (a new one if none).
        public Mesh mesh
        {
            get
            {
                if (own == null)
                    own = shared = shared == null ? new Mesh() : new Mesh { name = shared.name, vertices = (Vector3[])shared.vertices.Clone(), uv = (Vector2[])shared.uv.Clone(), triangles = (int[])shared.triangles.Clone() };
                return own;
            }
            set { shared = own = value; }
        }
    }

    public class Texture : Object { }

    public class Camera : Behaviour
    {
        public float depth;
    }

    public class TextMesh : Component
    {
        public string text = "";
    }

    public class GUIText : Behaviour
    {
        public string text = "";
        public Color color = Color.white;
    }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public class GUIStyle
    {
        public TextAnchor alignment;
    }

    public class GUISkin
    {
        readonly Dictionary<string, GUIStyle> styles = new Dictionary<string, GUIStyle>();
        public GUIStyle GetStyle(string name) { if (!styles.TryGetValue(name, out var s)) styles[name] = s = new GUIStyle(); return s; }
    }

    // Immediate-mode GUI: nothing is drawn and no button is ever pressed.
    public static class GUI
    {
        public static GUISkin skin = new GUISkin();
        public static bool Button(Rect position, string text) { return false; }
        public static bool Button(Rect position, string text, GUIStyle style) { return false; }
        public static void DrawTexture(Rect position, Texture image) { }
    }

    public static class Gizmos
    {
        public static Color color = Color.white;
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }
}
