// Plain stand-in for the Unity engine API (UnityEngine): cameras, renderers, materials, shaders, textures and
// meshes. Nothing is drawn; each type keeps the state the code sets and answers from it.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public int cullingMask { get; set; } = -1;
        public float depth { get; set; }
        public RenderTexture targetTexture { get; set; }
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

        public Rect pixelRect
        {
            get { Rect r = rect; return new Rect(r.x * ScreenWidth, r.y * ScreenHeight, r.width * ScreenWidth, r.height * ScreenHeight); }
        }

        private float ScreenWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
        private float ScreenHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }

        public int pixelWidth { get { return (int)pixelRect.width; } }
        public int pixelHeight { get { return (int)pixelRect.height; } }
        public float aspect { get { return pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f; } }

        /// <summary>The first enabled, active camera tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                foreach (Object o in Engine.FindObjects(typeof(Camera)))
                {
                    Camera c = (Camera)o;
                    if (c.enabled && c.tag == "MainCamera") return c;
                }
                return null;
            }
        }

        public static Camera mainCamera { get { return main; } }

        public static Camera[] allCameras
        {
            get
            {
                List<Camera> list = new List<Camera>();
                foreach (Object o in Engine.FindObjects(typeof(Camera)))
                {
                    if (((Camera)o).enabled) list.Add((Camera)o);
                }
                return list.ToArray();
            }
        }

        public void Render() { }

        private void HalfExtents(float distance, out float halfWidth, out float halfHeight)
        {
            halfHeight = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * distance;
            halfWidth = halfHeight * aspect;
        }

        /// <summary>Viewport (0..1, z = distance in front of the camera) to world.</summary>
        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float hw, hh;
            HalfExtents(position.z, out hw, out hh);
            Vector3 local = new Vector3((position.x * 2f - 1f) * hw, (position.y * 2f - 1f) * hh, position.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float hw, hh;
            HalfExtents(local.z, out hw, out hh);
            if (hw == 0f || hh == 0f) return new Vector3(0.5f, 0.5f, local.z);
            return new Vector3((local.x / hw + 1f) * 0.5f, (local.y / hh + 1f) * 0.5f, local.z);
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            Rect r = pixelRect;
            return new Vector3((position.x - r.x) / r.width, (position.y - r.y) / r.height, position.z);
        }

        public Vector3 ViewportToScreenPoint(Vector3 position)
        {
            Rect r = pixelRect;
            return new Vector3(r.x + position.x * r.width, r.y + position.y * r.height, position.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewportPoint(position)); }
        public Vector3 WorldToScreenPoint(Vector3 position) { return ViewportToScreenPoint(WorldToViewportPoint(position)); }

        public Ray ViewportPointToRay(Vector3 position)
        {
            Vector3 far = ViewportToWorldPoint(new Vector3(position.x, position.y, 1f));
            return new Ray(transform.position, far - transform.position);
        }

        public Ray ScreenPointToRay(Vector3 position) { return ViewportPointToRay(ScreenToViewportPoint(position)); }
    }

    public class Shader : Object
    {
        private static readonly Dictionary<string, Shader> _shaders = new Dictionary<string, Shader>();
        private static readonly Dictionary<string, object> _globals = new Dictionary<string, object>();

        public static int globalMaximumLOD { get; set; } = int.MaxValue;
        public bool isSupported { get { return true; } }

        /// <summary>
        /// Any name yields a Shader, made and cached on first request. Unity returns null for a
        /// shader it cannot find.
        /// </summary>
        public static Shader Find(string name)
        {
            Shader s;
            if (!_shaders.TryGetValue(name, out s))
            {
                s = new Shader { name = name };
                _shaders[name] = s;
            }
            return s;
        }

        public static void SetGlobalColor(string propertyName, Color color) { _globals[propertyName] = color; }
        public static void SetGlobalFloat(string propertyName, float value) { _globals[propertyName] = value; }
        public static void SetGlobalVector(string propertyName, Vector4 vec) { _globals[propertyName] = vec; }
    }

    public class Material : Object
    {
        private Dictionary<string, object> _properties = new Dictionary<string, object>();

        public Material(Shader shader)
        {
            this.shader = shader;
            name = string.Empty;
        }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            _properties = new Dictionary<string, object>(source._properties);
            renderQueue = source.renderQueue;
        }

        /// <summary>
        /// The string is taken as a shader name and looked up, not compiled as shader source as in
        /// Unity.
        /// </summary>
        public Material(string contents) { shader = Shader.Find(contents); }

        internal Material() { }

        public Shader shader { get; set; }
        public int renderQueue { get; set; } = 2000;

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public Vector2 mainTextureOffset { get { return Get("_MainTex#offset", Vector2.zero); } set { SetTextureOffset("_MainTex", value); } }

        private T Get<T>(string key, T fallback)
        {
            object v;
            return _properties.TryGetValue(key, out v) && v is T ? (T)v : fallback;
        }

        public bool HasProperty(string propertyName)
        {
            // True only once the property, or its texture offset, has been set on this material.
            // Unity answers from the shader's declared properties, whether set or not.
            return _properties.ContainsKey(propertyName) || _properties.ContainsKey(propertyName + "#offset");
        }

        public void SetColor(string propertyName, Color color) { _properties[propertyName] = color; }
        public Color GetColor(string propertyName) { return Get(propertyName, Color.white); }
        public void SetFloat(string propertyName, float value) { _properties[propertyName] = value; }
        public float GetFloat(string propertyName) { return Get(propertyName, 0f); }
        public void SetInt(string propertyName, int value) { _properties[propertyName] = (float)value; }
        public void SetTexture(string propertyName, Texture texture) { _properties[propertyName] = texture; }
        public Texture GetTexture(string propertyName) { return Get<Texture>(propertyName, null); }
        public void SetTextureOffset(string propertyName, Vector2 offset) { _properties[propertyName + "#offset"] = offset; }
        public bool SetPass(int pass) { return true; }

        /// <summary>Blends the colours and floats of two materials into this one.</summary>
        public void Lerp(Material start, Material end, float t)
        {
            foreach (KeyValuePair<string, object> kv in start._properties)
            {
                object other;
                end._properties.TryGetValue(kv.Key, out other);
                if (kv.Value is Color && other is Color) _properties[kv.Key] = Color.Lerp((Color)kv.Value, (Color)other, t);
                else if (kv.Value is float && other is float) _properties[kv.Key] = Mathf.Lerp((float)kv.Value, (float)other, t);
                else _properties[kv.Key] = t < 0.5f || other == null ? kv.Value : other;
            }
        }

        internal Material CloneMaterial()
        {
            Material m = new Material(this);
            m.name = name + " (Instance)";
            return m;
        }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public float mipMapBias { get; set; }
        public TextureWrapMode wrapMode { get; set; }
    }

    public class Texture2D : Texture
    {

        public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true) { }

        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            this.width = width;
            this.height = height;
            this.format = format;
        }

        internal Texture2D() : this(0, 0) { }

        public TextureFormat format { get; private set; }

        /// <summary>Nothing is rendered, so there is nothing to read.</summary>
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
            this.depth = depth;
        }

        public int depth { get; set; }
        public static RenderTexture active { get; set; }
        public bool Create() { return true; }
        public void Release() { }
        public bool IsCreated() { return true; }
    }

    public sealed class Mesh : Object
    {
        public Vector2[] uv { get; set; } = new Vector2[0];
        public Bounds bounds { get; set; }
        private string[] _blendShapeNames = new string[0];

        public int blendShapeCount { get { return _blendShapeNames.Length; } }
        public string GetBlendShapeName(int shapeIndex) { return _blendShapeNames[shapeIndex]; }
    }

    public sealed class MeshFilter : Component
    {
        private Mesh _mesh;

        public Mesh sharedMesh { get { return _mesh; } set { _mesh = value; } }

        /// <summary>Like the engine, the first read makes a copy owned by this filter.</summary>
        public Mesh mesh
        {
            get
            {
                // Unity gives the filter its own copy of the shared mesh on first access. This
                // returns the shared mesh itself, or a new empty one when none is set, so changes
                // reach every filter holding it.
                if (_mesh == null) _mesh = new Mesh();
                return _mesh;
            }
            set { _mesh = value; }
        }
    }

    public class Renderer : Component
    {
        private Material[] _sharedMaterials = new Material[0];
        private bool _instanced;

        public bool enabled { get; set; } = true;
        /// <summary>
        /// Unity's isVisible means some camera sees the renderer. Here it is true whenever the
        /// renderer is enabled and its object is active in the hierarchy.
        /// </summary>
        public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }

        public Bounds bounds
        {
            get
            {
                MeshFilter mf = GetComponent<MeshFilter>();
                Bounds local = mf != null && mf.sharedMesh != null ? mf.sharedMesh.bounds : new Bounds(Vector3.zero, Vector3.one);
                return Physics.WorldBounds(transform, local.center, local.size);
            }
        }

        public Material sharedMaterial
        {
            get { return _sharedMaterials.Length > 0 ? _sharedMaterials[0] : null; }
            set
            {
                if (_sharedMaterials.Length == 0) _sharedMaterials = new Material[1];
                _sharedMaterials[0] = value;
            }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])_sharedMaterials.Clone(); }
            set { _sharedMaterials = value == null ? new Material[0] : (Material[])value.Clone(); }
        }

        /// <summary>Like the engine, the first read gives this renderer its own copies of the materials.</summary>
        public Material material
        {
            get
            {
                MakeInstances();
                return _sharedMaterials.Length > 0 ? _sharedMaterials[0] : null;
            }
            set
            {
                sharedMaterial = value;
            }
        }

        public Material[] materials
        {
            get
            {
                MakeInstances();
                return (Material[])_sharedMaterials.Clone();
            }
            set { sharedMaterials = value; }
        }

        private void MakeInstances()
        {
            if (_instanced) return;
            _instanced = true;
            if (_sharedMaterials.Length == 0) _sharedMaterials = new[] { new Material(Shader.Find("Diffuse")) };
            for (int i = 0; i < _sharedMaterials.Length; i++)
            {
                if (_sharedMaterials[i] != null) _sharedMaterials[i] = _sharedMaterials[i].CloneMaterial();
            }
        }

        internal override void OnCloned(Component original) { _instanced = false; }
    }

    public sealed class MeshRenderer : Renderer
    {
    }

    public sealed class SkinnedMeshRenderer : Renderer
    {
        private readonly Dictionary<int, float> _blendShapeWeights = new Dictionary<int, float>();

        public Mesh sharedMesh { get; set; }

        public void SetBlendShapeWeight(int index, float value) { _blendShapeWeights[index] = value; }
    }

    public sealed class Light : Behaviour
    {
        public Color color { get; set; } = Color.white;
        public float intensity { get; set; } = 1f;
        public LightShadows shadows { get; set; }
    }

    public sealed class LensFlare : Behaviour
    {
        public float brightness { get; set; } = 1f;
        public Color color { get; set; } = Color.white;
    }

    public sealed class LODGroup : Component
    {
        /// <summary>The level of detail forced on the group (-1: chosen by distance).</summary>
        public int forcedLOD { get; private set; } = -1;

        public void ForceLOD(int index) { forcedLOD = index; }
        public bool enabled { get; set; } = true;
    }

    public sealed class ParticleSystem : Component
    {
        private bool _playing;

        public bool isPlaying { get { return _playing; } }
        public void Play() { _playing = true; }
        public void Stop() { _playing = false; }
    }

    public sealed class Font : Object
    {
    }

    public sealed class Sprite : Object
    {
    }

    public static class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest) { }
        public static void Blit(Texture source, RenderTexture dest, Material mat) { }
    }

    /// <summary>Immediate-mode drawing: nothing is drawn.</summary>
    public static class GL
    {
        public const int LINES = 1;

        public static void Begin(int mode) { }
        public static void End() { }
        public static void Vertex3(float x, float y, float z) { }
        public static void Color(Color c) { }
    }
}
