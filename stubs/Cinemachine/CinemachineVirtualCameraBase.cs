// Stand-in for Cinemachine: the base of every virtual camera. It registers with the core while enabled,
// runs its pipeline when the brain asks (components, then the extensions of each stage) and keeps the result.
using UnityEngine;

namespace Cinemachine
{
	public abstract class CinemachineVirtualCameraBase : MonoBehaviour, ICinemachineCamera
	{
		/// <summary>Among enabled top-level cameras the highest priority is shown.</summary>
		public int m_Priority = 10;

		public int Priority { get { return m_Priority; } set { m_Priority = value; } }
		public string Name => name;
		public GameObject VirtualCameraGameObject => this == null ? null : gameObject;
		public abstract Transform LookAt { get; set; }
		public abstract Transform Follow { get; set; }

		/// <summary>The result of the last pipeline run.</summary>
		public CameraState State { get; protected set; }

		internal CinemachineStateDrivenCamera ParentManager
		{
			get
			{
				var p = transform.parent;
				if (p == null) return null;
				var m = p.GetComponent<CinemachineStateDrivenCamera>();
				return m != null ? m : null;
			}
		}

		protected virtual void OnEnable()
		{
			CinemachineCore.Instance.AddActiveCamera(this);
		}

		protected virtual void OnDisable()
		{
			CinemachineCore.Instance.RemoveActiveCamera(this);
		}

		/// <summary>Runs the pipeline for this frame and stores the result in State.</summary>
		internal abstract void UpdateCameraState(float deltaTime);

		/// <summary>Calls the enabled extensions on this camera, then those of its camera manager,
		/// as Cinemachine does after each stage.</summary>
		protected void InvokePostPipelineStageCallback(CinemachineVirtualCameraBase vcam, CinemachineCore.Stage stage, ref CameraState state, float deltaTime)
		{
			foreach (var ext in GetComponents<CinemachineExtension>())
			{
				if (ext != null && ext.enabled)
				{
					ext.InvokeCallback(vcam, stage, ref state, deltaTime);
				}
			}
			var parent = ParentManager;
			if (parent != null)
			{
				parent.InvokePostPipelineStageCallback(vcam, stage, ref state, deltaTime);
			}
		}
	}
}
