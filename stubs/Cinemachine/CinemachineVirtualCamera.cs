// Stand-in for Cinemachine: a virtual camera with a lens, Follow/LookAt targets and a pipeline of components
// (body: transposer, aim: composer) held on its own GameObject or a child of it. Its pipeline moves its own
// transform to the raw pose the components compute, as Cinemachine does.
using UnityEngine;

namespace Cinemachine
{
	public class CinemachineVirtualCamera : CinemachineVirtualCameraBase
	{
		public Transform m_LookAt;
		public Transform m_Follow;
		public LensSettings m_Lens = LensSettings.Default;

		public override Transform LookAt { get { return m_LookAt; } set { m_LookAt = value; } }
		public override Transform Follow { get { return m_Follow; } set { m_Follow = value; } }

		/// <summary>The pipeline component of that type on this camera's object or its children, or null.</summary>
		public T GetCinemachineComponent<T>() where T : CinemachineComponentBase
		{
			var c = GetComponentInChildren<T>(true);
			return c != null ? c : null;
		}

		internal override void UpdateCameraState(float deltaTime)
		{
			var state = CameraState.At(transform.position, transform.rotation, m_Lens);
			var components = GetComponentsInChildren<CinemachineComponentBase>(true);
			foreach (CinemachineCore.Stage stage in new[] { CinemachineCore.Stage.Body, CinemachineCore.Stage.Aim, CinemachineCore.Stage.Noise })
			{
				foreach (var c in components)
				{
					if (c != null && c.enabled && c.Stage == stage && c.VirtualCamera == this)
					{
						c.MutateCameraState(ref state, deltaTime);
					}
				}
				InvokePostPipelineStageCallback(this, stage, ref state, deltaTime);
			}
			InvokePostPipelineStageCallback(this, CinemachineCore.Stage.Finalize, ref state, deltaTime);
			// The camera's own transform follows the raw pose, corrections stay in the state.
			transform.position = state.RawPosition;
			transform.rotation = state.RawOrientation;
			State = state;
		}
	}
}
