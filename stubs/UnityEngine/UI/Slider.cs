// Stand-in for Unity UI (UnityEngine.UI): a left-to-right slider; value is clamped to min..max (and
// rounded with wholeNumbers), changing it calls onValueChanged, and a left/right move while it is
// selected changes it by a step ((max-min)/10, or 1 with wholeNumbers) instead of navigating.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Slider : Selectable
	{
		[System.Serializable]
		public class SliderEvent : UnityEvent<float> { }

		[SerializeField] private float m_MinValue = 0f;
		[SerializeField] private float m_MaxValue = 1f;
		[SerializeField] private bool m_WholeNumbers;
		[SerializeField] private float m_Value;
		[SerializeField] private SliderEvent m_OnValueChanged = new SliderEvent();

		public float value { get { return m_Value; } set { Set(value, true); } }

		private float ClampValue(float input)
		{
			float v = Mathf.Clamp(input, m_MinValue, m_MaxValue);
			return m_WholeNumbers ? Mathf.Round(v) : v;
		}

		private void Set(float input, bool sendCallback)
		{
			float newValue = ClampValue(input);
			if (m_Value == newValue) return;
			m_Value = newValue;
			if (sendCallback) m_OnValueChanged.Invoke(newValue);
		}

		private float stepSize { get { return m_WholeNumbers ? 1f : (m_MaxValue - m_MinValue) * 0.1f; } }

		public override void OnMove(AxisEventData eventData)
		{
			if (!IsActive() || !IsInteractable())
			{
				base.OnMove(eventData);
				return;
			}
			switch (eventData.moveDir)
			{
				case MoveDirection.Left: Set(m_Value - stepSize, true); eventData.Use(); break;
				case MoveDirection.Right: Set(m_Value + stepSize, true); eventData.Use(); break;
				default: base.OnMove(eventData); break;
			}
		}
	}
}
