// Stand-in for Unity UI (UnityEngine.EventSystems): the base of every UI component; its messages are
// protected virtuals that the UI components override.
namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour
	{
		protected virtual void Awake() { }
		protected virtual void OnEnable() { }
		protected virtual void Start() { }
		protected virtual void OnDisable() { }
		protected virtual void OnDestroy() { }

		/// <summary>True while the component is enabled and its GameObject active in the hierarchy.</summary>
		public virtual bool IsActive() { return this != null && enabled && gameObject.activeInHierarchy; }
	}
}
