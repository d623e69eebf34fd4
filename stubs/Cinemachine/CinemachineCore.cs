// Stand-in for Cinemachine: the core keeps the active virtual cameras and answers which ones are live.
using System.Collections.Generic;
using UnityEngine;

namespace Cinemachine
{
	/// <summary>A camera a brain can show: a virtual camera or a camera manager such as the
	/// state-driven camera.</summary>
	public interface ICinemachineCamera
	{
		string Name { get; }
		GameObject VirtualCameraGameObject { get; }
	}

	public sealed class CinemachineCore
	{
		/// <summary>Pipeline stages, in the order the brain runs them.</summary>
		public enum Stage { Body, Aim, Noise, Finalize }

		private static CinemachineCore instance;
		public static CinemachineCore Instance => instance ??= new CinemachineCore();

		static CinemachineCore()
		{
			UnityEngine.StandIn.Engine.OnReset += () => { instance = null; };
		}

		// Enabled virtual cameras, in activation order (the last enabled wins priority ties).
		private readonly List<CinemachineVirtualCameraBase> active = new List<CinemachineVirtualCameraBase>();

		internal IReadOnlyList<CinemachineVirtualCameraBase> ActiveCameras => active;

		internal void AddActiveCamera(CinemachineVirtualCameraBase vcam)
		{
			active.Remove(vcam);
			active.Add(vcam);
		}

		internal void RemoveActiveCamera(CinemachineVirtualCameraBase vcam)
		{
			active.Remove(vcam);
		}

		/// <summary>The top-level camera a brain shows: the enabled one with no camera manager above
		/// it, highest Priority first, then the most recently enabled.</summary>
		internal CinemachineVirtualCameraBase TopCamera
		{
			get
			{
				CinemachineVirtualCameraBase best = null;
				for (int i = active.Count - 1; i >= 0; i--)
				{
					var v = active[i];
					if (v == null || !v.isActiveAndEnabled || v.ParentManager != null) continue;
					if (best == null || v.Priority > best.Priority) best = v;
				}
				return best;
			}
		}

		/// <summary>True when the camera is what a brain shows: the top camera, or the live child
		/// of a live camera manager.</summary>
		public bool IsLive(ICinemachineCamera vcam)
		{
			var v = vcam as CinemachineVirtualCameraBase;
			if (v == null || !v.isActiveAndEnabled) return false;
			var parent = v.ParentManager;
			if (parent != null) return parent.LiveChild == (ICinemachineCamera)v && IsLive(parent);
			return TopCamera == v;
		}
	}
}
