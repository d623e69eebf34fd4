using System;
using System.Collections.Generic;
using UnityEngine;

using m = Skatebirb.Managers;
using u = Skatebirb.Util.ImportantStuff;

namespace Skatebirb.Gameplay
{
	public class Skater : MonoBehaviour
	{
		[Header( "References" )]
		[SerializeField]
		protected Skatebirb.Birbs.BirbDecorator ourDecorator = null;

		public Skatebirb.Birbs.BirbDecorator OurDecorator
		{
			get { return ourDecorator; }
		}


		[SerializeField]
		private SkateboardGateway ourSkateboard = null;

		public SkateboardGateway OurSkateboard
		{
			get { return ourSkateboard; }
		}


		[SerializeField]
		protected Transform getBackUpHere = null;

		public Transform GetBackUpHere
		{
			get { return getBackUpHere; }
		}


		[SerializeField]
		protected Transform bailHere = null;

		public Transform BailHere
		{
			get { return bailHere; }
		}


		[SerializeField]
		protected float crashBounce = 1f;

		public float CrashBounce
		{
			get { return crashBounce; }
		}


		public ISkateboardControl boardControl = null;


		[Header( "Riding Offset" )]
		[SerializeField]
		private Vector3 ridingOffset = Vector3.zero;

		[SerializeField]
		private Vector3 ridingEulers = Vector3.zero;


		[Header( "Ollies n Tilts" )]
		[SerializeField]
		private float ollieDuck = 0.04f;

		[SerializeField]
		private float ollieTilt = 15f;

		[SerializeField]
		private float ollieHipsBack = 0.03f;

		[SerializeField]
		private float tiltDuck = 0.05f;




		//----------
		[Header( "Stance and IK" )]
		public bool goofyStance = false;
		
		public Skatebirb.Util.LegIKTargeter leftFootTarget;
		public Skatebirb.Util.LegIKTargeter rightFootTarget;

		public Transform kickLeftFore, kickLeftBack, retractLeft;
		public Transform kickRightFore, kickRightBack, retractRight;




		[SerializeField]
		protected Vector2 avoidRanges = new Vector2( 0.6f, 1f );

		[SerializeField]
		protected Vector2 avoidSpreads = new Vector2( 0.1f, 0.05f );

		[SerializeField]
		protected Vector2 avoidStartY = new Vector2( 0.6f, 0.3f );

		[SerializeField]
		protected Vector2 avoidTilts = new Vector2( -40f, 40f );

		[SerializeField]
		protected Vector2 avoidDucks = new Vector2( 0.25f, 0.25f );

		[SerializeField]
		protected Vector2 avoidHipsBacks = new Vector2( 0.1f, 0.1f );


		[Header( "Avoidance" )]
		[SerializeField, Tooltip( "Layers the birb collides against when leaning away from obstructions" )]
		protected LayerMask avoidLayers = 0;



		private const float MaxBailRollSpeed = 3f;
		private const float BailRollForce = 5f;


		[Header( "Bouncies" )]
		[SerializeField]
		protected Rigidbody crashBody = null;

		public Rigidbody CrashBody
		{
			get { return crashBody; }
		}


		[SerializeField]
		protected SphereCollider[] crashGeoms = null;

		public SphereCollider[] CrashGeoms
		{
			get { return crashGeoms; }
		}


		/// <summary>
		/// With no skateboard assigned the rider always reads as not crashed.
		/// </summary>
		public bool IsCrashed
		{
			get
			{
				if ( ourSkateboard == null )
				{
					return false;
				}

				return ourSkateboard.RiderBailed;
			}
		}



		[SerializeField]
		protected float scremBounce = 1f;

		[SerializeField]
		protected float scremBounceRange = 1.5f;

		[SerializeField]
		protected float scremBounceTimeout = 0.3f;

		private float lastCrashBounce = 0f;
		private Vector3 lastWorldContactPoint = Vector3.zero;



		/// <summary>
		/// This tracks the last seen crash state, so the bail and recovery sounds and anim bools
		/// fire once per transition.
		/// </summary>
		private bool ikEnabled = true;



		private Vector2 bailedInput = Vector2.zero;



		private FanZone curFan = null;
		public FanZone CurFan
		{
			get { return curFan; }
		}

		private AreaDenialZone curAreaDenial = null;
		public AreaDenialZone CurAreaDenial
		{
			get { return curAreaDenial; }
		}


		public Vector3 AnimUp
		{
			get { return ourDecorator.BirbRoot.transform.up; }
		}

		public Vector3 AnimRight
		{
			get { return ourDecorator.BirbRoot.transform.right; }
		}

		public Vector3 FeetCentroid
		{
			get { return lastFeetCentroid; }
		}


		private const string sound_flapping = "flapping";
		private const string sound_fanboost = "fan boost";


		// Birb animation
		private const string AnimState_Idling = "Idling";
		private const string AnimState_Screm = "Screm";
		private const string AnimState_BailedScrem = "Bailed Screm";

		/// <summary>
		/// The index must stay 1 because the layer mask is set to full body in Unity. Screm
		/// cross-fades target this layer.
		/// </summary>
		private const int AnimLayer_Base = 1; // this has to be one because the mask is set to full body in unity
		private const float AnimState_RandomStartMax = 0.8f;




		private const float ScremDelay = 0.1f;

		private float lastScremTime = -1f;

		private bool isBackwardsOnBoard = false;




		private float lastSound_Fanboost = 0f;




		private bool isFlapping = false;
		private bool isSideFlapping = false;

		private bool preparingToOllie = false;




		public bool IsFlapping
		{
			get { return isFlapping || isSideFlapping; }
		}

		public bool PreparingToOllie
		{
			get { return preparingToOllie; }
			set { preparingToOllie = value; }
		}


		private Transform lastOnBoardBackFoot = null;
		private Transform lastOnBoardFrontFoot = null;


		private const float VerticalBalanceThreshold = 0.55f;

		private const float FlapVelocityThreshold = 10f;

		/// <summary>
		/// This holds the board forward from before a forced-forward trick began and is updated
		/// only while no such trick plays.
		/// </summary>
		private Vector3 lastBoardForward = Vector3.zero; // remember this for when your trick is forcing your board forward




		private float SoundRepeatDelay = 5f;




		private Vector3 lastFeetCentroid = Vector3.zero;




		private bool getBackUpHereBackwardsOnBoard = false;
		public bool GetBackUpHereBackwardsOnBoard
		{
			get { return getBackUpHereBackwardsOnBoard; }
		}

		private bool getBackUpHereRollingBackwards = false;
		public bool GetBackUpHereRollingBackwards
		{
			get { return getBackUpHereRollingBackwards; }
		}

		private const float GetBackupHere_SteepnessCutoff = 0.75f;

		private const float GetBackUpHere_OffsetUp = 0.65f;

		private const float GetBackUpHere_OffsetUpFromGround = 0.45f;

		private Vector3 GetBackUpHere_Box = new Vector3( 0.6f, 1f, 1.2f );



		private const float BailHere_BumpBack = 0.3f;




		public bool RightLegForward
		{
			get
			{
				if ( InSwitch && goofyStance == false )
				{
					return true;
				}

				if ( InSwitch == false && goofyStance == true )
				{
					return true;
				}

				return false;
			}
		}




		private const string FlappingParam = "flapping";
		private const string BailedParam = "bailed";
		private const string RolledUpwardParam = "rolled_upward";
		private const string PushLeftParam = "push_left";
		private const string PushRightParam = "push_right";
		private const string FastPushParam = "fast_push";


		private List<string> trickAnimProperties = new List<string>();











		/// <summary>
		/// The result is switch when exactly one of rolling backward and standing backwards is
		/// true. The two flips cancel.
		/// </summary>
		public bool InSwitch //  : my words mean whatever i decide they mean
		{
			get
			{
				bool ret = false;

				if ( ourSkateboard.Movement.RollingBackward )
				{
					ret = true;
				}

				if ( BackwardsOnBoard )
				{
					ret = !ret;
				}

				return ret;
			}
		}


		public bool BackwardsOnBoard
		{
			get { return isBackwardsOnBoard; }
		}


		public void SetBackwardsOnBoard( bool isBackwards )
		{
			isBackwardsOnBoard = isBackwards;
		}




		private bool wasJustNudged = false;
		public bool WasJustNudged
		{
			get { return wasJustNudged; }
		}

		private bool wasJustSnapped = false;
		public bool WasJustSnapped
		{
			get { return wasJustSnapped; }
		}

		void Start()
		{
			boardControl = GetComponent<ISkateboardControl>();

			// mount the board when we begin
			if ( ourSkateboard != null )
			{
				ourSkateboard.MountBoard();
			}

			if ( getBackUpHere != null )
			{
				// Both markers are unparented so they hold world positions that Update writes each
				// frame, rather than following the rider.
				getBackUpHere.transform.parent = null;
				getBackUpHere.position += Vector3.up;
			}

			if ( bailHere != null )
			{
				bailHere.transform.parent = null;
				bailHere.position += Vector3.up;
			}
		}

		private Vector3 safeFlatForward = Vector3.zero;
		private Vector3 safeFlatUp = Vector3.zero;
		private Vector3 safeFlatCharForward = Vector3.zero;

		// Update is called once per frame
		void Update()
		{
			// get our current mesh
			var curMesh = ourDecorator.CurMesh;

			Transform birbRoot = ourDecorator.BirbRoot;

			// is our character in the air?
			var characterIsInAir = ourSkateboard.IsOnAir;


			// determine the IK state
			if ( IsCrashed == false && ikEnabled == false )
			{
				ikEnabled = true;
				// play the animation
				ourDecorator.SetAnimBool( BailedParam, false );
				// play a happy sound
				ourDecorator.PlayBeakSound( Birbs.BirbDecorator.BeakSounds.happybird );
			}
			else if ( IsCrashed == true && ikEnabled == true )
			{
				ikEnabled = false;
				// play the animation
				ourDecorator.SetAnimBool( BailedParam, true );
				// play a sad sound
				if ( m.OptionsManager.HappyBirds )
				{
					ourDecorator.PlayBeakSound( Birbs.BirbDecorator.BeakSounds.happybird );
				}
				else
				{
					ourDecorator.PlayBeakSound( Birbs.BirbDecorator.BeakSounds.angrybird );
				}
			}



			if ( lastOnBoardFrontFoot == null )
			{
				lastOnBoardFrontFoot = ourSkateboard.GetFootPosition( FootPositions.Front );
			}
			if ( lastOnBoardBackFoot == null )
			{
				lastOnBoardBackFoot = ourSkateboard.GetFootPosition( FootPositions.Back );
			}

			// if our foot IK is enabled
			if ( ikEnabled == true )
			{
				var frontFoot = GetFrontFootTarget();

				var backFoot = GetBackFootTarget();

				frontFoot.EnableIK();
				backFoot.EnableIK();

				if ( ourSkateboard.Trick.IsPlayingTrick() )
				{
					var trickFrontFoot = ourSkateboard.GetFootPosition( ourSkateboard.Trick.FrontFootPosition );

					// When the board has no transform for the trick foot, the rider's own targets
					// are used, and the last on-board foot is left unchanged. That keeps the body
					// centroid tied to where the foot last stood on the deck.
					if ( trickFrontFoot == null )
					{
						trickFrontFoot = this.GetFootPosition( ourSkateboard.Trick.FrontFootPosition, false );
					}
					else
					{
						lastOnBoardFrontFoot = trickFrontFoot;
					}

					if ( trickFrontFoot != null )
					{
						frontFoot.Follow( trickFrontFoot );
					}
					else
					{
						frontFoot.Follow( ourSkateboard.GetFootPosition( FootPositions.Front ) );
					}


					var trickBackFoot = ourSkateboard.GetFootPosition( ourSkateboard.Trick.RearFootPosition );

					if ( trickBackFoot == null )
					{
						trickBackFoot = this.GetFootPosition( ourSkateboard.Trick.RearFootPosition, true );
					}
					else
					{
						lastOnBoardBackFoot = trickBackFoot;
					}

					if ( trickBackFoot != null )
					{
						backFoot.Follow( trickBackFoot );
					}
					else
					{
						backFoot.Follow( ourSkateboard.GetFootPosition( FootPositions.Back ) );
					}
				}
				else
				{
					// foreward foot IK sets to the front foot on the board
					var onBoardFrontFoot = ourSkateboard.GetFootPosition( FootPositions.Front );
					lastOnBoardFrontFoot = onBoardFrontFoot;

					frontFoot.Follow( onBoardFrontFoot );

					// back foot IK sets to the back foot on the board
					var onBoardBackFoot = ourSkateboard.GetFootPosition( FootPositions.Back );
					lastOnBoardBackFoot = onBoardBackFoot;

					backFoot.Follow( onBoardBackFoot );
				}
			}
			else // IK is off, foot IK snaps back to retract
			{
				leftFootTarget.Follow( retractLeft );
				rightFootTarget.Follow( retractRight );
			}
			//-----------------------------------------------------------


			// set the reactions
			ourDecorator.SetAnimFloat( RolledUpwardParam, Mathf.Clamp( Vector3.Dot( ourDecorator.BirbRoot.forward, Vector3.up ), 0f, 1f ) );

			wasJustNudged = false;
			wasJustSnapped = false;

			// start of mesh placement
			if ( IsCrashed == false )
			{
				// if we're backflipping (or whatever we're doing), do the calculations from a fixed version of the board's forward direction
				Vector3 lookForward = ourSkateboard.Movement.transform.forward;

				// During tricks that force the board forward, the forward from before the trick is
				// reused, so flips do not spin the body with the deck.
				if ( ourSkateboard.Trick.TrickForcesForward() == false )
				{
					lastBoardForward = lookForward;
				}
				else
				{
					lookForward = lastBoardForward;
				}

				// use board forward instead of transform forward since devs didn't structure the char 
				// controller very well and the mesh always matches board.forward
				float forwardDot = 1f;

				// check for verts
				if ( ourSkateboard.Movement.IsInVert )
				{
					forwardDot = Mathf.Abs( Vector3.Dot( lookForward, ourSkateboard.Movement.VertPlaneNormal ) );
				}
				else
				{
					forwardDot = Mathf.Abs( Vector3.Dot( lookForward, Vector3.up ) );
				}

				Vector3 lookRight = ourSkateboard.Movement.transform.right;

				float rightDot = 1f;

				// check for verts
				if ( ourSkateboard.Movement.IsInVert )
				{
					rightDot = Mathf.Abs( Vector3.Dot( lookRight, ourSkateboard.Movement.VertPlaneNormal ) );
				}
				else
				{
					rightDot = Mathf.Abs( Vector3.Dot( lookRight, Vector3.up ) );
				}



				// This branch runs only when neither the board's forward nor its right lies within
				// about 8 degrees (dot 0.99) of the up reference. Otherwise only the feet centroid
				// is updated and the birb root keeps its local pose.
				if ( forwardDot < 0.99f && rightDot < 0.99f )
				{
					//--------
					// balanced on one corner


					float multVal = 1f;

					if ( goofyStance == true )
					{
						multVal = -1f;
					}

					if ( BackwardsOnBoard )
					{
						multVal = -multVal;
					}


					// start of char align code
					// calculate the direction we're facing on the horizontal plane
					if ( ourSkateboard.Movement.IsInVert )
					{
						// When the board forward is almost along the reference normal (dot 0.95 or
						// more), projecting forward would leave a near-zero vector. So the
						// character direction comes from the board's right instead, and the flat
						// forward is derived from it by a 90 degree turn.
						if ( Vector3.Dot( lookForward, ourSkateboard.Movement.VertPlaneNormal ) < 0.95f )
						{
							safeFlatForward =
								lookForward - Vector3.Project( lookForward, ourSkateboard.Movement.VertPlaneNormal );
							safeFlatForward.Normalize();

							safeFlatUp = ourSkateboard.Movement.VertPlaneNormal;

							// multVal flips the 90 degree turn, so goofy stance or standing
							// backwards faces the body to the other side of the board. Being both
							// goofy and backwards cancels out to the regular side.
							safeFlatCharForward = Quaternion.AngleAxis( multVal * 90f, safeFlatUp ) * safeFlatForward;
						}
						else
						{
							safeFlatCharForward =
								lookRight * multVal - Vector3.Project( lookForward, ourSkateboard.Movement.VertPlaneNormal );
							safeFlatCharForward.Normalize();

							safeFlatUp = ourSkateboard.Movement.VertPlaneNormal;

							// This rotates the character forward just computed, like the
							// flat-ground branch, to get the flat forward.
							safeFlatForward = Quaternion.AngleAxis( -multVal * 90f, safeFlatUp ) * safeFlatCharForward;
						}
					}
					else
					{
						// we're not in a vert, calculate the character forward by using board forward
						if ( Vector3.Dot( lookForward, Vector3.up ) < 0.95f )
						{
							safeFlatForward = lookForward;
							safeFlatForward.y = 0f;

							safeFlatForward.Normalize();

							safeFlatUp = Vector3.up;

							safeFlatCharForward = Quaternion.AngleAxis( multVal * 90f, safeFlatUp ) * safeFlatForward;
						}
						else
						{
							safeFlatCharForward = multVal * lookRight;
							safeFlatCharForward.y = 0f;
							safeFlatCharForward.Normalize();

							safeFlatUp = Vector3.up;

							safeFlatForward = Quaternion.AngleAxis( -multVal * 90f, safeFlatUp ) * safeFlatCharForward;
						}
					}
					// end of char align code


					var rotToSet = Quaternion.LookRotation( safeFlatForward, ourSkateboard.Movement.VertPlaneNormal );


					var horizMulter = Mathf.Abs( Vector3.Dot( lookForward, safeFlatUp ) );


					// do some raycasting to see if anything will be obstructing the birb
					Vector3 rayStartCheck = ourSkateboard.RigidBody.position + safeFlatUp * avoidStartY.y;

					RaycastHit rayHit;
					float checkMult = 0f;

					// The sphere radius passed here is ScremDelay (0.1). Changing the scream delay
					// therefore also changes the thickness of the obstruction probes.
					if ( Util.MathHelper.SphereCastClosest( rayStartCheck + ourSkateboard.RigidBody.transform.forward * avoidSpreads.y, ScremDelay, ourSkateboard.RigidBody.transform.up, out rayHit, avoidRanges.y, avoidLayers, QueryTriggerInteraction.Ignore ) )
					{
						// This maps hit distance to a lean weight between 0 and 1. A hit at
						// distance 0.25 with range 1 gives 0.75, and a hit at the full range gives
						// 0.
						checkMult = 1f - rayHit.distance / avoidRanges.y;
					}
					else if ( Util.MathHelper.SphereCastClosest( rayStartCheck, ScremDelay, ourSkateboard.RigidBody.transform.up, out rayHit, avoidRanges.y, avoidLayers, QueryTriggerInteraction.Ignore ) )
					{
						checkMult = 1f - rayHit.distance / avoidRanges.y;
					}
					else if ( Util.MathHelper.SphereCastClosest( rayStartCheck - ourSkateboard.RigidBody.transform.forward * avoidSpreads.y, ScremDelay, ourSkateboard.RigidBody.transform.up, out rayHit, avoidRanges.y, avoidLayers, QueryTriggerInteraction.Ignore ) )
					{
						checkMult = 1f - rayHit.distance / avoidRanges.y;
					}

					// sideways obstruction check
					float checkMultSide = 0f;

					// The sideways probes run only when nothing is found above, so an overhead
					// lean and a side lean are never added together.
					if ( checkMult == 0f )
					{
						rayStartCheck = ourSkateboard.Movement.transform.position + safeFlatUp * avoidStartY.x;


						var rayDir = ourSkateboard.RigidBody.transform.right * multVal;
						var rayDirSpread = ourSkateboard.RigidBody.transform.up * avoidSpreads.x;

						if ( Util.MathHelper.SphereCastClosest( rayStartCheck, ScremDelay, -rayDir, out rayHit, avoidRanges.x, avoidLayers, QueryTriggerInteraction.Ignore ) )
						{
							// Hits on the -rayDir side give a negative weight and hits on the
							// +rayDir side give a positive one. A hit on the +rayDir side
							// overwrites any -rayDir result, so that side wins when both are
							// blocked.
							checkMultSide = ( rayHit.distance / avoidRanges.x ) - 1f;
						}
						else if ( Util.MathHelper.SphereCastClosest( rayStartCheck - rayDirSpread, ScremDelay, -rayDir, out rayHit, avoidRanges.x, avoidLayers, QueryTriggerInteraction.Ignore ) )
						{
							checkMultSide = ( rayHit.distance / avoidRanges.x ) - 1f;
						}


						// ghetto ass else, fuck it
						if ( Util.MathHelper.SphereCastClosest( rayStartCheck + rayDirSpread, ScremDelay, rayDir, out rayHit, avoidRanges.x, avoidLayers, QueryTriggerInteraction.Ignore ) )
						{
							checkMultSide = 1f - ( rayHit.distance / avoidRanges.x );
						}
						else if ( Util.MathHelper.SphereCastClosest( rayStartCheck, ScremDelay, rayDir, out rayHit, avoidRanges.x, avoidLayers, QueryTriggerInteraction.Ignore ) )
						{
							checkMultSide = 1f - ( rayHit.distance / avoidRanges.x );
						}
						else if ( Util.MathHelper.SphereCastClosest( rayStartCheck - rayDirSpread, ScremDelay, rayDir, out rayHit, avoidRanges.x, avoidLayers, QueryTriggerInteraction.Ignore ) )
						{
							checkMultSide = 1f - ( rayHit.distance / avoidRanges.x );
						}
					}


					var newEulers = ridingEulers;

					if ( PreparingToOllie )
					{
						newEulers.x += ollieTilt;
					}

					if ( checkMultSide != 0f )
					{
						newEulers.x += checkMultSide * avoidTilts.x;
					}

					if ( checkMult > 0f )
					{
						newEulers.x += checkMult * avoidTilts.y;
					}

					// Only the yaw and roll are mirrored by multVal. The pitch (duck, ollie and
					// avoidance tilt) applies the same way whatever the stance.
					var rotEnd =  Quaternion.Euler( newEulers.x, multVal * newEulers.y, multVal * newEulers.z );
					rotEnd = rotToSet * rotEnd;

					var mPos = ourSkateboard.Movement.transform.position;

					var posEnd = mPos;
					posEnd.y += ridingOffset.y;


					// what is this madness
					var middlePoint = ( lastOnBoardFrontFoot.position - lastOnBoardBackFoot.position ) * 0.5f + lastOnBoardBackFoot.position;

					// The foot midpoint is reduced to its component along the board forward, so
					// sideways foot offsets do not shift the body. Only x and z are taken from it
					// below, while y stays at board height plus ridingOffset.y.
					middlePoint = Vector3.Project( middlePoint - mPos, lookForward ) + mPos;

					posEnd.x = middlePoint.x;
					posEnd.z = middlePoint.z;

					// The centroid is stored before the ollie and avoidance offsets, so
					// FeetCentroid reports the un-ducked position.
					lastFeetCentroid = posEnd;

					if ( PreparingToOllie )
					{
						posEnd -= safeFlatCharForward * ollieHipsBack;
						posEnd.y -= ollieDuck;
					}

					posEnd.y -= horizMulter * tiltDuck;

					if ( checkMultSide != 0f )
					{
						posEnd -= safeFlatCharForward * checkMultSide * avoidHipsBacks.x;

						posEnd.y -= checkMultSide * avoidDucks.x;
					}

					if ( checkMult > 0f )
					{
						posEnd -= safeFlatCharForward * checkMult * avoidHipsBacks.y;

						posEnd.y -= checkMult * avoidDucks.y;
					}

					posEnd += rotEnd * Vector3.forward * ridingOffset.x;



					bool performRotation = false;


					if ( ourSkateboard.Trick.TrickForcesUpright() )
					{
						performRotation = true;
					}
					else if ( forwardDot < VerticalBalanceThreshold && rightDot < VerticalBalanceThreshold )
					{
						if ( Vector3.Dot( ourSkateboard.Movement.transform.up, Vector3.up ) > 0f )
						{
							// our normal is pointing somewhat upwards, do our thing
							performRotation = true;
						}
					}



					if ( performRotation == true )
					{
						// The angle is measured before overwriting the rotation, so it is the jump
						// since the last frame. Above 45 degrees it counts as a snap.
						var rotDiff = Mathf.Abs( Quaternion.Angle( rotEnd, birbRoot.rotation ) );

						birbRoot.position = posEnd;
						birbRoot.rotation = rotEnd;

						// if we tweaked out too much, play a caw and bounce up
						if ( rotDiff > 45f )
						{
							ourDecorator.SetCurReaction( Birbs.BirbDecorator.Reactions.surprised.ToString() );

							wasJustSnapped = true;

							if ( Skatebirb.Managers.UIManager.IsShowingPetTheBirb() )
							{
								ourDecorator.PlayBeakSound( Birbs.BirbDecorator.BeakSounds.angrybird );
							}
						}

						// if we weren't snapped, but our rotation is an extreme amount (beyond physical limits of lerps), shake the birb
						if ( rotDiff / Time.deltaTime > 40f )
						{
							wasJustNudged = true;
						}
					}
				}
				else
				{
					// we're not in a vert
					lastFeetCentroid = ( lastOnBoardFrontFoot.position - lastOnBoardBackFoot.position ) * 0.5f + lastOnBoardBackFoot.position;

					lastFeetCentroid = Vector3.Project( lastFeetCentroid - ourSkateboard.Movement.transform.position, lookForward ) + ourSkateboard.Movement.transform.position;
				}


				// The get-back-up spot is recorded only while grounded and with the board within
				// about 41 degrees (dot 0.75) of level on both axes, so a later respawn never
				// lands on a wall or steep ramp.
				if ( ( characterIsInAir == false ) &&
						Mathf.Abs( Vector3.Dot( ourSkateboard.Movement.transform.forward, Vector3.up ) ) < GetBackupHere_SteepnessCutoff &&
						Mathf.Abs( Vector3.Dot( ourSkateboard.Movement.transform.right, Vector3.up ) ) < GetBackupHere_SteepnessCutoff )
				{
					// stats for the getBackUpHere
					var gbuCheckStart = birbRoot.TransformPoint( Vector3.up * GetBackUpHere_OffsetUp );

					var gbuCheckRot = Quaternion.LookRotation( ourSkateboard.Movement.transform.forward );


					var gbuCheckBox = GetBackUpHere_Box * 0.5f;

					// The spot is saved only when a box of GetBackUpHere_Box size above the birb
					// is free of ground. If it is blocked, the last free spot is kept.
					if ( !Physics.CheckBox( gbuCheckStart, gbuCheckBox, gbuCheckRot, ourSkateboard.GroundsAgainst ) )
					{
						getBackUpHere.position = ourSkateboard.RigidBody.position + Vector3.up * GetBackUpHere_OffsetUp;
						getBackUpHere.rotation = ourSkateboard.RigidBody.rotation;

						getBackUpHere.localScale = GetBackUpHere_Box;

						getBackUpHereBackwardsOnBoard = BackwardsOnBoard;

						getBackUpHereRollingBackwards = ourSkateboard.Movement.ForwardScalar < 0f;
					}
				}


				//--------- BAIL HERE CODE ------------
				// attempt to find a suitable place to bail to
				// check each of our spheres and see if they're overlapping any ground

				// check if we've found our contact this frame
				bool canBailHere = true;
				bool moveWasFound = false;
				Vector3 totalMovesFound = Vector3.zero;
				// for each of our sphere colliders
				for ( int girb = 0; girb < crashGeoms.Length; girb++ )
				{
					var curSphere = crashGeoms[girb];

					// check for null first
					if ( curSphere == null )
					{
						canBailHere = false;
						// A null entry in crashGeoms returns from Update entirely, not just the
						// loop, so bail placement and the flapping, push and sound updates below
						// are skipped for this frame.
						return;
					}

					// calculate the position of it
					var checkSpot = crashBody.transform.TransformPoint( curSphere.center );

					// add the total moves were found this frame
					if ( moveWasFound )
					{
						checkSpot += totalMovesFound;
					}


					// check if this geom is overlapping with the ground
					if ( Physics.CheckSphere( checkSpot, curSphere.radius, ourSkateboard.GroundsAgainst ) )
					{
						// if we haven't found our contact for this frame yet, see where we need to move our transform
						if ( moveWasFound == false )
						{
							// use the birb right to find our direction to escape
							var bailDir = birbRoot.TransformDirection( Vector3.right );

							// make sure that the bail direction isn't straight up and down
							if ( Mathf.Abs( Vector3.Dot( bailDir, Vector3.up ) ) < 0.95f )
							{
								// project the bail dir onto the ground
								bailDir = ( bailDir - Vector3.Project( bailDir, Vector3.up ) ).normalized;

								// rotate the bailDir 90 degrees to the left (since birbRoot.right is to the right
								bailDir = Quaternion.AngleAxis( 90f, Vector3.up ) * bailDir;

								// do a few checks to see if we don't escape
								// raycasts are the fastest
								bool hitAtLeft = Physics.Raycast( checkSpot, bailDir, curSphere.radius * 1.01f, ourSkateboard.GroundsAgainst );
								// The probes reach just past the sphere radius (1.01) so that a
								// surface touching the sphere edge still counts as blocking that
								// side.
								bool hitAtRight = Physics.Raycast( checkSpot, -bailDir, curSphere.radius * 1.01f, ourSkateboard.GroundsAgainst );

								// if we can't move our position to get out of the collider, quit
								if ( hitAtLeft && hitAtRight )
								{
									canBailHere = false;
									break;
								}

								// choose whichever one will allow us to move out of the collider
								if ( hitAtLeft == true )
								{
									// If the left is blocked, move right. If neither side is
									// blocked, the left is used.
									bailDir = -bailDir;
								}

								// add our amount to move back to the total
								totalMovesFound = bailDir * BailHere_BumpBack;

								// we found our contact
								moveWasFound = true;

								// try our next geom
								girb = -1; continue;
							}
							else // if we're only bailing onto the ground, don't bother trying to get out of the ground
							{
								// break from the loop and expect suicide
								canBailHere = false;
								break;
							}
						}
						else // we already found our contact object
						{
							// stop looking for the contact and change the state to expect suicide
							canBailHere = false;
							break;
						}
					}
					else // this isn't colliding with the ground
					{
						// move onto the next geom
						continue;
					}
				}

				// did we choose a suitable transform?
				if ( canBailHere )
				{
					// move our character to the bail here spot
					bailHere.position = birbRoot.position + totalMovesFound;

					// copy our rotation over. this is to smooth transitions between the two
					bailHere.rotation = birbRoot.rotation;
				}
			}
			else // we're crashed
			{
				// reset the local position and rotation
				birbRoot.localPosition = Vector3.zero;
				birbRoot.localRotation = Quaternion.identity;



				var targetPosition = Vector3.zero;

				int totalHits = 0;
				foreach ( var curHit in crashGeoms )
				{
					// Each sphere centre is summed relative to crashBody.position, then averaged
					// and shifted back. With two spheres at offsets (0,0,1) and (0,0,-1) this
					// gives the body position itself.
					targetPosition += curHit.bounds.center - crashBody.position;

					totalHits++;
				}

				// If crashGeoms is empty, totalHits stays 0 and the float division gives NaN
				// components, which then reach the CheckBox and the get-back-up position.
				targetPosition /= ( float ) totalHits;
				targetPosition += crashBody.position;


				var spawnRot = Quaternion.identity;

				// Only horizontal velocity decides the respawn facing. Under 0.05 m/s the body's
				// flattened up is used instead, and if the body stands too upright for that, the
				// facing stays at identity.
				var realVelocity = crashBody.velocity - Vector3.Project( crashBody.velocity, Vector3.up );

				if ( realVelocity.magnitude > 0.05f )
				{
					spawnRot = Quaternion.LookRotation( realVelocity.normalized );
				}
				else if ( Mathf.Abs( Vector3.Dot( crashBody.transform.up, Vector3.up ) ) < GetBackupHere_SteepnessCutoff )
				{
					spawnRot = Quaternion.LookRotation(
						( crashBody.transform.up - Vector3.Project( crashBody.transform.up, Vector3.up ) ).normalized,
						Vector3.up );
				}


				targetPosition += Vector3.up * GetBackUpHere_OffsetUpFromGround;

				if ( !Physics.CheckBox( targetPosition, GetBackUpHere_Box * 0.5f, Quaternion.identity, ourSkateboard.GroundsAgainst ) )
				{
					getBackUpHere.position = targetPosition;
					getBackUpHere.rotation = spawnRot;

					getBackUpHere.localScale = GetBackUpHere_Box;

					getBackUpHereBackwardsOnBoard = false;

					getBackUpHereRollingBackwards = false;
				}
			}
			// end of mesh placement






			isFlapping = false;
			isSideFlapping = false;


			// only flap if we're in the air and we're not doing a trick
			if ( characterIsInAir && ourSkateboard.Trick.IsPlayingTrick() == false && ourSkateboard.RigidBody.velocity.y < FlapVelocityThreshold )
			{
				isFlapping = true;
			}
			// flap if we're tilting too much
			else if ( ourSkateboard.Movement.IsTiltedUp )
			{
				isFlapping = true;
			}
			// treat flat twisting as flapping
			else if ( ourSkateboard.Movement.IsFlatTwisting )
			{
				isFlapping = true;
			}

			// only play the "calmer versions" of these too
			if ( PreparingToOllie )
			{
				isFlapping = false;
			}



			ourDecorator.SetAnimBool( FastPushParam, false );

			if ( characterIsInAir )
			{
				ourDecorator.SetAnimBool( PushLeftParam, false );
				ourDecorator.SetAnimBool( PushRightParam, false );
			}
			else if ( ourSkateboard.Movement.IsPushing )
			{
				isSideFlapping = true;

				if ( ourSkateboard.Movement.IsPushingHard )
				{
					ourDecorator.SetAnimBool( FastPushParam, true );
				}

				// Braking below uses the opposite push side to pushing for the same stance.
				if ( RightLegForward )
				{
					ourDecorator.SetAnimBool( PushLeftParam, true );
					ourDecorator.SetAnimBool( PushRightParam, false );
				}
				else
				{
					ourDecorator.SetAnimBool( PushLeftParam, false );
					ourDecorator.SetAnimBool( PushRightParam, true );
				}
			}
			else if ( ourSkateboard.Movement.IsBraking )
			{
				isSideFlapping = true;

				if ( RightLegForward )
				{
					ourDecorator.SetAnimBool( PushLeftParam, false );
					ourDecorator.SetAnimBool( PushRightParam, true );
				}
				else
				{
					ourDecorator.SetAnimBool( PushLeftParam, true );
					ourDecorator.SetAnimBool( PushRightParam, false );
				}
			}
			else if ( ourSkateboard.Trick.IsPlayingGrind() && ourSkateboard.Trick.GrindingWithTrick.GrindableType == GrindableTypes.Transfer )
			{
				isFlapping = true;
			}
			else
			{
				ourDecorator.SetAnimBool( PushLeftParam, false );
				ourDecorator.SetAnimBool( PushRightParam, false );
			}



			// Balancing suppresses the flap animation last. isSideFlapping is left as it is, so
			// the flap sound can still play.
			if ( ourSkateboard.Trick.IsBalancing() )
			{
				isFlapping = false;
			}

			ourDecorator.SetAnimBool( FlappingParam, isFlapping );



			// play sounds
			if ( IsCrashed == false )
			{
				if ( isFlapping || isSideFlapping )
				{
					m.SoundManager.PlaySoundGroup( sound_flapping, m.SoundManager.SoundCategories.BirdBody, m.SoundManager.SoundEmitters.PC, gameObject.transform );
				}
				else
				{
					m.SoundManager.StopSoundCategory( m.SoundManager.SoundCategories.BirdBody, m.SoundManager.SoundEmitters.PC );
				}
			}
			else
			{
				m.SoundManager.StopSoundCategory( m.SoundManager.SoundCategories.BirdBody, m.SoundManager.SoundEmitters.PC );
			}
		}


		void FixedUpdate()
		{
			// check for zones around us
			var characterIsInAir = ourSkateboard.IsOnAir;

			// Zones are cleared every physics step and re-found by overlap, so leaving a zone
			// drops it the next step. With several zones, the first one found of each kind wins.
			curFan = null;
			curAreaDenial = null;

			var rad = 0.35f;

			foreach ( var col in Physics.OverlapSphere( ourDecorator.BirbRoot.position, rad, m.PhysicsManager.SkateZoneLayers ) )
			{
				var curGO = col.gameObject;

				// this is why i hate ECS, we're doing a getcomponent regardless of what we use it for

				if ( curFan == null )
				{
					curFan = curGO.GetComponent<FanZone>();
				}

				if ( curAreaDenial == null )
				{
					curAreaDenial = curGO.GetComponent<AreaDenialZone>();
				}
			}

			if ( characterIsInAir == false )
			{
				// Resetting on landing lets the fan sound play again on the next airborne boost,
				// instead of waiting out SoundRepeatDelay.
				lastSound_Fanboost = 0f;
			}


			// apply fan
			if ( curFan != null && Util.MathHelper.IsNearZero( curFan.fanPushForce ) == false )
			{
				if ( ourSkateboard.RiderBailed )
				{
					if ( crashBody != null )
					{
						crashBody.AddForce( curFan.transform.up * curFan.fanPushForce, ForceMode.Acceleration );
					}
				}
				else if ( ( IsFlapping && characterIsInAir ) && ourSkateboard.Movement.IsInVert == false && ourSkateboard.Movement.TimeSinceGrounded > ScremDelay )
				{
					// Zeroing downward velocity first makes a negateDownVel fan stop a fall at
					// once instead of slowing it gradually.
					if ( curFan.negateDownVel && ourSkateboard.Velocity.y < 0f )
					{
						var vel = ourSkateboard.Velocity;

						vel.y = 0f;

						ourSkateboard.SetVelocity( vel );
					}

					ourSkateboard.ApplyAcceleration( curFan.transform.up * curFan.fanPushForce );


					if ( ( Time.fixedTime - lastSound_Fanboost ) > SoundRepeatDelay )
					{
						m.SoundManager.PlaySoundGroup( sound_fanboost, m.SoundManager.SoundCategories.FX, m.SoundManager.SoundEmitters.PC, ourSkateboard.RigidBody.transform );

						lastSound_Fanboost = Time.fixedTime;
					}
				}
			}




			// check for bail conditions
			if ( IsCrashed == false )
			{
				bool bail = false;

				// if we're not busy, jump through all these validation checks, checks don't matter if we don't have access to trick control
				if ( ourSkateboard.Trick.IsBusy() == false || ourSkateboard.Trick.IsBalancing() )
				{
					// check for bail in deck obstruction
					if ( ourSkateboard.IsDeckObstructed )
					{
						bail = true;
					}
				}

				if ( curAreaDenial != null && curAreaDenial.BailOnContact )
				{
					bail = true;
				}

				if ( bail )
				{
					ourSkateboard.Bail();
				}
			}
			// if we're crashed
			else
			{
				UpdateBailedInput( ourSkateboard.Rider.boardControl.SteeringInput, ourSkateboard.Rider.boardControl.PushingInput );

				bool isOnGround = Physics.Raycast( crashBody.position, -Vector3.up, 1f, ourSkateboard.GroundsAgainst );

				if ( u.MainStateCamera != null && u.MainStateCamera.LiveChild != null )
				{
					// if we're rolling too quickly or not on the ground, don't bother applying force
					if ( crashBody.velocity.magnitude < MaxBailRollSpeed & isOnGround )
					{
						// direction is relative to the camera position
						var virtCamObj = u.MainStateCamera.LiveChild.VirtualCameraGameObject;

						// Forward for rolling is the flattened direction from the live virtual
						// camera to the body, so pushing up on the stick rolls away from the
						// camera.
						var upDir = crashBody.position - virtCamObj.transform.position;
						upDir -= Vector3.Project( upDir, Vector3.up );
						upDir.Normalize();

						var rightDir = virtCamObj.transform.right;
						rightDir -= Vector3.Project( rightDir, Vector3.up );
						rightDir.Normalize();


						var horizDir = ( rightDir * bailedInput.x ) + ( upDir * bailedInput.y );

						crashBody.AddForce( horizDir * BailRollForce, ForceMode.Acceleration );

						crashBody.AddTorque( horizDir * BailRollForce, ForceMode.Acceleration );
					}
				}
			}

			// reset the character if we're on a reset zone
			if ( curAreaDenial != null && curAreaDenial.InstantReset )
			{
				ourSkateboard.TeleportToResetPosition( curAreaDenial.NoGettingUp, curAreaDenial.InstantReset );
			}
		}

		private void UpdateBailedInput( float horizInput, float vertInput )
		{
			float hInput = horizInput;
			if ( Mathf.Abs( hInput ) < m.OptionsManager.DeadzoneSteering )
				bailedInput.x = 0;
			else
			{
				// This rescales input outside the deadzone back to 0..1. With a deadzone of 0.2,
				// an input of 0.6 becomes 0.5 and 1 stays 1. A deadzone of 1 would divide by zero.
				bailedInput.x = ( Mathf.Abs( hInput ) - m.OptionsManager.DeadzoneSteering ) / ( 1 - m.OptionsManager.DeadzoneSteering );
				if ( hInput < 0 )
					bailedInput.x = -bailedInput.x;
			}
			float vInput = vertInput;
			if ( Mathf.Abs( vInput ) < m.OptionsManager.DeadzoneSteering )
				bailedInput.y = 0;
			else
			{
				bailedInput.y = ( Mathf.Abs( vInput ) - m.OptionsManager.DeadzoneSteering ) / ( 1 - m.OptionsManager.DeadzoneSteering );
				if ( vInput < 0 )
					bailedInput.y = -bailedInput.y;
			}
		}

		public void Screm()
		{
			// Repeated calls within ScremDelay seconds are ignored. lastScremTime starts at -1, so
			// the first scream always plays.
			if ( Time.timeSinceLevelLoad - lastScremTime < ScremDelay )
			{
				return;
			}

			lastScremTime = Time.timeSinceLevelLoad;



			// play a sound
			ourDecorator.PlayBeakSound( Birbs.BirbDecorator.BeakSounds.screm );


			if ( IsCrashed == false )
			{
				ourDecorator.CurAnimator.CrossFade( AnimState_Screm, ScremDelay, AnimLayer_Base );
			}
			else
			{
				ourDecorator.CurAnimator.CrossFade( AnimState_BailedScrem, ScremDelay, AnimLayer_Base );
			}


			// anim player for birb
			if ( ourSkateboard.Trick.IsPlayingTrick() == false )
			{
				ourSkateboard.Trick.Play( AnimState_Screm );
			}



			// birb in air bounce
			if ( ourSkateboard.RiderBailed && crashBody != null )
			{
				// A bail bounce needs scremBounceTimeout seconds since the last one, plus a crash
				// sphere within radius times scremBounceRange of the last contact point. Only the
				// first matching sphere pushes.
				if ( lastCrashBounce + scremBounceTimeout < Time.timeSinceLevelLoad )
				{
					foreach( var curCol in crashGeoms )
					{
						// Sphere centres here use this transform, not crashBody, so they match the
						// contact point only while the crash body moves with this object.
						var colCenter = ( transform.rotation * curCol.center ) + transform.position;

						if ( Vector3.Distance( colCenter, lastWorldContactPoint ) < ( curCol.radius * scremBounceRange ) )
						{
							// Adding Vector3.up biases the push upward. The offset from the
							// contact adds a push away from the surface.
							var dirDown = Vector3.up + ( colCenter - lastWorldContactPoint );
							dirDown.Normalize();

							crashBody.AddForce( dirDown * scremBounce, ForceMode.Acceleration );

							lastCrashBounce = Time.timeSinceLevelLoad;

							break;
						}
					}
				}
			}
		}




		private void OnCollisionEnter( Collision theCollision )
		{
			// get the average contact point around our center of mass
			if ( ourSkateboard.RiderBailed == false )
			{
				return;
			}



			var characterCenter = crashBody.worldCenterOfMass;

			lastWorldContactPoint = Vector3.zero;

			foreach ( var curContact in theCollision.contacts )
			{
				lastWorldContactPoint += curContact.point - characterCenter;
			}
			// Contacts are averaged relative to the centre of mass. A collision reporting zero
			// contacts would divide by zero.
			lastWorldContactPoint /= ( float ) theCollision.contactCount;
			lastWorldContactPoint += characterCenter;
		}

		/// <summary>
		/// The lead foot is the left for regular stance. Each of backwards-on-board and
		/// rolling-backward swaps it, so both together restore it. GetBackFootTarget always returns
		/// the other foot.
		/// </summary>
		public Util.LegIKTargeter GetFrontFootTarget()
		{
			// check if we're backwards on the board
			if ( BackwardsOnBoard )
			{
				if ( ourSkateboard.Movement.RollingBackward )
				{
					if ( goofyStance == false )
					{
						return leftFootTarget;
					}
					else
					{
						return rightFootTarget;
					}
				}
				else
				{
					if ( goofyStance == false )
					{
						return rightFootTarget;
					}
					else
					{
						return leftFootTarget;
					}
				}
			}
			else // we're not backwards on the board
			{
				if ( ourSkateboard.Movement.RollingBackward )
				{
					if ( goofyStance == false )
					{
						return rightFootTarget;
					}
					else
					{
						return leftFootTarget;
					}
				}
				else
				{
					if ( goofyStance == false )
					{
						return leftFootTarget;
					}
					else
					{
						return rightFootTarget;
					}
				}
			}
		}

		public Util.LegIKTargeter GetBackFootTarget()
		{
			// check if we're backwards on the board
			if ( BackwardsOnBoard )
			{
				if ( ourSkateboard.Movement.RollingBackward )
				{
					if ( goofyStance == false )
					{
						return rightFootTarget;
					}
					else
					{
						return leftFootTarget;
					}
				}
				else
				{
					if ( goofyStance == false )
					{
						return leftFootTarget;
					}
					else
					{
						return rightFootTarget;
					}
				}
			}
			else // we're not backwards on the board
			{
				if ( ourSkateboard.Movement.RollingBackward )
				{
					if ( goofyStance == false )
					{
						return leftFootTarget;
					}
					else
					{
						return rightFootTarget;
					}
				}
				else
				{
					if ( goofyStance == false )
					{
						return rightFootTarget;
					}
					else
					{
						return leftFootTarget;
					}
				}
			}
		}

		/// <summary>
		/// This returns the rider's own kick or retract transforms for trick foot positions the
		/// board does not supply. Any other position gives null, and the caller then falls back to
		/// the board's default foot.
		/// </summary>
		public Transform GetFootPosition( FootPositions footPosition, bool isBackFoot )
		{
			if ( footPosition == FootPositions.KickBack )
			{
				// check if we're backwards on the board
				if ( BackwardsOnBoard )
				{
					if ( isBackFoot )
					{
						if ( goofyStance == false )
						{
							return kickLeftBack;
						}
						else
						{
							return kickRightBack;
						}
					}
					else
					{
						if ( goofyStance == false )
						{
							return kickRightBack;
						}
						else
						{
							return kickLeftBack;
						}
					}
				}
				else // we're not backwards on the board
				{
					if ( isBackFoot )
					{
						if ( goofyStance == false )
						{
							return kickRightBack;
						}
						else
						{
							return kickLeftBack;
						}
					}
					else
					{
						if ( goofyStance == false )
						{
							return kickLeftBack;
						}
						else
						{
							return kickRightBack;
						}
					}
				}
			}
			else if ( footPosition == FootPositions.KickFore )
			{
				// check if we're backwards on the board
				if ( BackwardsOnBoard )
				{
					if ( isBackFoot )
					{
						if ( goofyStance == false )
						{
							return kickLeftFore;
						}
						else
						{
							return kickRightFore;
						}
					}
					else
					{
						if ( goofyStance == false )
						{
							return kickRightFore;
						}
						else
						{
							return kickLeftFore;
						}
					}
				}
				else // we're not backwards on the board
				{
					if ( isBackFoot )
					{
						if ( goofyStance == false )
						{
							return kickRightFore;
						}
						else
						{
							return kickLeftFore;
						}
					}
					else
					{
						if ( goofyStance == false )
						{
							return kickLeftFore;
						}
						else
						{
							return kickRightFore;
						}
					}
				}
			}
			else if ( footPosition == FootPositions.Retract )
			{
				// check if we're backwards on the board
				if ( BackwardsOnBoard )
				{
					if ( isBackFoot )
					{
						if ( goofyStance == false )
						{
							return retractLeft;
						}
						else
						{
							return retractRight;
						}
					}
					else
					{
						if ( goofyStance == false )
						{
							return retractRight;
						}
						else
						{
							return retractLeft;
						}
					}
				}
				else // we're not backwards on the board
				{
					if ( isBackFoot )
					{
						if ( goofyStance == false )
						{
							return retractRight;
						}
						else
						{
							return retractLeft;
						}
					}
					else
					{
						if ( goofyStance == false )
						{
							return retractLeft;
						}
						else
						{
							return retractRight;
						}
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Both the requested name and its mirrored form are remembered, so ClearTrickAnims can
		/// reset whichever one was set.
		/// </summary>
		public void PlayTrickAnim( string propertyName )
		{
			// set and start the specified animation
			if ( trickAnimProperties.Contains( propertyName ) == false )
			{
				trickAnimProperties.Add( propertyName );
			}




			var curAnimProp = propertyName;

			var splitCrap = curAnimProp.Split( new char[] { '_' } );

			// check for switching the trick anim
			if ( InSwitch )
			{
				// A trailing _left or _right is swapped once for switch and once for goofy, so
				// goofy in switch plays the original side. Names without that suffix are
				// unchanged.
				if ( splitCrap[ splitCrap.Length - 1 ] == "left" )
				{
					splitCrap[ splitCrap.Length - 1 ] = "right";
				}
				else if ( splitCrap[ splitCrap.Length - 1 ] == "right" )
				{
					splitCrap[ splitCrap.Length - 1 ] = "left";
				}
			}

			if ( goofyStance )
			{
				if ( splitCrap[ splitCrap.Length - 1 ] == "left" )
				{
					splitCrap[ splitCrap.Length - 1 ] = "right";
				}
				else if ( splitCrap[ splitCrap.Length - 1 ] == "right" )
				{
					splitCrap[ splitCrap.Length - 1 ] = "left";
				}
			}


			curAnimProp = splitCrap[ 0 ];

			for ( int j = 1; j < splitCrap.Length; j++ )
			{
				curAnimProp = curAnimProp + "_" + splitCrap[ j ];
			}


			if ( trickAnimProperties.Contains( curAnimProp ) == false )
			{
				trickAnimProperties.Add( curAnimProp );
			}

			ourDecorator.SetAnimBool( curAnimProp, true );
		}

		public void ClearTrickAnims()
		{
			// The list only grows. Every bool ever set is cleared each call, and nothing is
			// removed.
			foreach ( var curProp in trickAnimProperties )
			{
				ourDecorator.SetAnimBool( curProp, false );
			}
		}
	}
}
