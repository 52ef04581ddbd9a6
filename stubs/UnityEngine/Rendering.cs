// Stand-in for Unity's engine: renderers, materials, textures, sprites, particles, TextMesh, Gizmos (plain holders).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        readonly Dictionary<string, object> props = new Dictionary<string, object>();
        public Material() { }
        public Material(Material source) { name = source.name; foreach (var p in source.props) props[p.Key] = p.Value; }
        T Get<T>(string key) => props.TryGetValue(key, out object v) && v is T t ? t : default(T);
        public Color color { get => props.ContainsKey("_Color") ? GetColor("_Color") : Color.white; set => SetColor("_Color", value); }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
        public void SetColor(string key, Color c) => props[key] = c;
        public Color GetColor(string key) => Get<Color>(key);
        public void SetFloat(string key, float f) => props[key] = f;
        public float GetFloat(string key) => Get<float>(key);
        public void SetTexture(string key, Texture t) => props[key] = t;
        public Texture GetTexture(string key) => Get<Texture>(key);
    }

    public class Renderer : Component
    {
        Material[] mats = new Material[1];
        bool own;
        public bool enabled = true, receiveShadows = true;
        public Material sharedMaterial { get => mats.Length > 0 ? mats[0] : null; set { if (mats.Length == 0) mats = new Material[1]; mats[0] = value; own = false; } }
        public Material[] sharedMaterials { get => (Material[])mats.Clone(); set { mats = (Material[])value.Clone(); own = false; } }
        public Material material
        {
            get
            {
                if (!own) { Material m = sharedMaterial; sharedMaterial = m == null ? new Material() : new Material(m); own = true; }
                return mats[0];
            }
            set { sharedMaterial = value; own = true; }
        }
    }

    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }
    public class TrailRenderer : Renderer { }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        Color[] px;
        public void SetPixel(int x, int y, Color c) { if (px == null) px = new Color[width * height]; px[y * width + x] = c; }
        /// <summary>
        /// Copies no pixels, unlike Unity, which reads them from the active render target into the
        /// texture.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active;
        /// <summary>
        /// The depth argument is ignored here, while Unity uses it as the depth buffer's bit count.
        /// </summary>
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
    }

    public class Sprite : Object { }

    public class ParticleSystem : Component
    {
        public float emissionRate;
    }

    public class TextMesh : Component
    {
        public string text;
        public Color color = Color.white;
    }

    public static class Gizmos
    {
        public static Color color;
        /// <summary>
        /// Draws nothing, unlike Unity, which draws the sphere in the Scene view.
        /// </summary>
        public static void DrawSphere(Vector3 center, float radius) { }
    }
}
