// Stand-in for the Unity engine (UnityEngine): rendering assets - Material keeps its properties and
// hands them back; Mesh, Texture, Texture2D, Sprite, Font and Shader are plain named assets.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        public Shader() { }
    }

    public class Material : Object
    {
        readonly Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();
        readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        readonly Dictionary<string, Vector4> m_Vectors = new Dictionary<string, Vector4>();
        readonly Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();
        readonly HashSet<string> m_Keywords = new HashSet<string>();

        public Material(Material source)
        {
            if (source == null) return;
            name = source.name;
            shader = source.shader;
            renderQueue = source.renderQueue;
            foreach (var kv in source.m_Colors) m_Colors[kv.Key] = kv.Value;
            foreach (var kv in source.m_Floats) m_Floats[kv.Key] = kv.Value;
            foreach (var kv in source.m_Vectors) m_Vectors[kv.Key] = kv.Value;
            foreach (var kv in source.m_Textures) m_Textures[kv.Key] = kv.Value;
            m_Keywords.UnionWith(source.m_Keywords);
        }
        /// <summary>A blank material (the host names it).</summary>
        public Material() { }

        public Shader shader { get; set; }
        public int renderQueue { get; set; } = 2000;

        /// <summary>
        /// Colours not set give white for _Color and transparent black for any other name here,
        /// whereas a Unity material takes them from its shader's defaults.
        /// </summary>
        public Color GetColor(string name) => m_Colors.TryGetValue(name, out var c) ? c : (name == "_Color" ? Color.white : new Color(0, 0, 0, 0));
        public void SetColor(string name, Color value) => m_Colors[name] = value;
    }

    public sealed class Mesh : Object
    {
        readonly List<string> m_BlendShapes = new List<string>();
        public Mesh() { }
        /// <summary>
        /// Always 0 in this stub, since nothing adds blend shapes, unlike Unity's
        /// Mesh.AddBlendShapeFrame.
        /// </summary>
        public int blendShapeCount => m_BlendShapes.Count;
    }

    public class Texture : Object
    {
        public Texture() { }
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public sealed class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public Texture2D() { }
    }

    public sealed class Sprite : Object
    {
        /// <summary>A blank sprite (the host names it; Unity scripts use Sprite.Create).</summary>
        public Sprite() { }
        public Texture2D texture { get; internal set; }
        public Rect rect { get; internal set; }
        public Vector2 pivot { get; internal set; }
        public float pixelsPerUnit { get; internal set; } = 100f;
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => Create(texture, rect, pivot, 100f);
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
            => new Sprite { texture = texture, rect = rect, pivot = pivot, pixelsPerUnit = pixelsPerUnit, name = texture != null ? texture.name : "" };
    }

    public sealed class Font : Object
    {
        public Font() { }
    }
}
