using UnityEngine;

namespace MiveNix
{
	/// <summary>
	/// An on/off state that Twiddlers set and SwitchLogic components read. The state is the
	/// serialized field itself, so it is valid before any Awake runs.
	/// </summary>
	public class Switch : MonoBehaviour
	{
		[Tooltip("The state of the switch; what it is set to in the scene is its initial state")]
		[SerializeField]
		private bool switchState;

		public bool SwitchState
		{
			get { return switchState; }
			set { switchState = value; }
		}
	}
}
