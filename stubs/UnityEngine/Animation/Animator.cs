// Stand-in for the Unity engine (UnityEngine): Animator keeps its parameters and the state last played
// and hands them back; nothing is animated.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Animator keeps its parameters and the last state played, without animating; a trigger set
    /// here stays set, since no transition consumes it as in Unity, and any parameter name is
    /// accepted, where Unity warns about undeclared ones.
    /// </summary>
    public struct AnimatorStateInfo
    {
        internal string m_Name;
        public bool IsName(string name) => m_Name != null && (m_Name == name || m_Name.EndsWith("." + name) || name.EndsWith("." + m_Name));
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        readonly Dictionary<string, bool> m_Bools = new Dictionary<string, bool>();
        readonly HashSet<string> m_Triggers = new HashSet<string>();
        string m_State;
        public Animator() { }

        public bool keepAnimatorControllerStateOnDisable { get; set; }

        public float GetFloat(string name) => m_Floats.TryGetValue(name, out var v) ? v : 0f;
        public void SetFloat(string name, float value) => m_Floats[name] = value;
        public bool GetBool(string name) => m_Bools.TryGetValue(name, out var v) ? v : m_Triggers.Contains(name);
        public void SetBool(string name, bool value) => m_Bools[name] = value;
        public void SetTrigger(string name) => m_Triggers.Add(name);

        public void Play(string stateName) => Play(stateName, -1, float.NegativeInfinity);
        public void Play(string stateName, int layer, float normalizedTime) => Enter(stateName);
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer) => Enter(stateName);

        void Enter(string state)
        {
            m_State = state;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
            => new AnimatorStateInfo { m_Name = m_State };
        public void Update(float deltaTime) { }
    }
}

namespace UnityEngine.StandIn
{
}
