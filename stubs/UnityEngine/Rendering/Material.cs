// Stand-in for UnityEngine's Material and Shader: properties and shader globals are kept in dictionaries, no shading.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
        static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();
        static readonly Dictionary<int, float> globalFloats = new Dictionary<int, float>();
        static readonly Dictionary<int, Vector4> globalVectors = new Dictionary<int, Vector4>();

        Shader() { }
        public static Shader Find(string name)
        {
            // Any name gives a shader here, made on first request and kept for later calls;
            // Unity's Shader.Find returns null when it cannot find the shader.
            lock (shaders) { if (!shaders.TryGetValue(name, out var s)) shaders[name] = s = new Shader { name = name }; return s; }
        }
        public static int PropertyToID(string name)
        {
            lock (ids) { if (!ids.TryGetValue(name, out int id)) ids[name] = id = ids.Count + 1; return id; }
        }

        public static void SetGlobalFloat(int id, float value) { lock (globalFloats) globalFloats[id] = value; }
        public static void SetGlobalFloat(string name, float value) { SetGlobalFloat(PropertyToID(name), value); }
        public static float GetGlobalFloat(int id) { lock (globalFloats) return globalFloats.TryGetValue(id, out float v) ? v : 0f; }
        public static float GetGlobalFloat(string name) { return GetGlobalFloat(PropertyToID(name)); }
        public static void SetGlobalVector(int id, Vector4 value) { lock (globalVectors) globalVectors[id] = value; }
        public static void SetGlobalVector(string name, Vector4 value) { SetGlobalVector(PropertyToID(name), value); }
        public static Vector4 GetGlobalVector(int id) { lock (globalVectors) return globalVectors.TryGetValue(id, out Vector4 v) ? v : default; }
        public static Vector4 GetGlobalVector(string name) { return GetGlobalVector(PropertyToID(name)); }
        public static void SetGlobalColor(int id, Color value) { SetGlobalVector(id, value); }
        public static void SetGlobalColor(string name, Color value) { SetGlobalVector(name, value); }
        public static Color GetGlobalColor(int id) { return GetGlobalVector(id); }
        public static Color GetGlobalColor(string name) { return GetGlobalVector(name); }
    }

    public class Material : Object
    {
        // Colours are kept as vectors and a texture's scale/offset as the vector "<name>_ST" (scale xy, offset zw), as shaders see them.
        Dictionary<int, float> floats = new Dictionary<int, float>();
        Dictionary<int, Vector4> vectors = new Dictionary<int, Vector4>();
        Dictionary<int, Texture> textures = new Dictionary<int, Texture>();

        Material() : this(Shader.Find("Standard")) { }
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source)
        {
            shader = source.shader; name = source.name;
            floats = new Dictionary<int, float>(source.floats);
            vectors = new Dictionary<int, Vector4>(source.vectors);
            textures = new Dictionary<int, Texture>(source.textures);
        }

        public Shader shader { get; set; }

        public void SetFloat(int id, float value) { floats[id] = value; }
        public void SetFloat(string name, float value) { SetFloat(Shader.PropertyToID(name), value); }
        public float GetFloat(int id) { return floats.TryGetValue(id, out float v) ? v : 0f; }
        public float GetFloat(string name) { return GetFloat(Shader.PropertyToID(name)); }
        public void SetColor(int id, Color value) { vectors[id] = value; }
        public void SetColor(string name, Color value) { SetColor(Shader.PropertyToID(name), value); }
        public Color GetColor(int id) { return vectors.TryGetValue(id, out Vector4 v) ? v : default; }
        public Color GetColor(string name) { return GetColor(Shader.PropertyToID(name)); }
        public void SetTexture(int id, Texture value) { textures[id] = value; }
        public void SetTexture(string name, Texture value) { SetTexture(Shader.PropertyToID(name), value); }
        public Texture GetTexture(int id) { return textures.TryGetValue(id, out Texture t) ? t : null; }
        public Texture GetTexture(string name) { return GetTexture(Shader.PropertyToID(name)); }

        Vector4 ST(string name) { return vectors.TryGetValue(Shader.PropertyToID(name + "_ST"), out Vector4 v) ? v : new Vector4(1, 1, 0, 0); }
        public void SetTextureOffset(string name, Vector2 offset) { Vector4 s = ST(name); vectors[Shader.PropertyToID(name + "_ST")] = new Vector4(s.x, s.y, offset.x, offset.y); }
        public Vector2 GetTextureOffset(string name) { Vector4 s = ST(name); return new Vector2(s.z, s.w); }
        public void SetTextureScale(string name, Vector2 scale) { Vector4 s = ST(name); vectors[Shader.PropertyToID(name + "_ST")] = new Vector4(scale.x, scale.y, s.z, s.w); }
        public Vector2 GetTextureScale(string name) { Vector4 s = ST(name); return new Vector2(s.x, s.y); }
        public Vector2 mainTextureScale { get => GetTextureScale("_MainTex"); set => SetTextureScale("_MainTex", value); }
    }
}
