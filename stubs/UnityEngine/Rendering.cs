// Stand-in for the Unity engine: rendering is not rebuilt. Shaders, materials, textures, meshes, cameras and
// lights hold or pass their values; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        static readonly Dictionary<string, object> s_Globals = new Dictionary<string, object>();

        /// <summary>No shader is built into the stand-in: unknown names give null.</summary>
        public static Shader Find(string name) { return null; }

        public static void SetGlobalFloat(string name, float value) { s_Globals[name] = value; }
        public static void SetGlobalColor(string name, Color value) { s_Globals[name] = value; }
        public static void SetGlobalVector(string name, Vector4 value) { s_Globals[name] = value; }
        public static void SetGlobalTexture(string name, Texture value) { s_Globals[name] = value; }
        public static float GetGlobalFloat(string name) { return Global<float>(name); }
        public static Color GetGlobalColor(string name) { return Global<Color>(name); }
        public static Vector4 GetGlobalVector(string name) { return Global<Vector4>(name); }
        public static Texture GetGlobalTexture(string name) { return Global<Texture>(name); }

        static T Global<T>(string name)
        {
            object v;
            return s_Globals.TryGetValue(name, out v) && v is T ? (T)v : default(T);
        }
    }

    public class Material : Object
    {
        readonly HashSet<string> m_Keywords = new HashSet<string>();
        readonly Dictionary<string, object> m_Props = new Dictionary<string, object>();
        public Shader shader;

        public Material(Shader shader) { this.shader = shader; }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            m_Keywords.UnionWith(source.m_Keywords);
            foreach (KeyValuePair<string, object> p in source.m_Props)
                m_Props[p.Key] = p.Value;
        }

        public void EnableKeyword(string keyword) { m_Keywords.Add(keyword); }
        public void DisableKeyword(string keyword) { m_Keywords.Remove(keyword); }
        public bool IsKeywordEnabled(string keyword) { return m_Keywords.Contains(keyword); }
        public bool HasProperty(string name) { return m_Props.ContainsKey(name) || m_Props.ContainsKey(name + "_ST"); }

        public void SetVector(string name, Vector4 value) { m_Props[name] = value; }
        public Vector4 GetVector(string name) { return Get<Vector4>(name); }
        public void SetColor(string name, Color value) { m_Props[name] = value; }
        public Color GetColor(string name) { return Get<Color>(name); }
        public void SetTexture(string name, Texture value) { m_Props[name] = value; }
        public Texture GetTexture(string name) { return Get<Texture>(name); }

        public Vector2 GetTextureScale(string name) { return m_Props.ContainsKey(name + "_ST") ? (Vector2)Get<Vector4>(name + "_ST") : Vector2.one; }
        public Vector2 GetTextureOffset(string name) { Vector4 st = Get<Vector4>(name + "_ST"); return new Vector2(st.z, st.w); }

        public void SetTextureScale(string name, Vector2 value)
        {
            Vector2 offset = GetTextureOffset(name);
            m_Props[name + "_ST"] = new Vector4(value.x, value.y, offset.x, offset.y);
        }

        public void SetTextureOffset(string name, Vector2 value)
        {
            Vector2 scale = GetTextureScale(name);
            m_Props[name + "_ST"] = new Vector4(scale.x, scale.y, value.x, value.y);
        }

        T Get<T>(string name)
        {
            object v;
            return m_Props.TryGetValue(name, out v) && v is T ? (T)v : default(T);
        }
    }

    public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }
    public enum TextureFormat { RGB24 = 3, ARGB32 = 5 }
    public enum RenderTextureFormat { ARGB32 = 0, Default = 7 }

    public class Texture : Object
    {
        protected int m_Width, m_Height;
        public int width { get { return m_Width; } }
        public int height { get { return m_Height; } }
        public FilterMode filterMode { get; set; }
        public int anisoLevel { get; set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            m_Width = width;
            m_Height = height;
        }

        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }

        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps) { }

        /// <summary>Nothing is drawn, so the encoded image has no pixels.</summary>
        public byte[] EncodeToPNG() { return new byte[0]; }

        public void Compress(bool highQuality) { }
    }

    public class RenderTexture : Texture
    {
        /// <summary>Temporaries not yet released.</summary>
        internal static readonly List<RenderTexture> s_Temporaries = new List<RenderTexture>();

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format = RenderTextureFormat.Default)
        {
            m_Width = width;
            m_Height = height;
            this.format = format;
        }

        public RenderTextureFormat format { get; private set; }
        public bool useMipMap { get; set; }
        public int antiAliasing { get; set; }

        public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format)
        {
            RenderTexture rt = new RenderTexture(width, height, depthBuffer, format);
            s_Temporaries.Add(rt);
            return rt;
        }

        public static void ReleaseTemporary(RenderTexture temp)
        {
            s_Temporaries.Remove(temp);
        }
    }

    public static class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest) { Blit(source, dest, null, -1); }

        public static void Blit(Texture source, RenderTexture dest, Material mat, int pass)
        {
            Host.Blits.Add(new Host.Blit { source = source, destination = dest, material = mat, pass = pass });
        }
    }

    public static class RenderSettings
    {
        public static float fogStartDistance = 0, fogEndDistance = 300;
        public static Color fogColor = Color.gray;
    }

    public class Renderer : Component
    {
        [SerializeField] Material[] m_Materials = new Material[0];
        [SerializeField] bool m_Enabled = true;
        bool m_Instanced;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

        public Material sharedMaterial
        {
            get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set { m_Materials = new[] { value }; m_Instanced = false; }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])m_Materials.Clone(); }
            set { m_Materials = (Material[])value.Clone(); m_Instanced = false; }
        }

        /// <summary>The first read gives this renderer its own copies.</summary>
        public Material[] materials
        {
            get
            {
                if (!m_Instanced)
                {
                    m_Instanced = true;
                    for (int i = 0; i < m_Materials.Length; i++)
                        if (m_Materials[i] != null)
                            m_Materials[i] = new Material(m_Materials[i]);
                }
                return (Material[])m_Materials.Clone();
            }
        }

        public Material material
        {
            get
            {
                if (m_Materials.Length == 0)
                    m_Materials = new[] { new Material((Shader)null) };
                return materials[0];
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        [SerializeField] Vector3[] m_Positions = new Vector3[0];

        public int positionCount { get { return m_Positions.Length; } }
        public void SetVertexCount(int count) { Array.Resize(ref m_Positions, count); }
        public void SetPosition(int index, Vector3 position) { m_Positions[index] = position; }
        public Vector3 GetPosition(int index) { return m_Positions[index]; }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public int[] triangles = new int[0];
        public Vector2[] uv = new Vector2[0];

        public void Clear()
        {
            vertices = new Vector3[0];
            triangles = new int[0];
            uv = new Vector2[0];
        }
    }

    public class MeshFilter : Component
    {
        Mesh m_Mesh;

        public Mesh mesh
        {
            get { return m_Mesh ?? (m_Mesh = new Mesh()); }
            set { m_Mesh = value; }
        }
    }

    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }
    [Flags] public enum DepthTextureMode { None = 0, Depth = 1, DepthNormals = 2 }
    public enum RenderingPath { UsePlayerSettings = -1, VertexLit = 0, Forward = 1, DeferredLighting = 2 }

    /// <summary>A pixel camera: one world unit is one screen pixel, the camera's position at the screen centre.</summary>
    public class Camera : Behaviour
    {
        public int cullingMask = -1;
        public float depth, nearClipPlane = 0.3f, farClipPlane = 1000f;
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public DepthTextureMode depthTextureMode;
        public RenderingPath renderingPath = RenderingPath.UsePlayerSettings;
        public bool useOcclusionCulling = true, hdr;

        public static Camera[] allCameras
        {
            get
            {
                List<Camera> list = new List<Camera>();
                foreach (GameObject go in Host.s_Objects.ToArray())
                    if (go.activeInHierarchy)
                        foreach (Component c in go.m_Components)
                            if (c is Camera && ((Camera)c).enabled && !c.m_Destroyed)
                                list.Add((Camera)c);
                return list.ToArray();
            }
        }

        public static Camera main
        {
            get { return Array.Find(allCameras, c => c.gameObject.tag == "MainCamera"); }
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 d = position - transform.position;
            return new Vector3(Vector3.Dot(d, transform.right) + Screen.width / 2f, Vector3.Dot(d, transform.up) + Screen.height / 2f, Vector3.Dot(d, transform.forward));
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 origin = transform.position + transform.right * (position.x - Screen.width / 2f) + transform.up * (position.y - Screen.height / 2f);
            return new Ray(origin, transform.forward);
        }
    }

    public enum LightType { Spot = 0, Directional = 1, Point = 2 }

    public class Light : Behaviour
    {
        public LightType type = LightType.Point;
        public float intensity = 1f, range = 10f, spotAngle = 30f;
        public Color color = Color.white;
        public int cullingMask = -1;
    }
}
