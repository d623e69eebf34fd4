// Stand-in for Unity UI (UnityEngine.EventSystems): the data passed to the UI event handlers.
namespace UnityEngine.EventSystems
{
	public abstract class AbstractEventData
	{
		/// <summary>
		/// Use does nothing here: in Unity it sets the event's used flag to true, and this stub has
		/// no used flag at all.
		/// </summary>
		public virtual void Use() { }
	}

	public class BaseEventData : AbstractEventData
	{
		private readonly EventSystem m_EventSystem;
		public BaseEventData(EventSystem eventSystem) { m_EventSystem = eventSystem; }
		public GameObject selectedObject
		{
			get { return m_EventSystem != null ? m_EventSystem.currentSelectedGameObject : null; }
			set { if (m_EventSystem != null) m_EventSystem.SetSelectedGameObject(value, this); }
		}
	}

	public enum MoveDirection { Left, Up, Right, Down, None }

	public class AxisEventData : BaseEventData
	{
		public Vector2 moveVector { get; set; }
		public MoveDirection moveDir { get; set; }
		public AxisEventData(EventSystem eventSystem) : base(eventSystem) { moveDir = MoveDirection.None; }
	}

	public class PointerEventData : BaseEventData
	{
		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
	}
}
