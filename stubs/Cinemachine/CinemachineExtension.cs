// Stand-in for Cinemachine: the base of pipeline extensions. It belongs to the virtual camera on its own
// GameObject; that camera calls PostPipelineStageCallback after each stage of its pipeline.
using UnityEngine;

namespace Cinemachine
{
	public abstract class CinemachineExtension : MonoBehaviour
	{
		private CinemachineVirtualCameraBase vcamOwner;

		/// <summary>The virtual camera on the same GameObject (found on first use).</summary>
		public CinemachineVirtualCameraBase VirtualCamera
		{
			get
			{
				if (vcamOwner == null) vcamOwner = GetComponent<CinemachineVirtualCameraBase>();
				return vcamOwner;
			}
		}

		protected virtual void Awake()
		{
			vcamOwner = GetComponent<CinemachineVirtualCameraBase>();
		}

		protected abstract void PostPipelineStageCallback(CinemachineVirtualCameraBase vcam, CinemachineCore.Stage stage, ref CameraState state, float deltaTime);

		internal void InvokeCallback(CinemachineVirtualCameraBase vcam, CinemachineCore.Stage stage, ref CameraState state, float deltaTime)
		{
			PostPipelineStageCallback(vcam, stage, ref state, deltaTime);
		}
	}
}
