// Stand-in for the Unity engine (UnityEngine): ParticleSystem keeps its play state, its module values
// and the count of particles emitted, and hands them back; no particle is simulated. The modules are
// structs that write through to their system, as in Unity.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        bool m_Playing;
        int m_Emitted;
        internal Settings m_Settings = new Settings();
        public ParticleSystem() { }

        [Serializable]
        internal class Settings
        {
            public float duration = 5f, simulationSpeed = 1f;
            public bool playOnAwake = true;
            public MinMaxGradient startColor = new MinMaxGradient(Color.white);
            public bool emissionEnabled = true;
            public MinMaxCurve rateOverTime = new MinMaxCurve(10f);
            public float radius = 1f, radiusThickness = 1f;
        }

        public MainModule main => new MainModule(this);
        public EmissionModule emission => new EmissionModule(this);
        public ShapeModule shape => new ShapeModule(this);

        public void Play(bool withChildren)
        {
            m_Playing = true;
            if (withChildren) foreach (var c in Children()) c.Play(false);
        }
        public void Pause() => Pause(true);
        /// <summary>
        /// Pauses only the child systems and leaves this system's own play state as it is, unlike
        /// Unity, where Pause also pauses the system itself.
        /// </summary>
        public void Pause(bool withChildren)
        {
            if (withChildren) foreach (var c in Children()) c.Pause(false);
        }
        /// <summary>
        /// Only adds to an emitted count; Unity creates the particles.
        /// </summary>
        public void Emit(int count) { if (count > 0) m_Emitted += count; }
        /// <summary>
        /// emitParams is ignored here, while Unity uses it to set the emitted particles' values.
        /// </summary>
        public void Emit(EmitParams emitParams, int count) { if (count > 0) m_Emitted += count; }

        IEnumerable<ParticleSystem> Children()
        {
            foreach (var ps in GetComponentsInChildren<ParticleSystem>(true)) if (ps != this) yield return ps;
        }

        void OnEnable() { if (m_Settings.playOnAwake && !m_Playing) Play(false); }

        public struct MainModule
        {
            readonly ParticleSystem m_PS;
            internal MainModule(ParticleSystem ps) { m_PS = ps; }
            Settings S => m_PS.m_Settings;
            public float simulationSpeed { get => S.simulationSpeed; set => S.simulationSpeed = value; }
            public MinMaxGradient startColor { get => S.startColor; set => S.startColor = value; }
        }

        public struct EmissionModule
        {
            readonly ParticleSystem m_PS;
            internal EmissionModule(ParticleSystem ps) { m_PS = ps; }
            Settings S => m_PS.m_Settings;
            public bool enabled { get => S.emissionEnabled; set => S.emissionEnabled = value; }
            public MinMaxCurve rateOverTime { get => S.rateOverTime; set => S.rateOverTime = value; }
        }

        public struct ShapeModule
        {
            readonly ParticleSystem m_PS;
            internal ShapeModule(ParticleSystem ps) { m_PS = ps; }
            Settings S => m_PS.m_Settings;
            public float radius { get => S.radius; set => S.radius = value; }
            public float radiusThickness { get => S.radiusThickness; set => S.radiusThickness = value; }
        }

        [Serializable]
        public struct MinMaxCurve
        {
            float m_ConstantMax;
            public MinMaxCurve(float constant) { m_ConstantMax = constant; }
            public float constant { get => m_ConstantMax; set { m_ConstantMax = value; } }
            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }

        [Serializable]
        public struct MinMaxGradient
        {
            Color m_ColorMax;
            public MinMaxGradient(Color color) { m_ColorMax = color; }
            /// <summary>
            /// The min colour is dropped, unlike Unity, which keeps both colours and picks between
            /// them.
            /// </summary>
            public MinMaxGradient(Color min, Color max) { m_ColorMax = max; }
            public Color color { get => m_ColorMax; set { m_ColorMax = value; } }
            public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient(color);
        }

        public struct EmitParams
        {
            public Vector3 position { get; set; }
            public Vector3 rotation3D { get; set; }
        }
    }

#pragma warning disable 0649 // set by a physics step that records particle collisions (none here)
    public struct ParticleCollisionEvent
    {
        internal Vector3 m_Intersection, m_Normal;
        public Vector3 intersection => m_Intersection;
        public Vector3 normal => m_Normal;
    }
#pragma warning restore 0649

    public static class ParticlePhysicsExtensions
    {
        /// <summary>No particle is simulated, so no collision is recorded: the list is cleared and 0 returned.</summary>
        public static int GetCollisionEvents(this ParticleSystem ps, GameObject go, List<ParticleCollisionEvent> collisionEvents)
        {
            collisionEvents?.Clear();
            return 0;
        }
    }
}
