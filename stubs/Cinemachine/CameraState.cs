// Stand-in for Cinemachine: the camera state that runs through a virtual camera's pipeline, and the lens.
using UnityEngine;

namespace Cinemachine
{
	/// <summary>Lens of a virtual camera; the brain copies FieldOfView to its Camera.</summary>
	[System.Serializable]
	public struct LensSettings
	{
		public static LensSettings Default => new LensSettings { FieldOfView = 40f, NearClipPlane = 0.1f, FarClipPlane = 5000f };
		public float FieldOfView;
		public float NearClipPlane;
		public float FarClipPlane;
	}

	/// <summary>What a virtual camera computes each frame: the raw pose from its components, plus
	/// the corrections extensions add.</summary>
	public struct CameraState
	{
		public LensSettings Lens;
		public Vector3 RawPosition;
		public Quaternion RawOrientation;
		public Vector3 PositionCorrection;
		public Quaternion OrientationCorrection;
		public Vector3 ReferenceUp;
		public Vector3 ReferenceLookAt;
		public bool HasLookAt;

		public Vector3 CorrectedPosition => RawPosition + PositionCorrection;
		public Quaternion CorrectedOrientation => RawOrientation * OrientationCorrection;
		public Vector3 FinalPosition => CorrectedPosition;
		public Quaternion FinalOrientation => CorrectedOrientation;

		/// <summary>A state at the given pose with no corrections.</summary>
		public static CameraState At(Vector3 position, Quaternion rotation, LensSettings lens)
		{
			return new CameraState
			{
				Lens = lens, RawPosition = position, RawOrientation = rotation,
				PositionCorrection = Vector3.zero, OrientationCorrection = Quaternion.identity, ReferenceUp = Vector3.up
			};
		}
	}
}
