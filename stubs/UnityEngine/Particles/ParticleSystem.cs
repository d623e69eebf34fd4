// Stand-in for the Unity engine (UnityEngine): ParticleSystem keeps its play state, its module values
// and the count of particles emitted, and hands them back; no particle is simulated. The modules are
// structs that write through to their system, as in Unity.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ParticleSystemStopBehavior { StopEmittingAndClear = 0, StopEmitting = 1 }
    public enum ParticleSystemSimulationSpace { Local = 0, World = 1, Custom = 2 }
    public enum ParticleSystemCurveMode { Constant = 0, Curve = 1, TwoCurves = 2, TwoConstants = 3 }
    public enum ParticleSystemGradientMode { Color = 0, Gradient = 1, TwoColors = 2, TwoGradients = 3, RandomColor = 4 }
    public enum ParticleSystemShapeType { Sphere = 0, Hemisphere = 2, Cone = 4, Box = 5, Mesh = 6, Circle = 10, Edge = 12 }

    public class Gradient
    {
        public Color Evaluate(float time) => Color.white;
    }

    public sealed class ParticleSystemRenderer : Renderer { public ParticleSystemRenderer() { } }

    public sealed class ParticleSystem : Component
    {
        bool m_Playing, m_Paused, m_Emitting;
        int m_Emitted;
        internal Settings m_Settings = new Settings();
        public ParticleSystem() { }

        [Serializable]
        internal class Settings
        {
            public float duration = 5f, simulationSpeed = 1f, startLifetime = 5f, startSpeed = 5f, startSize = 1f, gravityModifier;
            public bool loop = true, playOnAwake = true;
            public int maxParticles = 1000;
            public MinMaxGradient startColor = new MinMaxGradient(Color.white);
            public MinMaxCurve startLifetimeCurve = new MinMaxCurve(5f), startSpeedCurve = new MinMaxCurve(5f), startSizeCurve = new MinMaxCurve(1f);
            public ParticleSystemSimulationSpace simulationSpace;
            public bool emissionEnabled = true;
            public MinMaxCurve rateOverTime = new MinMaxCurve(10f), rateOverDistance = new MinMaxCurve(0f);
            public bool shapeEnabled = true;
            public ParticleSystemShapeType shapeType = ParticleSystemShapeType.Cone;
            public float radius = 1f, radiusThickness = 1f, angle = 25f, arc = 360f;
            public Vector3 shapePosition, shapeRotation, shapeScale = Vector3.one;
            public bool collisionEnabled;
        }

        public bool isPlaying => m_Playing && !m_Paused;
        public bool isPaused => m_Paused;
        public bool isStopped => !m_Playing && !m_Paused;
        public bool isEmitting => m_Emitting && isPlaying;
        /// <summary>Particles emitted since the last Clear (none die here).</summary>
        public int particleCount => Math.Min(m_Emitted, m_Settings.maxParticles);
        public float time { get; set; }
        public bool useAutoRandomSeed { get; set; } = true;
        public uint randomSeed { get; set; }

        public MainModule main => new MainModule(this);
        public EmissionModule emission => new EmissionModule(this);
        public ShapeModule shape => new ShapeModule(this);
        public CollisionModule collision => new CollisionModule(this);

        public void Play() => Play(true);
        public void Play(bool withChildren)
        {
            m_Playing = true; m_Paused = false; m_Emitting = true;
            if (withChildren) foreach (var c in Children()) c.Play(false);
        }
        public void Stop() => Stop(true, ParticleSystemStopBehavior.StopEmitting);
        public void Stop(bool withChildren) => Stop(withChildren, ParticleSystemStopBehavior.StopEmitting);
        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior)
        {
            m_Playing = false; m_Paused = false; m_Emitting = false;
            if (stopBehavior == ParticleSystemStopBehavior.StopEmittingAndClear) m_Emitted = 0;
            if (withChildren) foreach (var c in Children()) c.Stop(false, stopBehavior);
        }
        public void Pause() => Pause(true);
        public void Pause(bool withChildren)
        {
            if (m_Playing) m_Paused = true;
            if (withChildren) foreach (var c in Children()) c.Pause(false);
        }
        public void Clear() => Clear(true);
        public void Clear(bool withChildren)
        {
            m_Emitted = 0;
            if (withChildren) foreach (var c in Children()) c.Clear(false);
        }
        public void Simulate(float t, bool withChildren = true, bool restart = true, bool fixedTimeStep = true) { time = t; }
        public bool IsAlive() => IsAlive(true);
        public bool IsAlive(bool withChildren) => isPlaying || m_Emitted > 0 && !isStopped;
        public void Emit(int count) { if (count > 0) m_Emitted += count; }
        public void Emit(EmitParams emitParams, int count) { if (count > 0) m_Emitted += count; }
        /// <summary>Total particles emitted since the last Clear, by Emit calls.</summary>
        public int emittedCount => m_Emitted;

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
            public float duration { get => S.duration; set => S.duration = value; }
            public bool loop { get => S.loop; set => S.loop = value; }
            public bool playOnAwake { get => S.playOnAwake; set => S.playOnAwake = value; }
            public float simulationSpeed { get => S.simulationSpeed; set => S.simulationSpeed = value; }
            public MinMaxGradient startColor { get => S.startColor; set => S.startColor = value; }
            public MinMaxCurve startLifetime { get => S.startLifetimeCurve; set => S.startLifetimeCurve = value; }
            public MinMaxCurve startSpeed { get => S.startSpeedCurve; set => S.startSpeedCurve = value; }
            public MinMaxCurve startSize { get => S.startSizeCurve; set => S.startSizeCurve = value; }
            public float startLifetimeMultiplier { get => S.startLifetimeCurve.constant; set => S.startLifetimeCurve = new MinMaxCurve(value); }
            public float startSpeedMultiplier { get => S.startSpeedCurve.constant; set => S.startSpeedCurve = new MinMaxCurve(value); }
            public float startSizeMultiplier { get => S.startSizeCurve.constant; set => S.startSizeCurve = new MinMaxCurve(value); }
            public MinMaxCurve gravityModifier { get => new MinMaxCurve(S.gravityModifier); set => S.gravityModifier = value.constant; }
            public int maxParticles { get => S.maxParticles; set => S.maxParticles = value; }
            public ParticleSystemSimulationSpace simulationSpace { get => S.simulationSpace; set => S.simulationSpace = value; }
        }

        public struct EmissionModule
        {
            readonly ParticleSystem m_PS;
            internal EmissionModule(ParticleSystem ps) { m_PS = ps; }
            Settings S => m_PS.m_Settings;
            public bool enabled { get => S.emissionEnabled; set => S.emissionEnabled = value; }
            public MinMaxCurve rateOverTime { get => S.rateOverTime; set => S.rateOverTime = value; }
            public float rateOverTimeMultiplier { get => S.rateOverTime.constant; set => S.rateOverTime = new MinMaxCurve(value); }
            public MinMaxCurve rateOverDistance { get => S.rateOverDistance; set => S.rateOverDistance = value; }
            public float rateOverDistanceMultiplier { get => S.rateOverDistance.constant; set => S.rateOverDistance = new MinMaxCurve(value); }
        }

        public struct ShapeModule
        {
            readonly ParticleSystem m_PS;
            internal ShapeModule(ParticleSystem ps) { m_PS = ps; }
            Settings S => m_PS.m_Settings;
            public bool enabled { get => S.shapeEnabled; set => S.shapeEnabled = value; }
            public ParticleSystemShapeType shapeType { get => S.shapeType; set => S.shapeType = value; }
            public float radius { get => S.radius; set => S.radius = value; }
            public float radiusThickness { get => S.radiusThickness; set => S.radiusThickness = value; }
            public float angle { get => S.angle; set => S.angle = value; }
            public float arc { get => S.arc; set => S.arc = value; }
            public Vector3 position { get => S.shapePosition; set => S.shapePosition = value; }
            public Vector3 rotation { get => S.shapeRotation; set => S.shapeRotation = value; }
            public Vector3 scale { get => S.shapeScale; set => S.shapeScale = value; }
        }

        public struct CollisionModule
        {
            readonly ParticleSystem m_PS;
            internal CollisionModule(ParticleSystem ps) { m_PS = ps; }
            public bool enabled { get => m_PS.m_Settings.collisionEnabled; set => m_PS.m_Settings.collisionEnabled = value; }
        }

        [Serializable]
        public struct MinMaxCurve
        {
            ParticleSystemCurveMode m_Mode;
            float m_ConstantMin, m_ConstantMax, m_Multiplier;
            AnimationCurve m_CurveMin, m_CurveMax;
            public MinMaxCurve(float constant) { m_Mode = ParticleSystemCurveMode.Constant; m_ConstantMin = m_ConstantMax = constant; m_Multiplier = 1f; m_CurveMin = m_CurveMax = null; }
            public MinMaxCurve(float min, float max) { m_Mode = ParticleSystemCurveMode.TwoConstants; m_ConstantMin = min; m_ConstantMax = max; m_Multiplier = 1f; m_CurveMin = m_CurveMax = null; }
            public MinMaxCurve(float multiplier, AnimationCurve curve) { m_Mode = ParticleSystemCurveMode.Curve; m_ConstantMin = m_ConstantMax = 0f; m_Multiplier = multiplier; m_CurveMin = null; m_CurveMax = curve; }
            public ParticleSystemCurveMode mode { get => m_Mode; set => m_Mode = value; }
            public float constant { get => m_ConstantMax; set { m_ConstantMax = value; m_ConstantMin = value; } }
            public float constantMin { get => m_ConstantMin; set => m_ConstantMin = value; }
            public float constantMax { get => m_ConstantMax; set => m_ConstantMax = value; }
            public float curveMultiplier { get => m_Multiplier; set => m_Multiplier = value; }
            public AnimationCurve curve { get => m_CurveMax; set => m_CurveMax = value; }
            public float Evaluate(float time) => m_Mode == ParticleSystemCurveMode.Curve && m_CurveMax != null ? m_CurveMax.Evaluate(time) * m_Multiplier : m_ConstantMax;
            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }

        [Serializable]
        public struct MinMaxGradient
        {
            ParticleSystemGradientMode m_Mode;
            Color m_ColorMin, m_ColorMax;
            Gradient m_GradientMax;
            public MinMaxGradient(Color color) { m_Mode = ParticleSystemGradientMode.Color; m_ColorMin = m_ColorMax = color; m_GradientMax = null; }
            public MinMaxGradient(Color min, Color max) { m_Mode = ParticleSystemGradientMode.TwoColors; m_ColorMin = min; m_ColorMax = max; m_GradientMax = null; }
            public MinMaxGradient(Gradient gradient) { m_Mode = ParticleSystemGradientMode.Gradient; m_ColorMin = m_ColorMax = Color.white; m_GradientMax = gradient; }
            public ParticleSystemGradientMode mode { get => m_Mode; set => m_Mode = value; }
            public Color color { get => m_ColorMax; set { m_ColorMax = value; m_ColorMin = value; } }
            public Color colorMin { get => m_ColorMin; set => m_ColorMin = value; }
            public Color colorMax { get => m_ColorMax; set => m_ColorMax = value; }
            public Gradient gradient { get => m_GradientMax; set => m_GradientMax = value; }
            public Color Evaluate(float time) => m_ColorMax;
            public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient(color);
            public static implicit operator MinMaxGradient(Gradient gradient) => new MinMaxGradient(gradient);
        }

        public struct EmitParams
        {
            public Vector3 position { get; set; }
            public Vector3 rotation3D { get; set; }
            public Vector3 velocity { get; set; }
            public Color32 startColor { get; set; }
            public float startSize { get; set; }
            public float startLifetime { get; set; }
            public bool applyShapeToPosition { get; set; }
            public void ResetPosition() { position = Vector3.zero; }
        }
    }

#pragma warning disable 0649 // set by a physics step that records particle collisions (none here)
    public struct ParticleCollisionEvent
    {
        internal Vector3 m_Intersection, m_Normal, m_Velocity;
        internal Component m_ColliderComponent;
        public Vector3 intersection => m_Intersection;
        public Vector3 normal => m_Normal;
        public Vector3 velocity => m_Velocity;
        public Component colliderComponent => m_ColliderComponent;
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
        public static int GetSafeCollisionEventSize(this ParticleSystem ps) => 0;
    }
}
