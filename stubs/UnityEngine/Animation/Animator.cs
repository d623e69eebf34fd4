// Stand-in for the Unity engine (UnityEngine): Animator keeps its parameters and the state last played
// and hands them back; nothing is animated. StateMachineBehaviours attached to a state with
// StandIn.AnimatorStates.AddBehaviour get OnStateEnter/OnStateExit when the state is played.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AnimatorUpdateMode { Normal = 0, AnimatePhysics = 1, UnscaledTime = 2 }
    public enum AnimatorCullingMode { AlwaysAnimate = 0, CullUpdateTransforms = 1, CullCompletely = 2 }
    public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }

    public struct AnimatorStateInfo
    {
        internal string m_Name;
        internal float m_NormalizedTime, m_Length;
        public bool IsName(string name) => m_Name != null && (m_Name == name || m_Name.EndsWith("." + name) || name.EndsWith("." + m_Name));
        public bool IsTag(string tag) => false;
        public int shortNameHash => Animator.StringToHash(m_Name ?? "");
        public int fullPathHash => Animator.StringToHash("Base Layer." + (m_Name ?? ""));
        public int nameHash => fullPathHash;
        public float normalizedTime => m_NormalizedTime;
        public float length => m_Length;
        public float speed => 1f;
        public bool loop => false;
    }

    public class AnimatorControllerParameter
    {
        public string name { get; set; }
        public AnimatorControllerParameterType type { get; set; }
        public int nameHash => Animator.StringToHash(name);
    }

    public class RuntimeAnimatorController : Object
    {
        public RuntimeAnimatorController() { }
        public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
    }
    public class AnimatorOverrideController : RuntimeAnimatorController
    {
        public AnimatorOverrideController() { }
        public AnimatorOverrideController(RuntimeAnimatorController controller) { runtimeAnimatorController = controller; }
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
    }
    public class AnimationClip : Object
    {
        public AnimationClip() { }
        public float length { get; set; }
        public float frameRate { get; set; } = 60f;
        public bool isLooping { get; set; }
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateMove(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateIK(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        readonly Dictionary<string, int> m_Ints = new Dictionary<string, int>();
        readonly Dictionary<string, bool> m_Bools = new Dictionary<string, bool>();
        readonly HashSet<string> m_Triggers = new HashSet<string>();
        readonly Dictionary<int, float> m_LayerWeights = new Dictionary<int, float>();
        internal readonly Dictionary<string, List<StateMachineBehaviour>> m_StateBehaviours = new Dictionary<string, List<StateMachineBehaviour>>();
        static readonly Dictionary<int, string> s_Hashes = new Dictionary<int, string>();
        string m_State;
        double m_StateStart;
        public Animator() { }

        public static int StringToHash(string name)
        {
            unchecked
            {
                int h = (int)2166136261;
                foreach (char c in name ?? "") h = (h ^ c) * 16777619;
                s_Hashes[h] = name;
                return h;
            }
        }
        static string Name(int hash) => s_Hashes.TryGetValue(hash, out var n) ? n : "#" + hash;

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public Avatar avatar { get; set; }
        public float speed { get; set; } = 1f;
        public bool applyRootMotion { get; set; }
        public AnimatorUpdateMode updateMode { get; set; }
        public AnimatorCullingMode cullingMode { get; set; }
        public bool keepAnimatorControllerStateOnDisable { get; set; }
        public bool isInitialized => gameObject != null && gameObject.activeInHierarchy;
        public bool hasBoundPlayables => false;
        public int layerCount => 1;
        public bool isHuman => false;
        public AnimatorControllerParameter[] parameters
        {
            get
            {
                var l = new List<AnimatorControllerParameter>();
                foreach (var k in m_Floats.Keys) l.Add(new AnimatorControllerParameter { name = k, type = AnimatorControllerParameterType.Float });
                foreach (var k in m_Ints.Keys) l.Add(new AnimatorControllerParameter { name = k, type = AnimatorControllerParameterType.Int });
                foreach (var k in m_Bools.Keys) l.Add(new AnimatorControllerParameter { name = k, type = AnimatorControllerParameterType.Bool });
                foreach (var k in m_Triggers) l.Add(new AnimatorControllerParameter { name = k, type = AnimatorControllerParameterType.Trigger });
                return l.ToArray();
            }
        }
        public int parameterCount => parameters.Length;

        public float GetFloat(string name) => m_Floats.TryGetValue(name, out var v) ? v : 0f;
        public float GetFloat(int id) => GetFloat(Name(id));
        public void SetFloat(string name, float value) => m_Floats[name] = value;
        public void SetFloat(int id, float value) => SetFloat(Name(id), value);
        public void SetFloat(string name, float value, float dampTime, float deltaTime) => m_Floats[name] = value;
        public int GetInteger(string name) => m_Ints.TryGetValue(name, out var v) ? v : 0;
        public int GetInteger(int id) => GetInteger(Name(id));
        public void SetInteger(string name, int value) => m_Ints[name] = value;
        public void SetInteger(int id, int value) => SetInteger(Name(id), value);
        public bool GetBool(string name) => m_Bools.TryGetValue(name, out var v) ? v : m_Triggers.Contains(name);
        public bool GetBool(int id) => GetBool(Name(id));
        public void SetBool(string name, bool value) => m_Bools[name] = value;
        public void SetBool(int id, bool value) => SetBool(Name(id), value);
        public void SetTrigger(string name) => m_Triggers.Add(name);
        public void SetTrigger(int id) => SetTrigger(Name(id));
        public void ResetTrigger(string name) => m_Triggers.Remove(name);
        public void ResetTrigger(int id) => ResetTrigger(Name(id));
        /// <summary>Whether a trigger was set and not reset or consumed.</summary>
        internal bool IsTriggerSet(string name) => m_Triggers.Contains(name);
        public float GetLayerWeight(int layerIndex) => m_LayerWeights.TryGetValue(layerIndex, out var w) ? w : (layerIndex == 0 ? 1f : 0f);
        public void SetLayerWeight(int layerIndex, float weight) => m_LayerWeights[layerIndex] = weight;
        public int GetLayerIndex(string layerName) => layerName == "Base Layer" ? 0 : -1;
        public string GetLayerName(int layerIndex) => layerIndex == 0 ? "Base Layer" : null;
        public bool HasState(int layerIndex, int stateID) => true;

        public void Play(string stateName) => Play(stateName, -1, float.NegativeInfinity);
        public void Play(string stateName, int layer) => Play(stateName, layer, float.NegativeInfinity);
        public void Play(string stateName, int layer, float normalizedTime) => Enter(stateName);
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity) => Enter(Name(stateNameHash));
        public void PlayInFixedTime(string stateName, int layer = -1, float fixedTime = float.NegativeInfinity) => Enter(stateName);
        public void CrossFade(string stateName, float normalizedTransitionDuration) => Enter(stateName);
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer) => Enter(stateName);
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer, float normalizedTimeOffset) => Enter(stateName);
        public void CrossFade(int stateHashName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = 0f) => Enter(Name(stateHashName));
        public void CrossFadeInFixedTime(string stateName, float fixedTransitionDuration, int layer = -1, float fixedTimeOffset = 0f) => Enter(stateName);

        /// <summary>The state last played (its name), for the host and tests.</summary>
        public string currentStateName => m_State;

        void Enter(string state)
        {
            var old = m_State;
            if (old != null && m_StateBehaviours.TryGetValue(old, out var exits))
                foreach (var b in exits.ToArray()) Call(() => b.OnStateExit(this, GetCurrentAnimatorStateInfo(0), 0));
            m_State = state;
            m_StateStart = Time.s_Time;
            if (state != null && m_StateBehaviours.TryGetValue(state, out var enters))
                foreach (var b in enters.ToArray()) Call(() => b.OnStateEnter(this, GetCurrentAnimatorStateInfo(0), 0));
        }
        static void Call(Action a) { try { a(); } catch (Exception e) { Debug.LogException(e); } }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
            => new AnimatorStateInfo { m_Name = m_State, m_NormalizedTime = m_State == null ? 0f : (float)(Time.s_Time - m_StateStart), m_Length = 1f };
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) => default;
        public bool IsInTransition(int layerIndex) => false;
        public T GetBehaviour<T>() where T : StateMachineBehaviour
        {
            foreach (var l in m_StateBehaviours.Values) foreach (var b in l) if (b is T t) return t;
            return null;
        }
        public T[] GetBehaviours<T>() where T : StateMachineBehaviour
        {
            var r = new List<T>();
            foreach (var l in m_StateBehaviours.Values) foreach (var b in l) if (b is T t) r.Add(t);
            return r.ToArray();
        }
        public void Rebind() { }
        public void Update(float deltaTime) { }
        public void StopPlayback() { }
        public Transform GetBoneTransform(HumanBodyBones humanBoneId) => null;
    }

    public enum HumanBodyBones { Hips = 0, Spine = 7, Chest = 8, Neck = 9, Head = 10, LeftHand = 17, RightHand = 18 }
    public class Avatar : Object { public Avatar() { } public bool isValid => true; }
}

namespace UnityEngine.StandIn
{
    /// <summary>For the host: attaches StateMachineBehaviours to an Animator's state, standing for an animator controller.</summary>
    public static class AnimatorStates
    {
        public static void AddBehaviour(Animator animator, string state, StateMachineBehaviour behaviour)
        {
            if (!animator.m_StateBehaviours.TryGetValue(state, out var l)) animator.m_StateBehaviours[state] = l = new System.Collections.Generic.List<StateMachineBehaviour>();
            l.Add(behaviour);
        }
    }
}
