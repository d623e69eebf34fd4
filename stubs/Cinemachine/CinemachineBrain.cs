// Stand-in for Cinemachine: the brain sits on the Unity camera. In its LateUpdate it runs the pipeline of
// every active and enabled virtual camera (children before their camera manager; like the "Always" standby
// update, so cameras that are not live keep their extensions running and can test IsLive), then puts the
// live camera's corrected pose on its own transform and its lens field of view on its Camera.
using System.Collections.Generic;
using UnityEngine;

namespace Cinemachine
{
	public class CinemachineBrain : MonoBehaviour
	{
		private void LateUpdate()
		{
			float dt = Time.deltaTime;
			var cams = new List<CinemachineVirtualCameraBase>(CinemachineCore.Instance.ActiveCameras);
			// Plain cameras first, camera managers after, so a manager takes its live child's new state.
			foreach (var v in cams)
			{
				if (v != null && v.isActiveAndEnabled && !(v is CinemachineStateDrivenCamera)) v.UpdateCameraState(dt);
			}
			foreach (var v in cams)
			{
				if (v != null && v.isActiveAndEnabled && v is CinemachineStateDrivenCamera) v.UpdateCameraState(dt);
			}

			var top = CinemachineCore.Instance.TopCamera;
			if (top == null) return;
			var state = top.State;
			transform.position = state.FinalPosition;
			transform.rotation = state.FinalOrientation;
			var cam = GetComponent<UnityEngine.Camera>();
			if (cam != null && state.Lens.FieldOfView > 0f)
			{
				cam.fieldOfView = state.Lens.FieldOfView;
			}
		}
	}
}
