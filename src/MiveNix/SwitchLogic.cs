using UnityEngine;

namespace MiveNix
{
    /// <summary>
    /// Base of the components that act on Switches. SwitchInitialState runs at Start and on each
    /// pool spawn, so subclasses can take the switches' current states without reacting to them.
    /// </summary>
    public abstract class SwitchLogic : MonoBehaviour
    {
        public virtual void Awake()
        {
        }

        public virtual void Start()
        {
            SwitchInitialState();
        }

        public virtual void Update()
        {
        }

        public virtual void OnSpawned()
        {
            SwitchInitialState();
        }

        public virtual void OnDespawned()
        {
        }

        /// <summary>
        /// Takes up the switches' states as they are now, with no sounds or edges.
        /// </summary>
        protected virtual void SwitchInitialState()
        {
        }
    }
}
