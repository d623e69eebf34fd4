// Stand-in for Unity UI (UnityEngine.EventSystems): the event system. It keeps the selected
// GameObject, sends select/deselect to it, and each frame does what Unity's standalone input module
// does with the player's device (UnityEngine.StandIn.InputDevice): the "UIHorizontal"/"UIVertical"
// axes move the selection (once when an axis passes 0.5, then every 0.5 s of unscaled time while it
// is held), "UISubmit" submits and "UICancel" cancels on the selected object. Nothing is drawn and
// there is no pointer.
using System;
using System.Collections.Generic;
using UnityEngine.StandIn;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
	public class EventSystem : UIBehaviour
	{
		internal const string HorizontalAxis = "UIHorizontal", VerticalAxis = "UIVertical";
		internal const string SubmitButton = "UISubmit", CancelButton = "UICancel";
		internal const float MoveThreshold = 0.5f, RepeatDelay = 0.5f;

		// Enabled event systems, the most recently enabled last.
		private static readonly List<EventSystem> s_Systems = new List<EventSystem>();

		static EventSystem()
		{
			Engine.OnReset += () => s_Systems.Clear();
		}

		/// <summary>The most recently enabled event system that is still enabled; null if there is none.</summary>
		public static EventSystem current
		{
			get
			{
				for (int i = s_Systems.Count - 1; i >= 0; i--)
				{
					if (s_Systems[i] == null) s_Systems.RemoveAt(i);
					else return s_Systems[i];
				}
				return null;
			}
			set
			{
				if (value == null || !s_Systems.Contains(value)) return;
				s_Systems.Remove(value);
				s_Systems.Add(value);
			}
		}

		[SerializeField] private GameObject m_FirstSelected;
		[SerializeField] private bool m_sendNavigationEvents = true;

		private GameObject m_CurrentSelected;
		private bool m_SelectionGuard;
		private bool m_Activated;
		private MoveDirection m_HeldDir = MoveDirection.None;
		private float m_NextRepeatTime;

		public GameObject currentSelectedGameObject { get { return m_CurrentSelected; } }
		public bool alreadySelecting { get { return m_SelectionGuard; } }

		protected override void OnEnable()
		{
			base.OnEnable();
			s_Systems.Remove(this);
			s_Systems.Add(this);
		}

		protected override void OnDisable()
		{
			s_Systems.Remove(this);
			m_Activated = false;
			m_HeldDir = MoveDirection.None;
			base.OnDisable();
		}

		protected override void OnDestroy()
		{
			s_Systems.Remove(this);
			base.OnDestroy();
		}

		public void SetSelectedGameObject(GameObject selected)
		{
			SetSelectedGameObject(selected, new BaseEventData(this));
		}

		/// <summary>Deselects the old object (IDeselectHandler) and selects the new one (ISelectHandler).</summary>
		public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
		{
			if (m_SelectionGuard)
			{
				Debug.LogError("Attempting to select " + selected + " while already selecting an object.");
				return;
			}
			m_SelectionGuard = true;
			try
			{
				if ((object)selected == (object)m_CurrentSelected) return;
				GameObject old = m_CurrentSelected;
				if (old != null) Execute<IDeselectHandler>(old, h => h.OnDeselect(pointer));
				m_CurrentSelected = selected;
				if (selected != null) Execute<ISelectHandler>(selected, h => h.OnSelect(pointer));
			}
			finally { m_SelectionGuard = false; }
		}

		/// <summary>Calls f on each component of go that implements T and is enabled and active
		/// (components that are not Behaviours always); true if there was one.</summary>
		internal static bool Execute<T>(GameObject go, Action<T> f) where T : class, IEventSystemHandler
		{
			if (go == null) return false;
			bool any = false;
			foreach (Component c in go.GetComponents<Component>())
			{
				T handler = c as T;
				if (handler == null || c == null) continue;
				Behaviour b = c as Behaviour;
				if (b != null && !(b.enabled && b.gameObject.activeInHierarchy)) continue;
				any = true;
				f(handler);
			}
			return any;
		}

		protected virtual void Update()
		{
			if (current != this) return;
			if (!m_Activated)
			{
				m_Activated = true;
				if (m_CurrentSelected == null && m_FirstSelected != null) SetSelectedGameObject(m_FirstSelected);
			}
			if (!m_sendNavigationEvents) return;
			if (ProcessMove()) return;
			if (m_CurrentSelected != null)
			{
				if (InputDevice.GetButtonDown(SubmitButton))
					Execute<ISubmitHandler>(m_CurrentSelected, h => h.OnSubmit(new BaseEventData(this)));
				if (InputDevice.GetButtonDown(CancelButton) && m_CurrentSelected != null)
					Execute<ICancelHandler>(m_CurrentSelected, h => h.OnCancel(new BaseEventData(this)));
			}
		}

		// One move when an axis passes the threshold, then one every RepeatDelay while it is held.
		private bool ProcessMove()
		{
			float h = InputDevice.GetAxis(HorizontalAxis), v = InputDevice.GetAxis(VerticalAxis);
			MoveDirection dir = MoveDirection.None;
			if (Mathf.Abs(h) > MoveThreshold || Mathf.Abs(v) > MoveThreshold)
			{
				if (Mathf.Abs(h) > Mathf.Abs(v)) dir = h > 0f ? MoveDirection.Right : MoveDirection.Left;
				else dir = v > 0f ? MoveDirection.Up : MoveDirection.Down;
			}
			float now = Time.unscaledTime;
			if (dir == MoveDirection.None)
			{
				m_HeldDir = MoveDirection.None;
				return false;
			}
			if (dir != m_HeldDir)
			{
				m_HeldDir = dir;
				m_NextRepeatTime = now + RepeatDelay;
			}
			else if (now + 0.0001f >= m_NextRepeatTime)
			{
				m_NextRepeatTime += RepeatDelay;
				if (m_NextRepeatTime <= now) m_NextRepeatTime = now + RepeatDelay;
			}
			else return false;
			Move(dir, new Vector2(h, v));
			return true;
		}

		private void Move(MoveDirection dir, Vector2 vector)
		{
			GameObject sel = m_CurrentSelected;
			if (sel == null || !sel.activeInHierarchy)
			{
				// Nothing usable is selected: the move selects the first selected object or the
				// first active interactable Selectable.
				GameObject pick = null;
				if (m_FirstSelected != null && m_FirstSelected.activeInHierarchy) pick = m_FirstSelected;
				else
				{
					foreach (Selectable s in Selectable.s_Selectables)
						if (s != null && s.IsActive() && s.IsInteractable()) { pick = s.gameObject; break; }
				}
				if (pick != null) SetSelectedGameObject(pick);
				return;
			}
			var data = new AxisEventData(this) { moveDir = dir, moveVector = vector };
			Execute<IMoveHandler>(sel, m => m.OnMove(data));
		}
	}
}
