// Stand-in for Cinemachine: a camera manager whose child virtual cameras are picked by the state of an
// Animator. The host fills m_Instructions (state name -> child camera).
//
// Choice of the live child (documented stand-in rule): the first instruction whose m_State is the
// Animator's current state (GetCurrentAnimatorStateInfo(0).IsName); else the first instruction whose m_State
// names a bool parameter that is true (the game switches cameras by setting bools such as "Unified" and
// "Panning", which in the editor drive transitions into states of the same name); else the first enabled
// child camera. A child that is not active and enabled is never live. No blends: the switch is immediate.
using System.Collections.Generic;
using UnityEngine;

namespace Cinemachine
{
	public class CinemachineStateDrivenCamera : CinemachineVirtualCameraBase
	{
		[System.Serializable]
		public struct Instruction
		{
			/// <summary>Animator state (or bool parameter) name.</summary>
			public string m_State;
			public CinemachineVirtualCameraBase m_VirtualCamera;

			public Instruction(string state, CinemachineVirtualCameraBase vcam)
			{
				m_State = state;
				m_VirtualCamera = vcam;
			}
		}

		public Transform m_LookAt;
		public Transform m_Follow;
		public Animator m_AnimatedTarget;
		public Instruction[] m_Instructions = new Instruction[0];

		public override Transform LookAt { get { return m_LookAt; } set { m_LookAt = value; } }
		public override Transform Follow { get { return m_Follow; } set { m_Follow = value; } }

		/// <summary>The virtual cameras on the direct children of this object.</summary>
		public CinemachineVirtualCameraBase[] ChildCameras
		{
			get
			{
				var list = new List<CinemachineVirtualCameraBase>();
				for (int i = 0; i < transform.childCount; i++)
				{
					var v = transform.GetChild(i).GetComponent<CinemachineVirtualCameraBase>();
					if (v != null) list.Add(v);
				}
				return list.ToArray();
			}
		}

		/// <summary>The child camera the animated target's state picks now (see the rule at the top
		/// of the file), or null when there is none.</summary>
		public ICinemachineCamera LiveChild => ChooseCurrentCamera();

		private CinemachineVirtualCameraBase ChooseCurrentCamera()
		{
			if (this == null) return null;
			var anim = m_AnimatedTarget;
			if (anim != null && m_Instructions != null)
			{
				foreach (var ins in m_Instructions)
				{
					if (IsUsable(ins) && IsInState(anim, ins.m_State)) return ins.m_VirtualCamera;
				}
				foreach (var ins in m_Instructions)
				{
					if (IsUsable(ins) && anim.GetBool(ins.m_State)) return ins.m_VirtualCamera;
				}
			}
			foreach (var v in ChildCameras)
			{
				if (v.isActiveAndEnabled) return v;
			}
			return null;
		}

		private static bool IsUsable(Instruction ins)
		{
			return !string.IsNullOrEmpty(ins.m_State) && ins.m_VirtualCamera != null && ins.m_VirtualCamera.isActiveAndEnabled;
		}

		private static bool IsInState(Animator anim, string state)
		{
			return anim.GetCurrentAnimatorStateInfo(0).IsName(state);
		}

		/// <summary>Takes the live child's state (the brain has already run the children).</summary>
		internal override void UpdateCameraState(float deltaTime)
		{
			var live = ChooseCurrentCamera();
			if (live != null)
			{
				State = live.State;
			}
			else
			{
				State = CameraState.At(transform.position, transform.rotation, LensSettings.Default);
			}
		}
	}
}
