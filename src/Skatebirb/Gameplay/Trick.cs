/*
 * Serializable data types that describe a trick: its name, localization id, timed keys that apply
 * forces and set foot positions, grind, lip and balance styles, and scoring values, all editable
 * in the Unity inspector.
 */
using System;


namespace Skatebirb.Gameplay
{
	[Serializable]
	public class Trick
	{
		public bool HideOnInspector;

		public string Name;
		public string LocID;
		public TrickKey[] Keys;

		public GrindStyle Grind;
		public LipStyle Lip;
		public BalanceStyle Balance;
		public string AnimationParams;

		public bool ActivableOnAir;
		public bool CanBeHeld;
		/// <summary>
		/// ScoreControl reads x as the combo amount and y as base points. With the default (1, 100)
		/// and no reuse decay, a trick grants 3 seconds of combo time and 100 points times the
		/// combo multiplier, before held-time and twist adjustments.
		/// </summary>
		public UnityEngine.Vector2 BaseComboAndScore = new UnityEngine.Vector2(1.0f, 100.0f);
		public bool ForceUpright;
		public bool ForceForward;

		public TrickableElement RequiredElement;
	}

	[Serializable]
	public class GrindStyle
	{
		public UnityEngine.Vector3 RelativePos;
		public UnityEngine.Vector3 RelativeRot;
	}

	[Serializable]
	public class LipStyle
	{
		public UnityEngine.Vector3 RelativePos;
		public UnityEngine.Vector3 RelativeRot;
		public bool CausesSwitch;
	}

	[Serializable]
	public class BalanceStyle
	{
		public bool NoBalancing;
		public bool BackTruck;
		public bool FrontTruck;
        /// <summary>
        /// By default the front foot is in the Front position and the rear foot in the Back
        /// position.
        /// </summary>
        public FootPositions FrontFoot = FootPositions.Front;
        public FootPositions RearFoot = FootPositions.Back;
    }

    [Serializable]
	public class TrickKey
	{
		public TrickTime Time;
		public bool ZeroTorque;
		public bool BlockTwist;
		public bool BailOnHit;
		public FootPositions FrontFoot;
		public FootPositions RearFoot;
		public string SoundID;
		public TrickForce Force;
	}

	[Serializable]
    public class TrickTime
	{
		public float StartTime;
		public float EndTime;
	}

	[Serializable]
    public class TrickForce
	{
		public UnityEngine.Vector3 Force;
		public UnityEngine.Vector3 Torque;
		public UnityEngine.Vector3 VerticalAlignedForce;
		public UnityEngine.Vector3 VerticalAlignedTorque;
	}

}
