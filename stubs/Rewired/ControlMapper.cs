// Stand-in for Rewired: the control-remapping screen. Plain: it opens and closes (raising its
// events; the player closes it with "UICancel"), nothing is drawn and no binding is changed.
using System;
using UnityEngine;
using UnityEngine.StandIn;

namespace Rewired.UI.ControlMapper
{
	public class ControlMapper : MonoBehaviour
	{
		public event Action ScreenOpenedEvent;
		public event Action ScreenClosedEvent;

		public bool isOpen { get; private set; }

		public void Open()
		{
			if (isOpen)
				return;
			isOpen = true;
			if (ScreenOpenedEvent != null)
				ScreenOpenedEvent();
		}

		private void Update()
		{
			if (isOpen && InputDevice.GetButtonDown("UICancel"))
				Close(true);
		}

		/// <summary>Closes the screen; save has nothing to keep, since no binding changes here.</summary>
		public void Close(bool save)
		{
			if (!isOpen)
				return;
			isOpen = false;
			if (ScreenClosedEvent != null)
				ScreenClosedEvent();
		}
	}
}
