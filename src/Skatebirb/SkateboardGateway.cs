/*
 * Gathers the skateboard's physics parts and exposes them and the state derived from them to the
 * rest of the game. The parts are the main rigidbody, four wheel friction bodies, two trucks, foot
 * transforms, the rider and the movement component. Speed, grounded, airborne, scraping and
 * obstruction queries combine wheel ground flags with short raycasts against one layer mask. Many
 * properties swap front and rear whenever Movement.RollingBackward is true. Grind and lip attempts
 * turn board-to-element geometry into a trick name and pass it to a lazily created PlayTrick.
 * Bail, mount, teleport and reset methods move the rider between board and crash body and keep the
 * four wheel bodies matched to the main rigidbody.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Skatebirb.Gameplay;
using Skatebirb.Levels;
using Skatebirb.Managers;
using Skatebirb.SkateControl;
using Skatebirb.Util;

using Rewired;

namespace Skatebirb
{
    /// <summary>
    /// Acts as the single access point other systems use to query and drive one board, its wheels
    /// and its rider; all references below are assigned in the inspector except the camera, trick
    /// player and combo history.
    /// </summary>
    public class SkateboardGateway: MonoBehaviour, ISkateboardGateway
    {
        #region Referencing Stuff Other Scripts
        [Header("References")]
        [SerializeField]
        Skatebirb.Birbs.BoardDecorator ourDecorator;
        public Skatebirb.Birbs.BoardDecorator OurDecorator
        {
            get { return ourDecorator; }
        }
        [SerializeField]
        Rigidbody rigidBody;
        public Rigidbody RigidBody
        {
            get { return rigidBody; }
        }
        [SerializeField]
        Skatebirb.Gameplay.Skater rider;
        public Skatebirb.Gameplay.Skater Rider
        {
            get { return rider; }
        }
        
        [SerializeField]
        Skatebirb.SkateControl.ApplyMovement movement;
        public Skatebirb.SkateControl.ApplyMovement Movement
        {
            get { return movement; }
        }

        /// <summary>
        /// Not serialized: filled on first read of SkateCamera by a scene-wide search.
        /// </summary>
        Skatebirb.Camera.SkateCamStateBrain skateCam;
        /// <summary>
        /// Searches the scene with FindObjectOfType only while the cached field is null, so a scene
        /// without the camera brain repeats the search on every read and returns null.
        /// </summary>
        public Skatebirb.Camera.SkateCamStateBrain SkateCamera
        {
            get {
                if (skateCam == null)
                {
                    skateCam = GameObject.FindObjectOfType<Skatebirb.Camera.SkateCamStateBrain>();
                    return skateCam;
                }
                else
                {
                    if (skateCam != null)
                    {
                        return skateCam;
                    }
                    else
                    {
                        return null;
                    }
                }
            }
        }
        #endregion

        #region Trick Stuff
        /// <summary>
        /// Backing field for Trick; stays null until Trick is first read, which OnDestroy relies
        /// on.
        /// </summary>
        SkateControl.PlayTrick trick;
        /// <summary>
        /// Creates the PlayTrick on first read, passing this gateway, so every later caller shares
        /// one instance and the getter never returns null.
        /// </summary>
        public SkateControl.PlayTrick Trick
        {
            get {
                if (trick == null)
                {
                    trick = new SkateControl.PlayTrick(this);
                }
                return trick;
            }
        }
        private SkateControl.ComboHistory combo;
        /// <summary>
        /// Same lazy pattern as Trick: one ComboHistory bound to this gateway is created on first
        /// read and reused, and Bail clears it.
        /// </summary>
        public SkateControl.ComboHistory Combo
        {
            get
            {
                if (combo == null)
                {
                    combo = new SkateControl.ComboHistory(this);
                }
                return combo;
            }
        }
        [Header("Trick Forces")]
        [SerializeField]
        Transform noseForcePosition;
        /// <summary>
        /// Returns the lip that leads in the current travel direction: the nose point normally, the
        /// tail point while rolling backward.
        /// </summary>
        public Vector3 RelFrontLipForcePosition
        {
            get {
                if (!Movement.RollingBackward)
                {
                    return noseForcePosition.position;
                } else {
                    return tailForcePosition.position;
                }
            }
        }
        [SerializeField]
        Transform frontTruckForcePosition;
        /// <summary>
        /// When rolling backward the physical back truck is leading, so the two truck force points
        /// trade roles here and in RelBackTruckForcePosition.
        /// </summary>
        public Vector3 RelFrontTruckForcePosition// the truck that is in front in the direction of movement
        {
            get {
                if (!Movement.RollingBackward)
                {
                    return frontTruckForcePosition.position;
                } else
                {
                    return backTruckForcePosition.position;
                }
            }
        }
        [SerializeField]
        Transform backTruckForcePosition;
        public Vector3 RelBackTruckForcePosition// the other truck that's in the current direction of movement
        {
            get {
                if (!Movement.RollingBackward)
                {
                    return backTruckForcePosition.position;
                }
                else
                {
                    return frontTruckForcePosition.position;
                }
            }
        }
        [SerializeField]
        Transform tailForcePosition;
        /// <summary>
        /// Mirror of RelFrontLipForcePosition: the trailing lip, which is the nose point while
        /// rolling backward.
        /// </summary>
        public Vector3 RelBackLipForcePosition
        {
            get {
                if (!Movement.RollingBackward)
                {
                    return tailForcePosition.position;
                }
                else
                {
                    return noseForcePosition.position;
                }
            }
        }
        /// <summary>
        /// Picks the relative rear truck while Movement reports the board tilted back, otherwise
        /// the relative front truck, so the point tracks both tilt and travel direction.
        /// </summary>
        public Vector3 PushingTruckForcePosition
        {
            get
            {
                if (Movement.IsTiltedBack)
                {
                    return RelBackTruckForcePosition;
                }
                else
                {
                    return RelFrontTruckForcePosition;
                }
            }
        }
        #endregion

        #region Useful Properties

        /// <summary>
        /// Small velocities are snapped to exactly 0 by MathHelper.IsNearZero, so callers can
        /// compare against zero without jitter from resting physics.
        /// </summary>
        public float Speed
        {
            get {
                if (!MathHelper.IsNearZero(rigidBody.velocity))
                {
                    return rigidBody.velocity.magnitude;
                } else
                {
                    return 0f;
                }
            }
        }
        /// <summary>
        /// Converts world velocity into the rigidbody's local space and keeps only z, the component
        /// along the deck's forward axis. Moving 3 units per second straight along the board's
        /// local backward axis gives -3, and sideways sliding contributes nothing.
        /// </summary>
        public float LocalSpeed
        {
            //if negative, we're moving backwards
            get {
                if (!MathHelper.IsNearZero(rigidBody.velocity))
                {
                    return rigidBody.transform.InverseTransformDirection(rigidBody.velocity).z;
                }
                else
                {
                    return 0f;
                }
            }
        }
        /// <summary>
        /// Drops the vertical part before measuring: a velocity of (3, -4, 4) gives a flat speed of
        /// 5, ignoring the fall.
        /// </summary>
        public float FlatSpeed
        {
            get
            {
                Vector3 flatVel = rigidBody.velocity;
                flatVel.y = 0;
                if (!MathHelper.IsNearZero(flatVel))
                {
                    return flatVel.magnitude;
                } else
                {
                    return 0f;
                }
            }
        }
        public Vector3 Velocity
        {
            get {
                return rigidBody.velocity;
            }
        }

        public Vector3 LocalVelocity
        {
            get {
                return rigidBody.transform.InverseTransformDirection(rigidBody.velocity);
            }
        }

        /// <summary>
        /// Returns Vector3.zero instead of normalizing a near-zero vector, so callers must treat a
        /// zero result as "no horizontal direction".
        /// </summary>
        public Vector3 FlatVelocityDir
        {
            get
            {
                Vector3 flatVel = rigidBody.velocity;
                flatVel.y = 0;
                if (!MathHelper.IsNearZero(flatVel))
                {
                    return flatVel.normalized;
                } else
                {
                    return Vector3.zero;
                }
            }
        }

        /// <summary>
        /// Maximum ray length used by HeightOffGround; anything farther than this counts as no
        /// ground.
        /// </summary>
        private float heightOffGroundInf = 20f;
        /// <summary>
        /// Casts three rays down the board's local up axis, from the front truck, the rear truck
        /// and the rigidbody origin, and keeps the shortest hit. Each ray starts IsOnAirDis above
        /// its point, so a truck touching the ground reports about 0.1, not 0. If no ray hits
        /// within 20 units the result is positive infinity.
        /// </summary>
        public float HeightOffGround// if boarded
        {
            get {
                RaycastHit ThisHit;
                // Infinity is the "nothing hit yet" start value, so any real hit replaces it and
                // an all-miss stays infinite.
                float closestLen = float.PositiveInfinity;//max length of raycast
                if (Physics.Raycast(truckFront.position + truckFront.up * IsOnAirDis, -truckFront.up,
                    out ThisHit, heightOffGroundInf, groundsAgainst, QueryTriggerInteraction.Ignore))
                {
                    if (ThisHit.distance < closestLen)
                    {
                        closestLen = ThisHit.distance;
                    }
                }
                if (Physics.Raycast(truckRear.position + truckRear.up * IsOnAirDis, -truckRear.up,
                    out ThisHit, heightOffGroundInf, groundsAgainst, QueryTriggerInteraction.Ignore))
                {
                    if (ThisHit.distance < closestLen)
                    {
                        closestLen = ThisHit.distance;
                    }
                }
                if (Physics.Raycast(RigidBody.transform.position + RigidBody.transform.up * IsOnAirDis, -RigidBody.transform.up,
                    out ThisHit, heightOffGroundInf, groundsAgainst, QueryTriggerInteraction.Ignore))
                {
                    if (ThisHit.distance < closestLen)
                    {
                        closestLen = ThisHit.distance;
                    }
                }
                return closestLen;
            }
        }
        /// <summary>
        /// Fixed 0.1 offset shared by HeightOffGround, IsOnAir and IsGroundedOn: rays start this
        /// far above a point and, where used, run twice this length, reaching about 0.1 below it.
        /// </summary>
        public float IsOnAirDis
        {
            get {
                return 0.1f;
            }
        } //how far up from the bottom of the trucks/deck to check for ground when checking if we're in the air,
          //   and roughly how low we have to be for the trucks to be "on the ground"

        public bool IsOnAir
        {
            // A running grind or lip always counts as not airborne. Otherwise the board is
            // airborne only when no wheel reports grounded and none of the three 0.2-long rays
            // hits the ground layers. Trigger colliders are ignored.
            get
            {
                if (Trick != null)
                {
                    if (Trick.IsPlayingGrind())
                    {
                        return false;
                    }
                    if (Trick.IsPlayingLip())
                    {
                        return false;
                    }
                }
                return !(wheelFrontLeft.IsGrounded || 
                    wheelFrontRight.IsGrounded ||
                    wheelRearLeft.IsGrounded ||
                    wheelRearRight.IsGrounded ||
                    Physics.Raycast(truckFront.position + truckFront.up * IsOnAirDis, -truckFront.up,
                                    IsOnAirDis * 2, groundsAgainst, QueryTriggerInteraction.Ignore) ||
                    Physics.Raycast(truckRear.position + truckRear.up * IsOnAirDis, -truckRear.up,
                                    IsOnAirDis * 2, groundsAgainst, QueryTriggerInteraction.Ignore) ||
                    Physics.Raycast(RigidBody.transform.position + RigidBody.transform.up * IsOnAirDis, -RigidBody.transform.up,
                                    IsOnAirDis * 2, groundsAgainst, QueryTriggerInteraction.Ignore));
            }
        }

        /// <summary>
        /// Tests the same sources as IsOnAir but reports the first hit found, in order: four
        /// wheels, front truck ray, rear truck ray, body ray. The hit therefore comes from the
        /// earliest source that touches ground, not the nearest one.
        /// </summary>
        public bool IsGroundedOn(out RaycastHit firstHitFound)// which collider are we on?
        {
            //if we're playing a grind or a lip, we count as grounded
            if (Trick.IsPlayingGrind() || Trick.IsPlayingLip())
            {
                // During a grind or lip the result is true but the hit is a default RaycastHit
                // with no collider, so callers reading firstHitFound.collider must handle null.
                firstHitFound = new RaycastHit();
                return true;
            }

            //wheel raycasts are computationally cheapest
            if (wheelFrontLeft.IsGroundedOn(out firstHitFound))
            {
                return true;
            }
            if (wheelFrontRight.IsGroundedOn(out firstHitFound))
            {
                return true;
            }
            if (wheelRearLeft.IsGroundedOn(out firstHitFound))
            {
                return true;
            }
            if (wheelRearRight.IsGroundedOn(out firstHitFound))
            {
                return true;
            }

            //now look from the truck raycast origins and check for ground just in case the wheels aren't long
            // enough or they're obstructed (we don't have WheelRaycats for trucks)
            if (Physics.Raycast(truckFront.position + truckFront.up * IsOnAirDis, -truckFront.up,
                                out firstHitFound, IsOnAirDis * 2, groundsAgainst, QueryTriggerInteraction.Ignore))
            {
                return true;
            }
            if (Physics.Raycast(truckRear.position + truckRear.up * IsOnAirDis, -truckRear.up,
                                out firstHitFound, IsOnAirDis * 2, groundsAgainst, QueryTriggerInteraction.Ignore))
            {
                return true;
            }

            //finally look from the rigidbody, that's probably just overkill, but eh
            if (Physics.Raycast(RigidBody.transform.position + RigidBody.transform.up * IsOnAirDis, -RigidBody.transform.up,
                                out firstHitFound, IsOnAirDis * 2, groundsAgainst, QueryTriggerInteraction.Ignore))
            {
                return true;
            }
            // Reached only when every source missed; the out value is reset so it never carries a
            // hit from a failed probe.
            firstHitFound = new RaycastHit();
            return false;
        }


        /// <summary>
        /// True only when all four wheels report grounded; one lifted wheel, for example in a
        /// manual, makes it false.
        /// </summary>
        public bool AllWheelsGrounded
        {
            get
            {
                if (!wheelFrontLeft.IsGrounded)
                {
                    return false;
                }
                if (!wheelFrontRight.IsGrounded)
                {
                    return false;
                }
                if (!wheelRearLeft.IsGrounded)
                {
                    return false;
                }
                if (!wheelRearRight.IsGrounded)
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Length of the single downward ray per truck used by the two relative-truck air checks;
        /// unlike IsOnAir these rays start at the truck point itself, with no upward offset.
        /// </summary>
        public float IsTruckOnAirDis = 0.2f;
        /// <summary>
        /// Only a grind forces "not on air" here; during a lip the ray still decides, unlike
        /// IsOnAir. Which physical truck is tested flips with RollingBackward through
        /// RelativeFrontTruck.
        /// </summary>
        public bool IsRelativeFrontTruckOnAir
        {
            get {
                if (Trick != null)
                {
                    if (Trick.IsPlayingGrind())
                    {
                        return false;
                    }
                }
                return !Physics.Raycast(RelativeFrontTruck.position, -RelativeFrontTruck.up, IsTruckOnAirDis, groundsAgainst, QueryTriggerInteraction.Ignore);
            }
        }
        public bool IsRelativeRearTruckOnAir
        { 
            get {
                if (Trick != null)
                {
                    if (Trick.IsPlayingGrind())
                    {
                        return false;
                    }
                }
                return !Physics.Raycast(RelativeRearTruck.position, -RelativeRearTruck.up, IsTruckOnAirDis, groundsAgainst, QueryTriggerInteraction.Ignore);
            }
        }

        /// <summary>
        /// Checks for geometry just above the deck, for example a ledge the board has slid under.
        /// Four points sit at ±0.25 along the board's forward and ±0.07 along its right, and a ray
        /// of length 0.45 goes up from each. Any hit on the ground layers counts as obstructed.
        /// </summary>
        const float IsDeckObstructedHeight = 0.45f; //max distance we're checking to be obstructed, measured up from the deck
        public bool IsDeckObstructed
        {
            get {
                Vector3 leftCorner = rigidBody.position + rigidBody.transform.forward * IsDeckObstructedHalfLength + rigidBody.transform.right * IsDeckObstructedHalfWidth;
                Vector3 rightCorner = rigidBody.position + rigidBody.transform.forward * IsDeckObstructedHalfLength - rigidBody.transform.right * IsDeckObstructedHalfWidth;
                Vector3 frontCorner = rigidBody.position - rigidBody.transform.forward * IsDeckObstructedHalfLength + rigidBody.transform.right * IsDeckObstructedHalfWidth;
                Vector3 backCorner = rigidBody.position - rigidBody.transform.forward * IsDeckObstructedHalfLength - rigidBody.transform.right * IsDeckObstructedHalfWidth;
                Vector3 upDir = rigidBody.transform.up;
                // A dot above 0.1 means the deck's up is within about 84 degrees of world up; in
                // that case straight world up is used. A board nearer upside down keeps its own up
                // axis.
                if (Vector3.Dot(rigidBody.transform.up, Vector3.up) > IsDeckObstructedHeightMinDot)// only use the world up when the board is right-side up
                {
                    upDir = Vector3.up;
                }
                return Physics.Raycast(leftCorner, upDir, IsDeckObstructedHeight, groundsAgainst, QueryTriggerInteraction.Ignore) ||
                    Physics.Raycast(rightCorner, upDir, IsDeckObstructedHeight, groundsAgainst, QueryTriggerInteraction.Ignore) ||
                    Physics.Raycast(frontCorner, upDir, IsDeckObstructedHeight, groundsAgainst, QueryTriggerInteraction.Ignore) ||
                    Physics.Raycast(backCorner, upDir, IsDeckObstructedHeight, groundsAgainst, QueryTriggerInteraction.Ignore);
            }
        }
        const float IsDeckObstructedHeightMinDot = 0.1f;      //checking if the world up is so close to the deck's up
        const float IsDeckObstructedHalfWidth = 0.07f;       //that we shouldn't bother using the deck's increasingly
        const float IsDeckObstructedHalfLength = 0.25f;     //weird local-vectors

        /// <summary>
        /// Uses the absolute dot with the front truck's right axis, so both sides count. The
        /// default 0.95 accepts directions within about 18 degrees of the axle line. dir should be
        /// unit length, or the cutoff no longer matches an angle.
        /// </summary>
        public bool IsSideOnToDirection(Vector3 dir, float dotCutoff = 0.95f)
        {
            if (Mathf.Abs(Vector3.Dot(dir, RelativeFrontTruck.right)) > dotCutoff)
            {
                return true;
            }
            return false;
        }

        public float IsScrapingSidesDis = 0.2f; //max length of the raycasts we use to check if we're scraping the sides
        /// <summary>
        /// Casts left and right along each relative truck's right axis, four rays of
        /// IsScrapingSidesDis, and is true if any hits. It is false during a grind so rail contact
        /// is not reported as scraping.
        /// </summary>
        public bool IsScrapingSides
        {
            get {
                if (Trick != null)
                {
                    if (Trick.IsPlayingGrind())
                    {
                        return false;
                    }
                }
                return Physics.Raycast(RelativeFrontTruck.position, RelativeFrontTruck.right, IsScrapingSidesDis, groundsAgainst, QueryTriggerInteraction.Ignore) ||
                        Physics.Raycast(RelativeFrontTruck.position, -RelativeFrontTruck.right, IsScrapingSidesDis, groundsAgainst, QueryTriggerInteraction.Ignore) ||
                        Physics.Raycast(RelativeRearTruck.position, RelativeRearTruck.right, IsScrapingSidesDis, groundsAgainst, QueryTriggerInteraction.Ignore) ||
                        Physics.Raycast(RelativeRearTruck.position, -RelativeRearTruck.right, IsScrapingSidesDis, groundsAgainst, QueryTriggerInteraction.Ignore);
            }
        }

        /// <summary>
        /// Written only by IsScrapingNoseTail. When several rays hit, the later one wins, in the
        /// order nose right, nose left, tail right, tail left. When none hit, the previous value is
        /// kept.
        /// </summary>
        public RaycastHit LastScrapeHit
        {
            get; private set;
        }
        public float IsScrapingNoseTailDis = 0.4f; //max length of the raycasts we use to check if we're scraping nose or tail
        /// <summary>
        /// Starts four rays offset 0.2 to each side of the two relative trucks, reusing
        /// IsScrapingSidesDis as the offset. Each ray runs 0.4 along that truck's own forward axis.
        /// Reading this property also updates LastScrapeHit, so it has a side effect.
        /// </summary>
        public bool IsScrapingNoseTail
        {
            get {
                if (Trick != null)
                {
                    if (Trick.IsPlayingGrind())
                    {
                        return false;
                    }
                }
                RaycastHit dummyHit = new RaycastHit();
                bool noseRight = Physics.Raycast(RelativeFrontTruck.position + RelativeFrontTruck.right * IsScrapingSidesDis,
                                                                                     RelativeFrontTruck.forward, out dummyHit,
                                                                                     IsScrapingNoseTailDis, groundsAgainst, QueryTriggerInteraction.Ignore);
                if (noseRight)
                {
                    LastScrapeHit = dummyHit;
                }
                bool noseLeft = Physics.Raycast(RelativeFrontTruck.position - RelativeFrontTruck.right * IsScrapingSidesDis,
                                                                                RelativeFrontTruck.forward, out dummyHit,
                                                                                IsScrapingNoseTailDis, groundsAgainst, QueryTriggerInteraction.Ignore);
                if (noseLeft)
                {
                    LastScrapeHit = dummyHit;
                }
                bool tailRight = Physics.Raycast(RelativeRearTruck.position + RelativeRearTruck.right * IsScrapingSidesDis,
                                                                               RelativeRearTruck.forward, out dummyHit,
                                                                               IsScrapingNoseTailDis, groundsAgainst, QueryTriggerInteraction.Ignore);
                if (tailRight)
                {
                    LastScrapeHit = dummyHit;
                }
                bool tailLeft = Physics.Raycast(RelativeRearTruck.position - RelativeRearTruck.right * IsScrapingSidesDis,
                                                                              RelativeRearTruck.forward, out dummyHit,
                                                                              IsScrapingNoseTailDis, groundsAgainst, QueryTriggerInteraction.Ignore);
                if (tailLeft)
                {
                    LastScrapeHit = dummyHit;
                }

                return noseRight || noseLeft || tailRight || tailLeft;
            }
        }

        /// <summary>
        /// The one layer mask used by every ground, scrape and obstruction raycast in this class.
        /// </summary>
        [Header("Collisions")]
        [SerializeField]
        LayerMask groundsAgainst;
        public LayerMask GroundsAgainst
        {
            get { return groundsAgainst; }
        }
        #endregion

        #region Mounting / Bailing / Resetting
        /// <summary>
        /// Set from Time.timeSinceLevelLoad inside Bail, so it resets meaning on each level load.
        /// </summary>
        public float LastBailedTime
        {
            get; private set;
        }
        /// <summary>
        /// True from Bail until MountBoard; GetBackUp does nothing while it is false, and Teleport
        /// remounts when it is true.
        /// </summary>
        public bool RiderBailed
        {
            get;
            private set;
        }

        /// <summary>
        /// Fade duration handed to UIManager.FadeAndThenDoThis before each reset teleport.
        /// </summary>
        const float FadeLengthDuringReset = 0.35f;
        /// <summary>
        /// Popup and sound identifiers passed to UIManager and SoundManager when a reset point is
        /// saved loudly.
        /// </summary>
        const string ResetSavedLocID = "popup_reset_saved";
        const string ResetSavedSoundID = "bonus";
        void Awake()
        {

        }
        /// <summary>
        /// Checks the backing field, not Trick, so destroying a board that never used tricks does
        /// not create a PlayTrick just to clean it up.
        /// </summary>
        void OnDestroy()
        {
            if (trick != null)
            {
                Trick.Cleanup();
            }
        }

        //try to lip the nearest lippable, prioritize it over grinding
        public bool AttemptToLipOrGrind()
        {
            // Lips take priority: the grind search only runs when AttemptToLip returns false, and
            // the result is whichever attempt ran last.
            bool success = false;
            success = AttemptToLip();
            if (!success)
            {
                success = AttemptToGrind();
            }

            return success;
        }
        //Attempt to grind the nearest grindable element
        public bool AttemptToGrind()
        {
            // Returns false at once when no grindable is near enough, so no trick state changes.
            IGrindableElement curGrindable = ImportantStuff.TrickableElements.GetNearestGrindable(this);
            if (curGrindable == null)    //no grindables nearby to play!
            {
                return false;
            }

            //which grind do we play?

            //first get the dot product of our forward and the rail forward at the nearest
            //progression (this shows if we're 50/50 or a slide)
            Vector3 forwardVel = RigidBody.transform.forward * Movement.ForwardScalar;
            // railDot compares the board's forward, scaled by Movement.ForwardScalar, with the
            // rail's direction at the progression obtained from the board's velocity. The cutoffs
            // below compare Mathf.Abs(railDot) with cosines, so riding either way along the rail
            // gives the same choice.
            float railDot = Vector3.Dot(forwardVel, curGrindable.ProgressionToWorldDirection(curGrindable.GetNearestGrindProgression(
                                                                                                RigidBody.velocity)));

            //then, seeing if the nearest rail point is in front of or behind us
            Vector3 nearestRailPoint = curGrindable.GetNearestPointToElement(RigidBody.position);
            // Points from the nearest rail point to the board; its horizontal length decides
            // boardslide range, and its flat direction decides which face of a one-sided element
            // the board is on.
            Vector3 deltaToRail = RigidBody.position - nearestRailPoint;
            float railDist = deltaToRail.magnitude;
            Vector3 flatDeltaRail = deltaToRail;
            flatDeltaRail.y = 0;
            float flatRailDist = flatDeltaRail.magnitude;
            Vector3 railFlatDir = Vector3.zero;
            // railFlatDir stays zero when the board is almost straight above the rail point, and
            // the one-sided check below then sees a dot of 0 and does not refuse.
            if (flatRailDist > MathHelper.FMin)         //pretty sure this will never happen since
            {                                           //   we checked if we're under the obstacle
                railFlatDir = flatDeltaRail.normalized;
            }


            //Then, we can check which grind we should initiate based on these two dot products
            const float bslideCutoffDist = 0.15f;
            // Cosines of 45, 15 and 55 degrees. Within 0.15 horizontally a 50-50 needs under 45
            // degrees off the rail; farther out, more than 15 degrees off means a slide, and more
            // than 55 degrees means a nose or tail slide rather than crook or smith.
            const float fiftyCutoffDot = 0.7071068f;            //if we're within 45 degrees of 100%, we fifty
            const float noseslateCutoffDot = 0.9659258f;       //if we're more than 15 degrees off the rail, we
                                                                //   noseslide/tailslide or crook/smith
            const float crookCutoffDot = 0.5735764f;            //if we're more than 55 degrees off the rail, we noseslide/tailslide
            // Default name, kept when the board is farther than 0.15 from the rail and within 15
            // degrees of it; that case skips the alignment call.
            string toPlay = "50-50 Grind";
            // Example: board 0.3 horizontally from the rail at 30 degrees to it gives |railDot|
            // about 0.866, below 0.966, so the slide branch runs. Since 0.866 is not below 0.574
            // it becomes Crook or Smith, depending on which truck is nearer the rail.
            if (flatRailDist < bslideCutoffDist)                            //bslide
            {
                if (Mathf.Abs(railDot) > fiftyCutoffDot)                    //50-50
                {
                    toPlay = "50-50 Grind";
                    Movement.TryToAlignRelativeForwardToVelocity();
                }
                else
                {                                                           //bslide
                    toPlay = "Boardslide";
                }
            }
            else if (Mathf.Abs(railDot) < noseslateCutoffDot)              //not fifty / not bslide
            {   
                // For a single-sided element, a negative dot between the rail-to-board direction
                // and the element's forward means the board is behind it, and the attempt fails
                // with no trick started.
                if (!curGrindable.IsElementTwoSided() && Vector3.Dot(railFlatDir, curGrindable.GetElementForwardAtPos(nearestRailPoint)) < 0)        
                {   //only allow 
                    return false;                                                               //   grinds from the front face
                }                                                                               //   if the element is
                                                                                                //   single-sided
                Movement.TryToAlignRelativeForwardToVelocity();
                bool playingNose = true;
                // Nose versus tail is decided by which relative truck is closer to the nearest
                // rail point; a tie keeps the nose.
                railDist = (RelativeFrontTruck.position - nearestRailPoint).magnitude;

                if ((RelativeRearTruck.position - nearestRailPoint).magnitude < railDist)
                {
                    playingNose = false;
                    railDist = float.NaN;
                }
                if (Mathf.Abs(railDot) < crookCutoffDot)                                         //noseslide/tailslide
                {
                    if (playingNose)
                    {
                        toPlay = "Noseslide";
                    }
                    else
                    {
                        toPlay = "Tailslide";
                    }
                }
                else                                                                            //crook/smith
                {
                    if (playingNose)
                    {
                        toPlay = "Crook";
                    }
                    else
                    {
                        toPlay = "Smith";
                    }
                }
            }
            // ForceStop runs only after PossibleToPlay accepts the new grind, so a rejected
            // attempt leaves any running trick untouched.
            if (Trick.PossibleToPlay(toPlay, curGrindable))
            {
                Trick.ForceStop();
                Trick.Play(toPlay, curGrindable);
                return true;
            }
            return false;   //leave the toPlay if statement to handle failures
        }

        //Attempt to lip the nearest lippable element
        public bool AttemptToLip()
        {
            // Same early exit as grinding: no nearby lippable means false and no state change.
            ILippableElement curLippable = ImportantStuff.TrickableElements.GetNearestLippable(this);
            if (curLippable == null)    //no lippables nearby to play!
            {
                return false;
            }

            //which lip do we play?
            Vector3 forwardVel = RigidBody.transform.forward * Movement.ForwardScalar;
            // Distances from the nearest lip point to each relative truck decide whether the nose
            // or the tail end is stalled.
            Vector3 nearestLipPoint = curLippable.GetNearestPointToElement(RigidBody.position);
            float nearestLipPointNoseDist = Vector3.Distance(nearestLipPoint, RelativeFrontTruck.position);
            float nearestLipPointTailDist = Vector3.Distance(nearestLipPoint, RelativeRearTruck.position);

            // upDot measures how vertical the scaled board forward is; it is only used in the
            // no-vert branch below.
            float upDot = Mathf.Abs(Vector3.Dot(forwardVel, Vector3.up));

            string toPlay = "Lip Nose Stall";
            // With a vert available, the truck nearer the lip picks the end, and the height of the
            // trucks picks stall versus blunt. Nose nearer with the nose truck higher gives "Lip
            // Nose Stall"; nose nearer with the nose truck lower or level gives "Lip Noseblunt".
            if (Movement.PotentialVert != null)
            {   //you need to commit to this
                if (nearestLipPointNoseDist < nearestLipPointTailDist)
                {   //NOSE BLUNT or NOSE STALL (no flips)  (when active, nose-forward positions gravity slighty overpower by 
                    //                                       vert upward forces)
                    if (RelativeFrontTruck.position.y > RelativeRearTruck.position.y)
                    {
                        toPlay = "Lip Nose Stall";
                    }
                    else
                    {
                        toPlay = "Lip Noseblunt";
                    }
                } else
                {   //TAIL BLUNT or TAIL STALL (no flips)  (when active, tail-forward positions gravity slighty overpower by 
                    //                                       vert upward forces)
                    if (RelativeRearTruck.position.y > RelativeFrontTruck.position.y)
                    {
                        toPlay = "Lip Tail Stall";
                    } else
                    {
                        toPlay = "Lip Blunt";
                    }
                }
            } else
            {   //LIP (no vert)
                // An upDot above 0.9 means the board points nearly straight up or down the
                // lippable, and the nearer truck alone picks the stall; ties go to the nose.
                if (upDot > 0.9f)       //moving forwards or backwards onto the lippable
                {   //You can make minor directional adjustments to the ApproachVector right before you lip when using the forward/back lips
                    //always NOSE STALL (no vert)      (when active, nose-forward positions gravity slighty overpome)
                    //always TAIL STALL (no vert)       (when active, tail-forward positions gravity slighty overpome)
                    if (nearestLipPointTailDist < nearestLipPointNoseDist)
                    {
                        toPlay = "Lip Tail Stall";
                    }
                    else
                    {
                        toPlay = "Lip Nose Stall";
                    }

                }
                else                    //sliding off of or onto the lippable
                {   //You can almost always make directional adjustments to the ApproachVector right before you lip
                    
                    // If horizontal velocity is zero, Normalize leaves a zero vector, both dot
                    // checks below are 0, and the two else branches give "Lip Nose Stall".
                    Vector3 flatVel = RigidBody.velocity;
                    flatVel.y = 0;
                    flatVel.Normalize();

                    Vector3 relBoardForward = RelativeFrontTruck.position - RelativeRearTruck.position;
                    relBoardForward.y = 0;
                    relBoardForward.Normalize();

                    // Direction from the body centre to the lip point; unlike the two vectors
                    // above, its vertical part is not removed before normalizing.
                    Vector3 flatToNose = nearestLipPoint - RigidBody.position;
                    flatToNose.Normalize();
                    if (Vector3.Dot(relBoardForward, flatVel) > 0)              //we're moving towards the nose truck
                    {
                        if (Vector3.Dot(flatToNose, flatVel) > 0)//nose truck is in front of us, use nose stall / noseblunt / nosegrind
                        {
                            toPlay = "Lip Nose Stall";
                        } else
                        {
                            toPlay = "Lip Tail Stall";
                        }
                    }
                    else                                                        //we're moving towards the tail truck
                    {
                        if (Vector3.Dot(flatToNose, flatVel) > 0)//nose truck is in front of us, use tail stall / blunt / grind
                        {
                            toPlay = "Lip Tail Stall";
                        }
                        else
                        {
                            toPlay = "Lip Nose Stall";
                        }
                    }
                }
            }
            // Lips are passed with a null grindable; as with grinds, the current trick is stopped
            // only once the lip is known to be playable.
            if (Trick.PossibleToPlay(toPlay, null, curLippable))
            {
                Trick.ForceStop();
                Trick.Play(toPlay, null, curLippable);
                return true;
            }

            return false;   //leave the toPlay if statement to handle failures
        }

        //Attempt to play the specified fliptrick
        public bool AttemptToFliptrick(string trickToPlay)
        {
            // Unlike grind and lip attempts this does not call ForceStop first, so whether a
            // fliptrick may start over a running trick is left entirely to PossibleToPlay.
            if (Trick.PossibleToPlay(trickToPlay))
            {
                Trick.Play(trickToPlay);
                return true;
            }
            return false;
        }
        //Attempt to play the specified grab
        public bool AttemptToGrab(string trickToPlay)
        {
            // Same gate as AttemptToFliptrick, only by a separate entry point for grabs.
            if (Trick.PossibleToPlay(trickToPlay))
            {
                Trick.Play(trickToPlay);
                return true;
            }
            return false;
        }

        // Apply a constant acceleration to the rigidbody, ignoring Mass
        public void ApplyAcceleration(Vector3 acceleration)
        {
            // The same acceleration goes to the deck and all four wheel bodies, so the separate
            // bodies speed up together instead of pulling apart at their joints or contacts.
            // ForceMode.Acceleration makes the result independent of each body's mass.
            RigidBody.AddForce(acceleration, ForceMode.Acceleration);
            WheelFrontLeft.OurRigidbody.AddForce(acceleration, ForceMode.Acceleration);
            WheelFrontRight.OurRigidbody.AddForce(acceleration, ForceMode.Acceleration);
            WheelRearLeft.OurRigidbody.AddForce(acceleration, ForceMode.Acceleration);
            WheelRearRight.OurRigidbody.AddForce(acceleration, ForceMode.Acceleration);
        }
        // Apply an instantaneous velocity change to the rigidbody, ignoring Mass
        public void ApplyVelocityChange(Vector3 velocityChange)
        {
            // VelocityChange adds the full vector to every body's velocity in one step, mass
            // ignored, keeping wheels and deck matched like ApplyAcceleration.
            RigidBody.AddForce(velocityChange, ForceMode.VelocityChange);
            WheelFrontLeft.OurRigidbody.AddForce(velocityChange, ForceMode.VelocityChange);
            WheelFrontRight.OurRigidbody.AddForce(velocityChange, ForceMode.VelocityChange);
            WheelRearLeft.OurRigidbody.AddForce(velocityChange, ForceMode.VelocityChange);
            WheelRearRight.OurRigidbody.AddForce(velocityChange, ForceMode.VelocityChange);
        }


        /// <summary>
        /// MovePosition and MoveRotation take effect on the next physics step; each wheel is told
        /// the target pose at once so it can follow the deck.
        /// </summary>
        public void MoveTo(Vector3 pos, Quaternion rot)
        {
            RigidBody.MovePosition(pos);
            RigidBody.MoveRotation(rot);

            WheelFrontLeft.BoardForciblyMoved(pos, rot);
            WheelFrontRight.BoardForciblyMoved(pos, rot);
            WheelRearLeft.BoardForciblyMoved(pos, rot);
            WheelRearRight.BoardForciblyMoved(pos, rot);
        }

        /// <summary>
        /// Keeps the deck's current position and tells every wheel the new rotation around it.
        /// </summary>
        public void RotateTo(Quaternion rot)
        {
            RigidBody.MoveRotation(rot);

            WheelFrontLeft.BoardForciblyMoved(RigidBody.position, rot);
            WheelFrontRight.BoardForciblyMoved(RigidBody.position, rot);
            WheelRearLeft.BoardForciblyMoved(RigidBody.position, rot);
            WheelRearRight.BoardForciblyMoved(RigidBody.position, rot);
        }

        /// <summary>
        /// Coroutines started here run on this component, so their lifetime follows this board's
        /// GameObject rather than the caller's.
        /// </summary>
        public Coroutine StartAsync(IEnumerator coroutine)
        {
            return StartCoroutine(coroutine);
        }
        public void StopAsync(Coroutine coroutine)
        {
            StopCoroutine(coroutine);
        }
        public void StopTrickCoroutine()
        {
            
        }

        /// <summary>
        /// Ends any trick hard, then detaches the rider at the BailHere pose and hands it to
        /// physics. The crash spheres are switched on, the crash body inherits the board's velocity
        /// and spin, and it gets one upward push. Finally the rider is flagged bailed, the combo is
        /// cleared and the time recorded.
        /// </summary>
        public void Bail()
        {
            Trick.ForceHardStop();

            // The pose is captured before the rider's transform changes, so later edits to the
            // rider cannot alter the values used.
            Vector3 newPos = rider.BailHere.position;
            Quaternion newRot = rider.BailHere.rotation;

            // Unparenting lets the rider move freely as its own physics body instead of following
            // the deck.
            rider.transform.parent = null;
            rider.transform.position = newPos;
            rider.transform.rotation = newRot;
            if (rider.CrashGeoms != null)
            {
                foreach (SphereCollider cur in rider.CrashGeoms)
                {
                    cur.enabled = true;
                }
            }
            if (rider.CrashBody != null)
            {
                rider.CrashBody.isKinematic = false;
                rider.CrashBody.interpolation = RigidbodyInterpolation.Interpolate;
                rider.CrashBody.collisionDetectionMode = CollisionDetectionMode.Continuous;
                // Copying the board's velocities keeps the rider's momentum, so a fast bail
                // carries the body forward.
                rider.CrashBody.velocity = rigidBody.velocity;
                rider.CrashBody.angularVelocity = rigidBody.angularVelocity;
            }

            // Like the block above, this line checks CrashBody for null.
            if (rider.CrashBody != null)
            {
                // An Acceleration force applied once only acts for one physics step: for example a
                // CrashBounce of 100 with a 0.02 fixed step adds 2 units per second upward.
                rider.CrashBody.AddForce(Vector3.up * rider.CrashBounce, ForceMode.Acceleration);
            }

            RiderBailed = true;

            Combo.ClearComboHistory();

            LastBailedTime = Time.timeSinceLevelLoad;

        }

        /// <summary>
        /// Only acts after a bail. In an area-denial zone that forbids standing up it routes to
        /// TeleportToResetPosition, passing NoGettingUp, which is true there, as
        /// gettingUpWasBlocked. Otherwise it teleports to the rider's get-up pose with that pose's
        /// orientation flags.
        /// </summary>
        public void GetBackUp()
        {
            if (!RiderBailed)
            {
                return;
            }

            if (Rider.CurAreaDenial != null && Rider.CurAreaDenial.NoGettingUp)
            {
                TeleportToResetPosition(Rider.CurAreaDenial.NoGettingUp, Rider.CurAreaDenial.InstantReset);
                return;
            }

            Teleport(Rider.GetBackUpHere.position, Rider.GetBackUpHere.rotation, Rider.GetBackUpHereBackwardsOnBoard, Rider.GetBackUpHereRollingBackwards);
        }

        /// <summary>
        /// Reverses Bail: the rider is reparented to the deck with zero local offset, rotation and
        /// unit scale. The crash spheres are switched off, and the crash body's velocities are
        /// cleared before it is made kinematic again.
        /// </summary>
        public void MountBoard()
        {
            rider.transform.parent = rigidBody.gameObject.transform;
            rider.transform.localPosition = Vector3.zero;
            rider.transform.localRotation = Quaternion.identity;
            rider.transform.localScale = Vector3.one;
            if (rider.CrashGeoms != null)
            {
                foreach (SphereCollider cur in rider.CrashGeoms)
                {
                    cur.enabled = false;
                }
            }
            if (rider.CrashBody != null)
            {
                rider.CrashBody.velocity = Vector3.zero;
                rider.CrashBody.angularVelocity = Vector3.zero;
                rider.CrashBody.collisionDetectionMode = CollisionDetectionMode.Discrete;
                rider.CrashBody.interpolation = RigidbodyInterpolation.None;
                rider.CrashBody.isKinematic = true;
            }

            RiderBailed = false;
        }

        /// <summary>
        /// Does nothing if Movement or RigidBody is missing. The order matters:
        /// ResetWheelsToUnderBoard reads RigidBody.position, so the pose must be set first.
        /// ResetWheelVelocityToBoard copies the board's velocity, so that velocity must already be
        /// zeroed.
        /// </summary>
        public void Teleport(Vector3 pos, Quaternion rot, bool backwardsOnBoard = false, bool rollingBackwards = false)
        {
            if (Movement == null || RigidBody == null)
            {
                return;
            }
            Movement.ResetMovement();
            if (Trick.IsBusy())
            {
                Trick.ForceHardStop();
            }

            //move parentless board to the reset position
            RigidBody.position = pos;
            RigidBody.rotation = rot;
            rigidBody.gameObject.transform.position = pos;
            rigidBody.gameObject.transform.rotation = rot;
            ResetWheelsToUnderBoard();

            //zero out velocity
            RigidBody.velocity = Vector3.zero;
            RigidBody.angularVelocity = Vector3.zero;
            ResetWheelVelocityToBoard();

            // Apply our backwards-ness
            Rider.SetBackwardsOnBoard(backwardsOnBoard);
            // Orientation flags are applied after the physics reset, then the rider is remounted
            // if bailed, and the camera is told last so it sees the final pose.
            Movement.RetainForwardUntilStable();
            Movement.SetRollingBackward(rollingBackwards);

            // Remount
            if (RiderBailed)
            {
                MountBoard();
            }

            SkateCamera.SkateboardTeleported();
        }

        /// <summary>
        /// Vector3.zero marks "nothing saved": TeleportToResetPosition checks it with IsNearZero,
        /// so a point saved at the world origin is treated as unset.
        /// </summary>
        Vector3 savedResetPos = Vector3.zero;
        Quaternion savedResetRot;
        bool savedBackwardsOnBoard;
        bool savedRollingBackwards;
        /// <summary>
        /// Copies the rider's current get-up pose and its orientation flags as the custom reset
        /// point. silent skips the sound, the popup shown with a 3f duration, and the mission
        /// notification, but still saves.
        /// </summary>
        public void SaveResetPosition(bool silent=false)
        {
            if (!silent)
            {
                SoundManager.PlaySoundGroup(ResetSavedSoundID, SoundManager.SoundCategories.FX, SoundManager.SoundEmitters.PC, RigidBody.transform);
                UIManager.ShowPopupWindow(ResetSavedLocID, 3f);
            }

            savedResetPos = Rider.GetBackUpHere.position;
            savedResetRot = Rider.GetBackUpHere.rotation;
            savedBackwardsOnBoard = Rider.GetBackUpHereBackwardsOnBoard;
            savedRollingBackwards = Rider.GetBackUpHereRollingBackwards;

            if (!silent)
            {
                MissionManager.ResetPointSetDuringMission();
            }
        }

        /// <summary>
        /// Priority order: an active mission without custom resets first, then the cycling-teleport
        /// cheat, then nearest reset when reset by a denial zone or nothing is saved, and finally
        /// the saved pose. Teleports run in a callback after the fade, but
        /// MissionManager.ResetDuringMission runs at once, before the board moves.
        /// </summary>
        public void TeleportToResetPosition(bool gettingUpWasBlocked=false, bool resetByDenialZone=false)
        {
            //overwrite where we want to teleport to if there's a mission going on
            if (MissionManager.MissionActive && !MissionManager.CurMissionAllowsCustomResets())
            {
                // Read before the fade; the lambda below reads its position and rotation only when
                // the fade callback runs.
                Transform missionResetPos = MissionManager.GetCurMissionResetPoint();
                if (OptionsManager.Cheats_CyclingTeleport)
                {
                    ResetPosition.ResetToNearestThenCycle(this);
                }
                else if (gettingUpWasBlocked && !resetByDenialZone)
                {
                    UIManager.FadeAndThenDoThis(() => ResetPosition.ResetToNearest(this), FadeLengthDuringReset);
                }
                else
                {
                    UIManager.FadeAndThenDoThis(() => Teleport(missionResetPos.position, missionResetPos.rotation), FadeLengthDuringReset);
                }
                
            }
            else if (OptionsManager.Cheats_CyclingTeleport)
            {
                ResetPosition.ResetToNearestThenCycle(this);
            }
            else if (resetByDenialZone || MathHelper.IsNearZero(savedResetPos))
            {
                UIManager.FadeAndThenDoThis(() => ResetPosition.ResetToNearest(this), FadeLengthDuringReset);
            } else
            {
                UIManager.FadeAndThenDoThis(() => Teleport(savedResetPos, savedResetRot, savedBackwardsOnBoard, savedRollingBackwards), FadeLengthDuringReset);
            }

            MissionManager.ResetDuringMission();
        }


        /// <summary>
        /// If any wheel reference is missing, no wheel is moved. Otherwise each wheel is placed
        /// relative to the deck's current Rigidbody pose, so call this after the deck has been
        /// positioned.
        /// </summary>
        public void ResetWheelsToUnderBoard()
        {
            if (wheelFrontLeft == null || wheelFrontRight == null ||
                wheelRearLeft == null || wheelRearRight == null)
            {
                return;
            }
            wheelFrontLeft.BoardTeleported(RigidBody.position, RigidBody.rotation);
            wheelFrontRight.BoardTeleported(RigidBody.position, RigidBody.rotation);
            wheelRearLeft.BoardTeleported(RigidBody.position, RigidBody.rotation);
            wheelRearRight.BoardTeleported(RigidBody.position, RigidBody.rotation);
        }
        /// <summary>
        /// Wheels receive the deck's linear velocity but lose any spin; like the method above it is
        /// all or nothing when a wheel is missing.
        /// </summary>
        public void ResetWheelVelocityToBoard()
        {
            if (wheelFrontLeft == null || wheelFrontRight == null ||
                wheelRearLeft == null || wheelRearRight == null)
            {
                return;
            }
            wheelFrontLeft.Velocity = RigidBody.velocity;
            wheelFrontLeft.AngularVelocity = Vector3.zero;

            wheelFrontRight.Velocity = RigidBody.velocity;
            wheelFrontRight.AngularVelocity = Vector3.zero;

            wheelRearLeft.Velocity = RigidBody.velocity;
            wheelRearLeft.AngularVelocity = Vector3.zero;

            wheelRearRight.Velocity = RigidBody.velocity;
            wheelRearRight.AngularVelocity = Vector3.zero;
        }

        /// <summary>
        /// Also clears wheel spin, because ResetWheelVelocityToBoard always zeroes wheel angular
        /// velocity.
        /// </summary>
        public void SetVelocity(Vector3 newVel)
        {
            RigidBody.velocity = newVel;
            ResetWheelVelocityToBoard();
        }
        /// <summary>
        /// Only the deck receives the new angular velocity; the wheels get the deck's linear
        /// velocity and zero spin.
        /// </summary>
        public void SetAngularVelocity(Vector3 newAngularVel)
        {
            RigidBody.angularVelocity = newAngularVel;
            ResetWheelVelocityToBoard();
        }

        public bool IsKinematic()
        {
            return RigidBody.isKinematic;
        }

        /// <summary>
        /// The order differs on purpose: the collision mode goes to Discrete before the body turns
        /// kinematic, and back to Continuous only after it stops being kinematic. No body is ever
        /// kinematic while set to Continuous. Deck and all four wheels always switch together.
        /// </summary>
        public void SetKinematic(bool isKinematic)
        {
            if (isKinematic == true)
            {
                RigidBody.collisionDetectionMode = CollisionDetectionMode.Discrete;
                RigidBody.isKinematic = true;
                WheelFrontLeft.CollisionType = CollisionDetectionMode.Discrete;
                WheelFrontLeft.IsKinematic = true;
                WheelFrontRight.CollisionType = CollisionDetectionMode.Discrete;
                WheelFrontRight.IsKinematic = true;
                WheelRearLeft.CollisionType = CollisionDetectionMode.Discrete;
                WheelRearLeft.IsKinematic = true;
                WheelRearRight.CollisionType = CollisionDetectionMode.Discrete;
                WheelRearRight.IsKinematic = true;
            }
            else
            {
                RigidBody.isKinematic = false;
                RigidBody.collisionDetectionMode = CollisionDetectionMode.Continuous;
                WheelFrontLeft.IsKinematic = false;
                WheelFrontLeft.CollisionType = CollisionDetectionMode.Continuous;
                WheelFrontRight.IsKinematic = false;
                WheelFrontRight.CollisionType = CollisionDetectionMode.Continuous;
                WheelRearLeft.IsKinematic = false;
                WheelRearLeft.CollisionType = CollisionDetectionMode.Continuous;
                WheelRearRight.IsKinematic = false;
                WheelRearRight.CollisionType = CollisionDetectionMode.Continuous;
            }
        }
        #endregion Mounting / Bailing / Resetting

        #region Wheels / Trucks / Feet

        /// <summary>
        /// Each wheel is an ApplyAnisotropicFriction component with its own rigidbody; force,
        /// velocity, teleport and kinematic calls in this class always touch all four.
        /// </summary>
        [Header("Wheels")]
        [SerializeField]
        ApplyAnisotropicFriction wheelFrontRight;
        public ApplyAnisotropicFriction WheelFrontRight
        {
            get { return wheelFrontRight; }
        }
        [SerializeField]
        ApplyAnisotropicFriction wheelFrontLeft;
        public ApplyAnisotropicFriction WheelFrontLeft
        {
            get { return wheelFrontLeft; }
        }
        [SerializeField]
        ApplyAnisotropicFriction wheelRearRight;
        public ApplyAnisotropicFriction WheelRearRight
        {
            get { return wheelRearRight; }
        }
        [SerializeField]
        ApplyAnisotropicFriction wheelRearLeft;
        public ApplyAnisotropicFriction WheelRearLeft
        {
            get { return wheelRearLeft; }
        }
        /// <summary>
        /// Truck transforms serve as origins for ground, air and scrape raycasts;
        /// RelativeFrontTruck and RelativeRearTruck choose between them by travel direction.
        /// </summary>
        [SerializeField]
        private Transform truckRear;
        public Transform TruckRear
        {
            get { return truckRear; }
        }
        [SerializeField]
        private Transform truckFront;
        public Transform TruckFront
        {
            get { return truckFront; }
        }


        /// <summary>
        /// Regular-stance foot targets, then goofy ones; the goofy four default to null, and
        /// GetFootPosition returns null for them when they are left unassigned.
        /// </summary>
        [Header("Feets")]
        [SerializeField]
        Transform footNose;
        [SerializeField]
        Transform footFront;
        [SerializeField]
        Transform footBack;
        [SerializeField]
        Transform footTail;
        [SerializeField]
        Transform footNoseGoofy = null;
        [SerializeField]
        Transform footFrontGoofy = null;
        [SerializeField]
        Transform footBackGoofy = null;
        [SerializeField]
        Transform footTailGoofy = null;

        /// <summary>
        /// The truck that leads in the current travel direction: the physical front truck normally,
        /// the rear one while rolling backward.
        /// </summary>
        public Transform RelativeFrontTruck
        {
            get {
                if (!Movement.RollingBackward)
                {
                    return TruckFront;
                }
                else
                {
                    return TruckRear;
                }
            }
        }
        public Transform RelativeRearTruck
        {
            get {
                if (!Movement.RollingBackward)
                {
                    return TruckRear;
                }
                else
                {
                    return TruckFront;
                }
            }
        }

        /// <summary>
        /// Stance is the rider's goofy flag, flipped when standing backwards on the board; rolling
        /// backward then mirrors the ends, so Nose↔Tail and Front↔Back. Example: regular rider,
        /// backwards on board, rolling backward, asking for Front gives footBackGoofy. An enum
        /// value outside the four cases returns null.
        /// </summary>
        public Transform GetFootPosition(FootPositions footPosition)
        {
            bool backwards = Movement.RollingBackward;
            bool goofy = rider.goofyStance;
            if (rider.BackwardsOnBoard)
            {
                goofy = !goofy;
            }
            if (!backwards)
            {
                if (!goofy)
                {                //normalStance     forwards
                    if (footPosition == FootPositions.Nose)
                    {
                        return footNose;
                    }
                    else if (footPosition == FootPositions.Front)
                    {
                        return footFront;
                    }
                    else if (footPosition == FootPositions.Back)
                    {
                        return footBack;
                    }
                    else if (footPosition == FootPositions.Tail)
                    {
                        return footTail;
                    }
                }
                else
                {                //goofyStandance   forwards
                    if (footPosition == FootPositions.Nose)
                    {
                        return footNoseGoofy;
                    }
                    else if (footPosition == FootPositions.Front)
                    {
                        return footFrontGoofy;
                    }
                    else if (footPosition == FootPositions.Back)
                    {
                        return footBackGoofy;
                    }
                    else if (footPosition == FootPositions.Tail)
                    {
                        return footTailGoofy;
                    }
                }
            }
            else
            {
                if (!goofy)
                {                //normalStance     backward
                    if (footPosition == FootPositions.Nose)
                    {
                        return footTail;
                    }
                    else if (footPosition == FootPositions.Front)
                    {
                        return footBack;
                    }
                    else if (footPosition == FootPositions.Back)
                    {
                        return footFront;
                    }
                    else if (footPosition == FootPositions.Tail)
                    {
                        return footNose;
                    }
                }
                else
                {                //goofyStandance   backward
                    if (footPosition == FootPositions.Nose)
                    {
                        return footTailGoofy;
                    }
                    else if (footPosition == FootPositions.Front)
                    {
                        return footBackGoofy;
                    }
                    else if (footPosition == FootPositions.Back)
                    {
                        return footFrontGoofy;
                    }
                    else if (footPosition == FootPositions.Tail)
                    {
                        return footNoseGoofy;
                    }
                }
            }
            return null;
        }
        #endregion Wheels / Trucks / Feet
    }
}
