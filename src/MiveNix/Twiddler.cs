using UnityEngine;

namespace MiveNix
{
	/// <summary>
	/// Base of the components that flip a Switch; Twiddle only changes the switch in the
	/// directions that onToOff and offToOn allow.
	/// </summary>
	public abstract class Twiddler : MonoBehaviour
	{
		[Header("Twiddling")]
		[Tooltip("The switch this twiddler sets (if empty, the switch on this object)")]
		public Switch toTwiddle;

		[Tooltip("If true, this twiddler may turn the switch from on to off")]
		public bool onToOff = true;

		[Tooltip("If true, this twiddler may turn the switch from off to on")]
		public bool offToOn = true;

		protected virtual void Awake()
		{
			if (toTwiddle == null)
			{
				toTwiddle = GetComponent<Switch>();
			}
		}

		protected virtual void Update()
		{ }

		public void Twiddle(bool newState)
		{
			if (toTwiddle == null || toTwiddle.SwitchState == newState)
			{
				return;
			}

			if ((newState && offToOn) || (!newState && onToOff))
			{
				toTwiddle.SwitchState = newState;
			}
		}
	}
}
