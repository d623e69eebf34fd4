// Stand-in for the Unity engine (UnityEngine): rendering components - Camera, Light, renderers and
// Canvas. They keep what is set on them and hand it back; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        static readonly List<Camera> s_All = new List<Camera>();
        public Camera() { }

        /// <summary>The first enabled camera tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                foreach (var c in s_All) if (c && c.isActiveAndEnabled && c.CompareTag("MainCamera")) return c;
                return null;
            }
        }

        public float fieldOfView { get; set; } = 60f;

        void OnEnable() { if (!StandIn.RefList.ContainsRef(s_All, this)) s_All.Add(this); }
        void OnDisable() { StandIn.RefList.RemoveRef(s_All, this); }
        internal override void OnEngineDestroy() { base.OnEngineDestroy(); StandIn.RefList.RemoveRef(s_All, this); }
    }

    public sealed class Light : Behaviour
    {
        public Light() { }
        public float intensity { get; set; } = 1f;
    }

    public class Renderer : Component
    {
        Material[] m_Materials = new Material[0];
        bool m_Instanced;
        bool m_Enabled = true;
        public Renderer() { }

        public Material sharedMaterial
        {
            get => m_Materials.Length > 0 ? m_Materials[0] : null;
            set { if (m_Materials.Length == 0) m_Materials = new Material[1]; else m_Materials = (Material[])m_Materials.Clone(); m_Materials[0] = value; m_Instanced = false; }
        }
        public Material[] sharedMaterials { get => (Material[])m_Materials.Clone(); set { m_Materials = value != null ? (Material[])value.Clone() : new Material[0]; m_Instanced = false; } }
        /// <summary>As in Unity, the first read gives the renderer its own copies of its materials.</summary>
        public Material material
        {
            get { Instance(); return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set => sharedMaterial = value;
        }
        public Material[] materials
        {
            get { Instance(); return (Material[])m_Materials.Clone(); }
            set { sharedMaterials = value; m_Instanced = true; }
        }
        void Instance()
        {
            if (m_Instanced) return;
            m_Instanced = true;
            for (int i = 0; i < m_Materials.Length; i++)
                if (m_Materials[i] != null) m_Materials[i] = new Material(m_Materials[i]) { name = m_Materials[i].name + " (Instance)" };
        }
        /// <summary>
        /// Nothing in this stub changes m_Enabled, so a renderer always reports itself enabled,
        /// while in Unity Renderer.enabled can switch one off.
        /// </summary>
        internal override bool EnabledFlag => m_Enabled;
    }

    public class MeshRenderer : Renderer { public MeshRenderer() { } }

    public class SkinnedMeshRenderer : Renderer
    {
        readonly Dictionary<int, float> m_Weights = new Dictionary<int, float>();
        public SkinnedMeshRenderer() { }
        public Mesh sharedMesh { get; set; }
        public Transform[] bones { get; set; } = new Transform[0];
        public float GetBlendShapeWeight(int index) => m_Weights.TryGetValue(index, out var w) ? w : 0f;
        public void SetBlendShapeWeight(int index, float value) => m_Weights[index] = value;
    }

    public sealed class TrailRenderer : Renderer
    {
        public TrailRenderer() { }
        public bool emitting { get; set; } = true;
    }

    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        public Canvas() { }
        public RenderMode renderMode { get; set; } = RenderMode.ScreenSpaceOverlay;
        public int sortingOrder { get; set; }
        public bool isRootCanvas => GetComponentInParentCanvas(transform.parent) == null;
        static Canvas GetComponentInParentCanvas(Transform t) => t == null ? null : t.gameObject.GetComponentInParent<Canvas>(true);

        /// <summary>A root overlay canvas spans the screen, as Unity sizes it.</summary>
        void Awake()
        {
            // The size is set only once, at Awake, so a later change of Screen.width or
            // Screen.height leaves the canvas as it was, while Unity keeps a root overlay canvas
            // matched to the screen.
            if (transform is RectTransform rt && renderMode == RenderMode.ScreenSpaceOverlay && isRootCanvas)
                rt.sizeDelta = new Vector2(Screen.width, Screen.height);
        }
    }
}
