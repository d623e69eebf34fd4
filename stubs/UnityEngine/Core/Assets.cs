// Stand-in for the Unity engine (UnityEngine): Resources (assets the host registers with
// StandIn.Engine.RegisterResource), ScriptableObject and TextAsset.
using System;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public static class Resources
    {
        public static Object Load(string path) => Engine.LoadResource(path);
        /// <summary>A blank asset of that type named after the path.</summary>
        public static T GetBuiltinResource<T>(string path) where T : Object
        {
            var o = (T)Activator.CreateInstance(typeof(T), true);
            o.name = System.IO.Path.GetFileNameWithoutExtension(path ?? "");
            return o;
        }
    }

    /// <summary>An asset holding data; CreateInstance runs its Awake and OnEnable.</summary>
    public class ScriptableObject : Object
    {
        internal bool m_Enabled;
        public ScriptableObject() { Engine.RegisterLoose(this); }

        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.Activate();
            return so;
        }
        internal void Activate()
        {
            Messages.LifecycleLoose(this, Messages.Awake);
            if (!m_Destroyed && !m_Enabled) { m_Enabled = true; Messages.LifecycleLoose(this, Messages.OnEnable); }
        }
    }

    public class TextAsset : Object
    {
        readonly string m_Text;
        public TextAsset() : this("") { }
        public TextAsset(string text) { m_Text = text ?? ""; }
        public string text => m_Text;
        public override string ToString() => m_Text;
    }

    /// <summary>Gizmos draw nothing; what is set is kept.</summary>
    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawSphere(Vector3 center, float radius) { }
    }
}
