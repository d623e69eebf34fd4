// Stand-in for Unity UI (UnityEngine.UI): selectables with interactable state and navigation. A
// move goes to the navigation's explicit neighbour when it is active and interactable; with
// Automatic (or Horizontal/Vertical along their axis) navigation and no usable neighbour it goes to
// the nearest active interactable Selectable in that direction by world position; None stays.
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;

namespace UnityEngine.UI
{
	[System.Serializable]
	public struct Navigation
	{
		[System.Flags]
		public enum Mode { None = 0, Horizontal = 1, Vertical = 2, Automatic = 3, Explicit = 4 }

		[SerializeField] private Mode m_Mode;
		[SerializeField] private Selectable m_SelectOnUp, m_SelectOnDown, m_SelectOnLeft, m_SelectOnRight;

		public Mode mode { get { return m_Mode; } set { m_Mode = value; } }
		public Selectable selectOnUp { get { return m_SelectOnUp; } set { m_SelectOnUp = value; } }
		public Selectable selectOnDown { get { return m_SelectOnDown; } set { m_SelectOnDown = value; } }
		public Selectable selectOnLeft { get { return m_SelectOnLeft; } set { m_SelectOnLeft = value; } }
		public Selectable selectOnRight { get { return m_SelectOnRight; } set { m_SelectOnRight = value; } }

		public static Navigation defaultNavigation { get { return new Navigation { m_Mode = Mode.Automatic }; } }
	}

	public class Selectable : UIBehaviour, IMoveHandler,
		IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler
	{
		// Enabled selectables in the order they were enabled.
		internal static readonly List<Selectable> s_Selectables = new List<Selectable>();

		static Selectable()
		{
			Engine.OnReset += () => s_Selectables.Clear();
		}

		[SerializeField] private Navigation m_Navigation = Navigation.defaultNavigation;
		[SerializeField] private bool m_Interactable = true;

		public Navigation navigation { get { return m_Navigation; } set { m_Navigation = value; } }

		/// <summary>Making the selected object non-interactable deselects it.</summary>
		public bool interactable
		{
			get { return m_Interactable; }
			set
			{
				if (m_Interactable == value) return;
				m_Interactable = value;
				EventSystem es = EventSystem.current;
				if (!value && es != null && (object)es.currentSelectedGameObject == (object)gameObject && !es.alreadySelecting)
					es.SetSelectedGameObject(null);
			}
		}

		public virtual bool IsInteractable() { return m_Interactable; }

		protected override void OnEnable()
		{
			base.OnEnable();
			if (!s_Selectables.Contains(this)) s_Selectables.Add(this);
		}

		protected override void OnDisable()
		{
			s_Selectables.Remove(this);
			base.OnDisable();
		}

		/// <summary>Makes this the event system's selected object.</summary>
		public virtual void Select()
		{
			EventSystem es = EventSystem.current;
			if (es == null || es.alreadySelecting) return;
			es.SetSelectedGameObject(gameObject);
		}

		public virtual void OnSelect(BaseEventData eventData) { }
		public virtual void OnDeselect(BaseEventData eventData) { }
		public virtual void OnPointerEnter(PointerEventData eventData) { }
		public virtual void OnPointerExit(PointerEventData eventData) { }

		/// <summary>Moves the selection to the neighbour in the move's direction, if there is one.</summary>
		public virtual void OnMove(AxisEventData eventData)
		{
			Selectable target = FindSelectable(eventData.moveDir);
			if (target != null && target != this && target.IsActive() && eventData.selectedObject == gameObject)
			{
				eventData.selectedObject = target.gameObject;
				eventData.Use();
			}
		}

		private static bool Usable(Selectable s) { return s != null && s.IsActive() && s.IsInteractable(); }

		internal Selectable FindSelectable(MoveDirection dir)
		{
			Navigation.Mode mode = m_Navigation.mode;
			if (mode == Navigation.Mode.None || dir == MoveDirection.None) return null;
			Selectable explicitTarget;
			Vector3 local;
			bool horizontal = dir == MoveDirection.Left || dir == MoveDirection.Right;
			switch (dir)
			{
				case MoveDirection.Up: explicitTarget = m_Navigation.selectOnUp; local = Vector3.up; break;
				case MoveDirection.Down: explicitTarget = m_Navigation.selectOnDown; local = Vector3.down; break;
				case MoveDirection.Left: explicitTarget = m_Navigation.selectOnLeft; local = Vector3.left; break;
				default: explicitTarget = m_Navigation.selectOnRight; local = Vector3.right; break;
			}
			// A neighbour that can't be used now (a locked row) is passed over to the one beyond it,
			// as a laid-out menu's search by position would.
			for (int hops = 0; hops < 64 && explicitTarget != null && explicitTarget.IsActive() && !explicitTarget.IsInteractable(); hops++)
			{
				Navigation next = explicitTarget.m_Navigation;
				explicitTarget = dir == MoveDirection.Up ? next.selectOnUp : dir == MoveDirection.Down ? next.selectOnDown : dir == MoveDirection.Left ? next.selectOnLeft : next.selectOnRight;
			}
			if (Usable(explicitTarget)) return explicitTarget;
			if (mode == Navigation.Mode.Explicit) return null;
			if (horizontal ? (mode & Navigation.Mode.Horizontal) == 0 : (mode & Navigation.Mode.Vertical) == 0) return null;

			// Nearest in that direction: the best ratio of distance along the direction to squared
			// distance, so close and well-aligned neighbours win.
			Vector3 dirWorld = transform.rotation * local;
			Vector3 origin = transform.position;
			Selectable best = null;
			float bestScore = 0f;
			foreach (Selectable s in s_Selectables)
			{
				if (s == this || !Usable(s) || s.m_Navigation.mode == Navigation.Mode.None) continue;
				Vector3 offset = s.transform.position - origin;
				float along = Vector3.Dot(dirWorld, offset);
				if (along <= 0f) continue;
				float score = along / offset.sqrMagnitude;
				if (score > bestScore) { bestScore = score; best = s; }
			}
			return best;
		}
	}
}
