/*
 * Drives a skateboard rigidbody every frame and physics step. It turns the rider's stick input
 * into a target speed, steering and twist torque, detects bails, runs a balance minigame, holds
 * the board to vertical ramp planes while airborne, and plays wheel, grind and landing sounds.
 * Update does frame-timed bookkeeping: push and brake targets, bail checks, balance drift, audio
 * and trick stats. FixedUpdate reads the inputs, smooths velocity and applies every force, so
 * Update works with input values read at the latest physics step. Both loops share curTargetSpeed,
 * curBonusPushToSpeed and forwardScalar, which becomes -1 when the board rolls tail first and
 * mirrors steering, twist and applied forces. Trigger callbacks fill nextVert, curVert and
 * curRamp, and the public transfer and ollie methods move the board between those zones.
 */
using MiveNix;
using Rewired;
using Skatebirb.Gameplay;
using Skatebirb.Managers;
using Skatebirb.Util;
using System;
using UnityEngine;

namespace Skatebirb.SkateControl
{
    /// <summary>
    /// Every loop and callback below dereferences ourSkateboard without a null check, so the
    /// serialized reference must be assigned before the component runs.
    /// </summary>
    public class ApplyMovement : MonoBehaviour
    {
        public SkateboardGateway OurSkateboard
        {
            get
            {
                return ourSkateboard;
            }
        }

        [SerializeField]
        SkateboardGateway ourSkateboard;

        /// <summary>
        /// Holds +1 while the board rolls nose first and -1 while it rolls tail first.
        /// SetRollingBackward sets it, TryToAlignRelativeForwardToVelocity and the slope logic in
        /// FixedUpdate negate it, and ResetMovement restores +1.
        /// </summary>
        private float forwardScalar = 1f;

        /// <summary>
        /// Raised on every UpdateSteeringInput call, so once per physics step, with the final
        /// deadzoned and boosted steering value; while the rider is crashed it reports zero.
        /// </summary>
        public event Action<float> OnSteeringChanged;

        /// <summary>
        /// Raised with the new value only when forwardScalar is negated by the slope flip or by
        /// landing alignment; SetRollingBackward and ResetMovement change the sign without raising
        /// it.
        /// </summary>
        public event Action<float> OnForwardSwitched;

        /// <summary>
        /// Board forward times forwardScalar, so it points the way the board is meant to roll even
        /// when riding tail first; it stays unit length because the transform axis is unit length.
        /// </summary>
        public Vector3 RollingDirection
        {
            get
            {
                return ourSkateboard.RigidBody.transform.forward * ForwardScalar;
            }
        }

        /// <summary>
        /// Board right times forwardScalar, so left and right swap along with the rolling
        /// direction; FixedUpdate and Update use it to measure sideways tilt across a slope.
        /// </summary>
        public Vector3 RelativeRight
        {
            get
            {
                return ourSkateboard.RigidBody.transform.right * ForwardScalar;
            }
        }

        public bool RollingBackward
        {
            get
            {
                return forwardScalar < 0;
            }
        }

        public float ForwardScalar
        {
            get
            {
                return forwardScalar;
            }
        }
        /// <summary>
        /// Sets the sign directly without raising OnForwardSwitched, so listeners that track
        /// direction changes are not told about this change.
        /// </summary>
        public void SetRollingBackward(bool isRollingBackward)
        {
            this.forwardScalar = isRollingBackward ? -1 : 1;
        }
        private const string sound_landed_loud = "landed loud";
        private const string sound_landed_middling = "landed middling";
        private const string sound_landed_quiet = "landed quiet";
        private const string sound_landed_sketchy = "landed sketchy";
        private const string sound_ollie = "ollie";
        private const string sound_stall_ting = "stall ting";
        private const string sound_grind = "grind";
        private const string sound_wheels_freespinning = "freespinning wheels";
        private const string sound_wheels_smooth = "rolling smooth";
        private const string sound_wheels_rough = "rolling rough";
        private const string sound_wheels_ramp = "rolling ramp";
        private const string sound_wheels_asphalt = "rolling asphalt";
        private const string sound_wheels_brick = "rolling brick";

        /// <summary>
        /// Raw steering times forwardScalar, kept separately from the deadzoned value, which has
        /// magnitude 0..1 after deadzone removal and keeps the sign of the raw value.
        /// </summary>
        private float steeringInput;
        private float steeringInputDeadzoned;

        /// <summary>
        /// Twist input, stored the same way as steering: the raw value is mirrored by forwardScalar
        /// and the deadzoned value is rescaled to 0..1 magnitude.
        /// </summary>
        private float twistInput;
        private float twistInputDeadzoned;

        /// <summary>
        /// pushingInput keeps the raw signed axis. A positive value feeds pushingUpInputDeadzoned
        /// (0..1) and a negative value feeds pushingDownInputDeadzoned (-1..0); the other one is
        /// zeroed.
        /// </summary>
        private float pushingInput;
        private float pushingUpInputDeadzoned;
        private float pushingDownInputDeadzoned;

        /// <summary>
        /// Level time of the last accepted push; a new push needs PushCooldown (0.25 s) to have
        /// passed.
        /// </summary>
        private float lastPushTime;

        /// <summary>
        /// Extra target speed accumulated during airborne tricks; FixedUpdate adds it to
        /// curTargetSpeed on the first grounded step and then zeroes it.
        /// </summary>
        private float speedBoostOnLanding_Fixed;

        /// <summary>
        /// Seconds the brake has been held past the hard-brake point; any time above zero, together
        /// with a low speed, makes the board tip back.
        /// </summary>
        private float curBrakingHardTime;
        /// <summary>
        /// Speed the push force drives LocalSpeed toward, along the rolling direction. Pushes,
        /// slopes and landing boosts raise it, and braking, flatlands loss and side scrapes lower
        /// it; a negative value is converted into a direction flip.
        /// </summary>
        private float curTargetSpeed;
        /// <summary>
        /// Fixed time until which the bonus speed may not decay. Starting at -1 lets decay begin as
        /// soon as the bonus exceeds the target.
        /// </summary>
        private float lastTimeImmununeToBonusDecayFixed = -1f;
        /// <summary>
        /// Highest speed pushes may reach when above MaxPushSpeed. It rises to match any higher
        /// target and decays back toward the target over time.
        /// </summary>
        private float curBonusPushToSpeed;
        private float curSteeringAngle;
        /// <summary>
        /// Level time of the last fixed step on a downhill-facing or near-level surface. Rolling
        /// uphill within 0.2 s of it uses the smaller pumping rate.
        /// </summary>
        private float lastTimeSkatingFlat_Fixed;

        /// <summary>
        /// Pose captured every physics step while the parking brake is off; while it is on, the
        /// board is teleported back to this pose each step.
        /// </summary>
        private Vector3 parkingBrakePos;
        private Quaternion parkingBrakeRot;

        /// <summary>
        /// Lift and tilt used to present the deck on the character-creation screen when nothing is
        /// overhead.
        /// </summary>
        private const float CreateABirbDeckOffsetUp = 1.2f;
        private const float CreateABirbDeckTilt = -15f;

        /// <summary>
        /// Tilt and flat-twist flags are recomputed each physics step and cleared while airborne;
        /// isPushing and isBraking only change on grounded steps where force logic runs.
        /// </summary>
        private bool isTiltedBack;
        private bool isTiltedForward;
        private bool isFlatTwisting;
        private bool isPushing;
        private bool isPushingHard;
        private bool isBraking;

        /// <summary>
        /// wasInAir is written by Update and wasInAirFixed by FixedUpdate, so each loop detects
        /// takeoff and landing against its own previous pass.
        /// </summary>
        private bool wasInAir;
        private bool wasTricking;
        private bool wasLipping;
        private bool wasGrinding;
        private bool wasInAirFixed;

        #region Ground Check
        /// <summary>
        /// hitGroundAt is refreshed every airborne frame, hitFlatlandsAt every airborne or sloped
        /// frame, and leftGroundAt on the frame of takeoff; all three use level time.
        /// </summary>
        private float hitGroundAt;
        private float hitFlatlandsAt;
        private float leftGroundAt;
        /// <summary>
        /// Filled by IsGroundedOn in both Update and FixedUpdate; its normal defines the ground
        /// plane used for slope and braking math.
        /// </summary>
        private RaycastHit wasLastGroundedOn;
        #endregion

        #region Twisting
        /// <summary>
        /// Twist scoring state: the heading at the last counted half turn and the running total of
        /// degrees reported to the combo.
        /// </summary>
        private bool hasTrickedInAir;
        private Vector3 lastScoredTwistForward;
        private bool isScoringTwist;


        private int sumScoredTwist;
        #endregion

        #region Trick Stats
        /// <summary>
        /// Totals in seconds, accumulated in Update with deltaTime and never reset here.
        /// </summary>
        private float totalTimeGrounded;
        private float totalTimeNotGrinding;
        private float totalTimeNotManualling;
        private float totalTimeOnAir;
        #endregion

        #region Velocity Smoothing
        private Vector3 lastVelocity;
        /// <summary>
        /// Ring buffer of the last 20 physics-step velocities. Slots not yet written still hold
        /// zero, so the average ramps up over the first 20 steps.
        /// </summary>
        Vector3[] velocityHistory = new Vector3[20];
        int lastVelocityHistoryChanged;

        private Vector3 averageVelocity;
        private Vector3 averageFlatVelocity;
        #endregion

        #region Balancing
        /// <summary>
        /// Balance position. It starts between 0.4 and 0.6, and reaching 0 or 1 or going past
        /// either makes FixedUpdate end the balance trick.
        /// </summary>
        float balancePoint = 0.5f;
        float balanceDir = 1f;


        /// <summary>
        /// Each balance parameter blends from its base value to its Max over its TimeToMax seconds
        /// of balancing. For example, input strength goes from 1 to 10 over 30 s, reaching 2.5
        /// after 5 s.
        /// </summary>
        [Header("Balance")]
        [SerializeField]
        float BalanceRandomness = 0.05f;
        [SerializeField]
        float BalanceRandomnessMax = 0.1f;
        [SerializeField]
        float BalanceRandomnessTimeToMax = 10f;


        [SerializeField]
        float BalanceInputStrength = 1f;
        [SerializeField]
        float BalanceInputStrengthMax = 10f;
        [SerializeField]
        float BalanceInputStrengthTimeToMax = 30f;

        [SerializeField]
        float BalanceDirRandomness = 0.5f;
        [SerializeField]
        float BalanceDirRandomnessMax = 0.2f;
        [SerializeField]
        float BalanceDirRandomnessTimeToMax = 7f;

        [SerializeField]
        float BalanceVelLimit = 1.5f;
        [SerializeField]
        float BalanceVelLimitMax = 3f;
        [SerializeField]
        float BalanceVelLimitTimeToMax = 10f;


        /// <summary>
        /// Acceleration-mode torques applied when balance is lost; grind uses its own value, manual
        /// its own, and lip and the remaining balance tricks share LipBalanceBailTorque.
        /// </summary>
        [SerializeField]
        float GrindBalanceBailTorque = 1000f;
        [SerializeField]
        float ManualBalanceBailTorque = 1000f;
        [SerializeField]
        float LipBalanceBailTorque = 1000f;

        /// <summary>
        /// balanceVelocity is integrated into balancePoint each frame; balanceTimeForNewDir is the
        /// level time when the next drift direction is chosen.
        /// </summary>
        float timeSinceBalanceBegun;
        float balanceVelocity = 0f;
        float balanceTimeForNewDir = 0f;
        float balanceInput = 0f;

        #endregion

        #region Bail Tweaks
        /// <summary>
        /// Each bail threshold has an EZ variant. Checks use Mathf.Lerp(EZ, normal,
        /// AccessibilityControl.BailDifficulty), so a difficulty of 0 uses the EZ value and 1 uses
        /// the normal one.
        /// </summary>
        [Header("Bail Tweaks")]
        [SerializeField]
        float BailMinSpeed = 1f;
        /// <summary>
        /// Landing checks split on this value: a pre-landing velocity whose absolute dot with world
        /// up is below it is checked for sideways landing, otherwise for vert misalignment.
        /// </summary>
        [SerializeField]
        float BailNotVertical = 0.6f;
        [SerializeField]
        float BailTooSideways = 0.5f;
        [SerializeField]
        float BailTooSidewaysEZ = 0.5f;
        [SerializeField]
        float BailOnVertMisalignment = 0.7f;
        [SerializeField]
        float BailOnVertMisalignmentEZ = 0.7f;
        [SerializeField]
        float BailOnGroundedImpact = 5f;
        [SerializeField]
        float BailOnGroundedImpactEZ = 5f;
        [SerializeField]
        float BailOnAirbornImpact = 10f;
        [SerializeField]
        float BailOnAirbornImpactEZ = 10f;
        #endregion

        #region Steering
        /// <summary>
        /// Truck angles in degrees at low and high speed, blended between the two speed thresholds
        /// in GetCurSteeringAngle.
        /// </summary>
        [Header("Steering")]
        [SerializeField]
        private float HighSpeedSteeringAngle = 3f;
        [SerializeField]
        private float HighSpeedSteeringThreshold = 8f;
        [SerializeField]
        private float LowSpeedSteeringAngle = 10f;
        [SerializeField]
        private float LowSpeedSteeringThreshold = 5f;
        /// <summary>
        /// Minimum negative dot between the ground-flattened rolling direction and average velocity
        /// that flips forwardScalar on landing.
        /// </summary>
        [SerializeField]
        private float TurnAroundOnLandingThreshold = 0.1f;
        #endregion

        /// <summary>
        /// Used as a speed cutoff for retaining direction, and as a time and slope cutoff in the
        /// landing-sound choice.
        /// </summary>
        private const float BarelyMovingSpeedCutoff = 0.3f;

        #region Vert

        /// <summary>
        /// Returns steering input times a speed-dependent truck angle and also stores the angle in
        /// curSteeringAngle. Below 5 the angle is 10°, from 8 up it is 3°, and in between it is
        /// blended: at speed 7, t = (7 - 5) / 3 ≈ 0.67 gives about 5.3°, and half steering gives
        /// about 2.7°.
        /// </summary>
        public float GetCurSteeringAngle(float curAbsSpeed)
        {
            curSteeringAngle = HighSpeedSteeringAngle;
            if (curAbsSpeed < LowSpeedSteeringThreshold)
            {
                curSteeringAngle = LowSpeedSteeringAngle;
            }
            else if (curAbsSpeed < HighSpeedSteeringThreshold)
            {
                curSteeringAngle = Mathf.Lerp(LowSpeedSteeringAngle, HighSpeedSteeringAngle, (curAbsSpeed - LowSpeedSteeringThreshold) / (HighSpeedSteeringThreshold - LowSpeedSteeringThreshold));
            }

            return steeringInputDeadzoned * curSteeringAngle;
        }


        /// <summary>
        /// Acceleration used to rotate the board's up axis toward the vert plane normal while it is
        /// held in a vert.
        /// </summary>
        [Header("Vert Correction")]
        [SerializeField]
        float VertOrientingTorque = 1000f;

        /// <summary>
        /// Level time of the last OnTriggerStay in a vert or ramp zone; -1 means no timer is
        /// running. Update clears nextVert after 0.5 s and curRamp after 0.1 s without a stay.
        /// </summary>
        float lastVertTime = -1f;
        float lastRampTime = -1f;

        private const float TimeToClearVert = 0.5f;
        private const float TimeToClearRamp = 0.1f;
        #endregion

        #region Ramp

        /// <summary>
        /// Set by OnTriggerEnter and cleared by Update once ramp stays stop; while it is set,
        /// flatlands loss and scrape speed resets are skipped and the ramp supplies the uphill
        /// decay rate.
        /// </summary>
        private RampZone curRamp;

        public bool IsInRamp
        {
            get
            {
                return curRamp != null;
            }
        }

        public RampZone CurRamp
        {
            get
            {
                return curRamp;
            }
        }

        #endregion
        #region Skating Forces
        /// <summary>
        /// The target-speed model: pushes raise curTargetSpeed in PushingAccel steps up to
        /// MaxPushSpeed or the bonus, and FixedUpdate applies SkatingForce while below it or
        /// BrakingForce while braking.
        /// </summary>
        [Header("Skating Forces")]
        [SerializeField]
        [Tooltip("The force applied to speed the board up to target speed")]
        float SkatingForce = 1000f;
        [SerializeField]
        [Tooltip("The increase in target speed applied per push")]
        float PushingAccel = 4f;
        [SerializeField]
        [Tooltip("The maximum speed you can push to")]
        float MaxPushSpeed = 10f;

        [SerializeField]
        [Tooltip("The force applied to slow the board down under braking")]
        float BrakingForce = 300f;
        [SerializeField]
        [Tooltip("The decrease in target speed per second when braking")]
        float BrakingRate = 7f;

        [SerializeField]
        [Tooltip("The rate-per-second that bonus push (overspeed/SPECIAL) decays, if above curTargetSpeed")]
        float BonusPushDecayRate = 1f;
        [SerializeField]
        [Tooltip("The amount of delay between falling below bonus push-to-speed, and beginning to decay the bonus")]
        float BonusPushDecayDelay = 1f;

        /// <summary>
        /// Torque about the board's up axis per unit of combined air steering and twist input.
        /// </summary>
        [SerializeField]
        float AirTwistTorque = 100f;

        /// <summary>
        /// Yaw rate, in radians per second about the board's up axis, above which air twist torque
        /// is withheld.
        /// </summary>
        [SerializeField]
        float AirTwistMax = 10f;

        /// <summary>
        /// Extra multiplier for steering when it agrees in sign with twist in the air, so both
        /// together spin much faster than twist alone.
        /// </summary>
        [SerializeField]
        float SteerAndTwistAirBoost = 4.53f;

        /// <summary>
        /// Per-step multiplier on angular velocity, applied only while held in a vert with no busy
        /// trick.
        /// </summary>
        [SerializeField]
        [Range(0.8f, 1f)]
        float AirTorqueDampening = 0.99f;

        [SerializeField]
        float TiltUpTorque = 1300;

        /// <summary>
        /// Timing, slope and speed tunables. Flatlands loss starts 7 s after the board last touched
        /// a slope or air, and the flat-twist torque fades out between 2 and 4 speed units.
        /// </summary>
        private const float PushCooldown = 0.25f;
        private const float FlatlandsDotCutoff = 0.05f;
        private const float FlatlandsSpeedLossDelay = 7f;
        private const float FlatlandsSpeedLossRate = 0.2f;
        private const float MinSpeedToCountAsPush = 0.5f;
        private const float DegreesToTwist180 = 120f;
        private const float FlatTwistRollingTorque = 200f;
        private const float FlatTwistStoppedTorque = 200f;
        public const float FlatTwistStoppedMaxSpeed = 2f;
        private const float FlatTwistStoppedMaxSpeedBlendIn = 2f;
        private const float BrakingTipUpAngle = 30f;
        private const float ManualTipUpAngle = 23f;
        private const float TiltedUpSteeringTorque = 65f;
        private const float BrakeHardCutoff = 0.4f;
        private const float TiltBackMaxSpeed = 1f;
        private const float TransferPushForce = 150f;
        private const float TransferYVelClamp = 5f;
        private const float RollingSpeedChangeForAngledBoard = 0.2f;
        private const float RollingSpeedChangeWhenPumpingUp = 0.17f;
        /// <summary>
        /// Ceiling for target speed from slopes and landing boosts, and the divisor that maps
        /// speeds onto the 0..1 fancy scale.
        /// </summary>
        private const float RollToSpeedMax = 15f;
        private const float PumpingUpslopeWindow = 0.2f;
        private const float SpeedGainWhenTrickingRate = 0.75f;

        public float CurSpeedBoostWaiting
        {
            get
            {
                return speedBoostOnLanding_Fixed;
            }
        }
        /// <summary>
        /// Drops any airborne trick bonus before it can be added to the target speed at landing.
        /// </summary>
        public void ClearCurSpeedBoostWaiting()
        {
            speedBoostOnLanding_Fixed = 0f;
        }
        public float CurTargetSpeed
        {
            get
            {
                return curTargetSpeed;
            }
        }
        /// <summary>
        /// Target speed the board will have right after landing with the pending trick boost,
        /// capped at 15: a target of 10 with a boost of 3 gives 13.
        /// </summary>
        public float CurTargetSpeedOnLanding
        {
            get
            {
                return Mathf.Min(curTargetSpeed + speedBoostOnLanding_Fixed, RollToSpeedMax);
            }
        }

        /// <summary>
        /// Largest of the bonus speed, the target speed and the landing target, as a fraction of 15
        /// capped at 1. With a bonus of 9, a target of 10 and a pending boost of 3, it reports 13 /
        /// 15 ≈ 0.87.
        /// </summary>
        public float CurFancy
        {
            get
            {
                return Mathf.Min(Mathf.Max(Mathf.Max(curBonusPushToSpeed, CurTargetSpeed), CurTargetSpeedOnLanding) / RollToSpeedMax, 1);
            }
        }

        /// <summary>
        /// Sets the bonus speed from a 0..1 fraction of 15 and postpones both flatlands loss and
        /// bonus decay by lastsFor seconds, so a value of 0.8 gives a bonus of 12 that holds for
        /// that time.
        /// </summary>
        public void SetFancy(float newFancy, float lastsFor)
        {
            curBonusPushToSpeed = Mathf.Clamp(newFancy, 0, 1) * RollToSpeedMax;
            hitFlatlandsAt = Time.timeSinceLevelLoad + lastsFor; ;
            lastTimeImmununeToBonusDecayFixed = Time.fixedTime + lastsFor;
        }

        /// <summary>
        /// Also discards any pending landing boost and raises the bonus to at least the new target,
        /// so pushes can reach the new speed right away.
        /// </summary>
        public void SetTargetSpeed(float newTargetSpeed)
        {
            curTargetSpeed = newTargetSpeed;
            speedBoostOnLanding_Fixed = 0f;

            curBonusPushToSpeed = Mathf.Max(curBonusPushToSpeed, newTargetSpeed);
        }
        #endregion

        /// <summary>
        /// True while the character-creation screen is open, or while the pet screen is open and
        /// the player's board, read through ImportantStuff rather than ourSkateboard, has not
        /// bailed. FixedUpdate then pins the board in place.
        /// </summary>
        public bool ApplyingParkingBrake()
        {
            if (UIManager.IsShowingCreateABirb())
                return true;

            if (UIManager.IsShowingPetTheBirb())
            {
                if (!ImportantStuff.PlayerSkateboard.RiderBailed)
                    return true;
            }

            return false;
        }

        public bool IsTiltedUp
        {
            get
            {
                return isTiltedBack || isTiltedForward;
            }
        }
        public bool IsTiltedBack
        {
            get
            {
                return isTiltedBack;
            }
        }
        public bool IsTiltedForward
        {
            get
            {
                return isTiltedForward;
            }
        }

        public bool IsFlatTwisting
        {
            get
            {
                return isFlatTwisting;
            }
        }

        public bool IsPushing
        {
            get
            {
                return isPushing;
            }
        }

        public bool IsPushingHard
        {
            get
            {
                return isPushingHard;
            }
        }

        public bool IsBraking
        {
            get
            {
                return isBraking;
            }
        }

        /// <summary>
        /// Being in a vert means curVert is set; this happens only in the air, because the grounded
        /// branch of FixedUpdate clears it every step.
        /// </summary>
        public bool IsInVert
        {
            get
            {
                return curVert != null;
            }
        }

        /// <summary>
        /// World up is returned when no vert is active, so callers can use the value without a null
        /// check.
        /// </summary>
        public Vector3 VertPlaneNormal
        {
            get
            {
                if (curVert == null)
                    return Vector3.up;

                return curVert.VertPlaneNormal;
            }
        }

        public Vector3 VertPlaneUp
        {
            get
            {
                if (curVert == null)
                    return Vector3.up;

                return curVert.VertPlaneUp;
            }
        }


        /// <summary>
        /// Also true while only nextVert, the zone touched on the ground, is known and the board
        /// has not yet been captured by it.
        /// </summary>
        public bool IsPotentiallyInVert
        {
            get
            {
                return curVert != null || nextVert != null;
            }
        }

        public VertZone PotentialVert
        {
            get
            {
                if (curVert != null)
                    return curVert;
                else
                    return nextVert;
            }
        }

        /// <summary>
        /// Level time since the most recent takeoff. While airborne it is the current air time, and
        /// on the landing frame it is the length of the jump just ended.
        /// </summary>
        public float TimeSinceGrounded
        {
            get
            {
                return Time.timeSinceLevelLoad - leftGroundAt;
            }
        }

        /// <summary>
        /// Level time since the last airborne frame, so it grows while the board stays on the
        /// ground.
        /// </summary>
        public float TimeSinceOnAir
        {
            get
            {
                return Time.timeSinceLevelLoad - hitGroundAt;
            }
        }

        public RaycastHit WasLastGroundedOn
        {
            get
            {
                return wasLastGroundedOn;
            }
        }

        public float TotalTimeGrounded
        {
            get
            {
                return totalTimeGrounded;
            }
        }

        public float TotalTimeNotGrinding
        {
            get
            {
                return totalTimeNotGrinding;
            }
        }

        public float TotalTimeNotManualling
        {
            get
            {
                return totalTimeNotManualling;
            }
        }
        public float TotalTimeOnAir
        {
            get
            {
                return totalTimeOnAir;
            }
        }

        /// <summary>
        /// Speeds here are magnitudes of the 20-step velocity mean, so they lag sudden changes by
        /// up to 20 physics steps.
        /// </summary>
        public float AverageSpeed
        {
            get
            {
                return AverageVelocity.magnitude;
            }
        }

        public float AverageFlatSpeed
        {
            get
            {
                return AverageFlatVelocity.magnitude;
            }
        }

        public Vector3 AverageVelocity
        {
            get
            {
                return averageVelocity;
            }
        }

        public Vector3 AverageFlatVelocity
        {
            get
            {
                return averageFlatVelocity;
            }
        }

        public float BalancePoint
        {
            get
            {
                return balancePoint;
            }
        }

        /// <summary>
        /// Sets the balance point randomly between 0.4 and 0.6 and clears velocity. balanceDir is
        /// set to 0 so that neither input nor random drift acts until the first direction is
        /// chosen, which happens BalanceDirRandomness seconds later.
        /// </summary>
        public void StartingToBalance()
        {
            balanceTimeForNewDir = Time.timeSinceLevelLoad + BalanceDirRandomness;
            timeSinceBalanceBegun = 0f;
            balanceDir = 0f;
            balanceVelocity = 0f;

            balancePoint = UnityEngine.Random.Range(0.4f, 0.6f);
        }

        public void ResumeBalancing()
        {
        }

        #region On Landing / Retain Direction Until Stable
        /// <summary>
        /// Set by a successful TransferFromVert to stop a second transfer; cleared on the next
        /// grounded frame in Update, on a crash and by ResetMovement.
        /// </summary>
        private bool hasAppliedTransfer;

        /// <summary>
        /// ignoreVertsUntilStable stops curVert from being taken from nextVert until all wheels are
        /// grounded outside a trick. retainForwardUntilStable skips landing alignment.
        /// retainForwardScalarUntilMoving stops a second direction flip until speed exceeds 0.3.
        /// </summary>
        private bool ignoreVertsUntilStable;
        private bool retainForwardUntilStable;
        private bool retainForwardScalarUntilMoving;

        /// <summary>
        /// Mirrors steering by forwardScalar, removes the deadzone, optionally bends the response
        /// curve, restores the sign and reports the result through OnSteeringChanged.
        /// </summary>
        private void UpdateSteeringInput(float axisRaw)
        {
            steeringInput = axisRaw * forwardScalar;

            if (Mathf.Abs(steeringInput) < OptionsManager.DeadzoneSteering)
            {
                steeringInputDeadzoned = 0f;
            }
            else
            {
                // The deadzone is removed and the rest rescaled to 0..1: with a deadzone of 0.2, a
                // stick value of 0.6 becomes (0.6 - 0.2) / 0.8 = 0.5.
                steeringInputDeadzoned = (Mathf.Abs(steeringInput) - OptionsManager.DeadzoneSteering) / (1f - OptionsManager.DeadzoneSteering);

                // The boost factor is the larger of the global steering boost and the current push
                // input capped at the mid-push boost. pushingUpInputDeadzoned is updated just
                // before this call in FixedUpdate, so it holds the current step's push.
                float curSpeedBoostFactor = Mathf.Max(Mathf.Clamp(pushingUpInputDeadzoned, 0, OptionsManager.SteeringBoostMidPush), OptionsManager.SteeringBoost);
                if (!MathHelper.IsNearOrUnderZero(curSpeedBoostFactor))
                {
                    // The ease-out curve 1 - (1 - x)^2 turns 0.5 into 0.75; the blend with the
                    // factor decides how much of that lift is used, and a factor of 1 uses it
                    // fully.
                    float SteeringInputBoostedFromCurve = (1f - Mathf.Pow(1f - Mathf.Clamp(steeringInputDeadzoned, 0, 1), 2f));

                    steeringInputDeadzoned = Mathf.Lerp(steeringInputDeadzoned, SteeringInputBoostedFromCurve, curSpeedBoostFactor);
                }

                if (steeringInput < 0)
                {
                    steeringInputDeadzoned = -steeringInputDeadzoned;
                }
            }

            if (OnSteeringChanged != null)
            {
                OnSteeringChanged(steeringInputDeadzoned);
            }
        }

        /// <summary>
        /// Same deadzone rescale as steering, without the curve boost or an event; the sign is
        /// restored after the magnitude is rescaled.
        /// </summary>
        private void UpdateTwistInput(float axisRaw)
        {
            twistInput = axisRaw * forwardScalar;

            if (Mathf.Abs(twistInput) < OptionsManager.DeadzoneTwisting)
            {
                twistInputDeadzoned = 0f;
            }
            else
            {
                twistInputDeadzoned = (Mathf.Abs(twistInput) - OptionsManager.DeadzoneTwisting) / (1f - OptionsManager.DeadzoneTwisting);

                if (twistInput < 0)
                {
                    twistInputDeadzoned = -twistInputDeadzoned;
                }
            }
        }

        /// <summary>
        /// Splits the signed push axis into a push part and a brake part, each with its own
        /// deadzone, so the two never hold nonzero values together.
        /// </summary>
        private void UpdatePushingInput(float axisRaw)
        {
            pushingInput = axisRaw;

            if (pushingInput >= 0f)
            {
                if (pushingInput < OptionsManager.DeadzonePushing)
                {
                    pushingUpInputDeadzoned = 0f;
                }
                else
                {
                    // With a push deadzone of 0.1, full stick gives 1 and a stick value of 0.55
                    // gives (0.55 - 0.1) / 0.9 = 0.5.
                    pushingUpInputDeadzoned = (pushingInput - OptionsManager.DeadzonePushing) / (1f - OptionsManager.DeadzonePushing);
                }

                pushingDownInputDeadzoned = 0f;
            }
            else
            {
                pushingUpInputDeadzoned = 0f;

                if (pushingInput > -OptionsManager.DeadzoneBraking)
                {
                    pushingDownInputDeadzoned = 0f;
                }
                else
                {
                    // Rescaled as a positive magnitude first and then negated, so the brake value
                    // lies in -1..0 and the braking force computed from it is negative.
                    pushingDownInputDeadzoned = (Mathf.Abs(pushingInput) - OptionsManager.DeadzoneBraking) / (1f - OptionsManager.DeadzoneBraking);
                    pushingDownInputDeadzoned = -pushingDownInputDeadzoned;
                }
            }
        }

        private void UpdateBalanceInput(float inputRaw)
        {
            balanceInput = inputRaw;
        }



        #endregion
        #region Update
        /// <summary>
        /// Runs per frame. It takes the grounded state, updates trick time totals, measures slope,
        /// animates the trucks, applies push and brake targets, checks for bails, advances the
        /// balance drift, drives the skateboard sounds, expires stale vert and ramp zones, and
        /// finally stores this frame's state for the next comparison.
        /// </summary>
        private void Update()
        {
            bool isInAir = false;
            // wasLastGroundedOn is refreshed here every frame; its normal is what the slope
            // projections below measure against.
            if (!ourSkateboard.IsGroundedOn(out wasLastGroundedOn))
            {
                isInAir = true;
            }

            #region Trick Stats
            // Recorded only on the frame of takeoff, so TimeSinceGrounded measures the whole jump.
            if (!wasInAir && isInAir)
            {
                leftGroundAt = Time.timeSinceLevelLoad;
            }

            if (isInAir)
            {
                totalTimeOnAir += Time.deltaTime;
            }
            else
            {
                //Grind & trick are not mutually exclusive states!
                totalTimeGrounded += Time.deltaTime;
                // Grind and manual are checked separately because a grounded frame can count
                // toward several totals at once.
                if (!ourSkateboard.Trick.IsPlayingGrind())
                {
                    totalTimeNotGrinding += Time.deltaTime;
                }

                if (!ourSkateboard.Trick.IsPlayingManual())
                {
                    totalTimeNotManualling += Time.deltaTime;
                }
            }

            #endregion

            // The rolling direction and right axis are projected onto the ground plane and their
            // dot with world up is taken. On a 30° slope facing straight downhill the forward dot
            // is about -0.5; crossing it sideways moves that value to the side dot instead.
            Vector3 flatReletiveRollingDirection = RollingDirection - Vector3.Project(RollingDirection, wasLastGroundedOn.normal);
            Vector3 flatRelativeForward = RelativeRight - Vector3.Project(RelativeRight, wasLastGroundedOn.normal);




            flatReletiveRollingDirection.Normalize();
            flatRelativeForward.Normalize();

            float dotForwardContribution = Vector3.Dot(flatReletiveRollingDirection, Vector3.up);
            float dotSideContribution = Vector3.Dot(flatRelativeForward, Vector3.up);

            // The larger magnitude wins, so a board that is level along its length but tilted
            // sideways still counts as being on a slope.
            float worserDotContribution = dotForwardContribution;
            if (Mathf.Abs(dotSideContribution) > Mathf.Abs(dotForwardContribution))
            {
                worserDotContribution = dotSideContribution;
            }

            float absSpeed = Mathf.Abs(ourSkateboard.LocalSpeed);

            // Recomputed below only while grounded, not busy and pushing; otherwise it stays false
            // for this frame.
            isPushingHard = false;

            UpdateBalanceInput(ourSkateboard.Rider.boardControl.BalancingInput);
            
            float curForwardTruckAngle = GetCurSteeringAngle(absSpeed);

            // Trucks swing toward the new angle at no more than TruckTurnPerSecond (60° per
            // second), so at 60 fps a jump from 0° to 10° takes about ten frames.
            curForwardTruckAngle = Mathf.MoveTowards(lastTruckAngle, curForwardTruckAngle, TruckTurnPerSecond * Time.deltaTime);
            lastTruckAngle = curForwardTruckAngle;

            ourSkateboard.TruckFront.gameObject.transform.localRotation = Quaternion.Euler(Vector3.up * (curForwardTruckAngle));
            // The rear truck mesh faces backward, so it uses 180° minus the angle and turns in the
            // opposite direction.
            ourSkateboard.TruckRear.gameObject.transform.localRotation = Quaternion.Euler(Vector3.up * (180f - curForwardTruckAngle));

            // Airborne frames keep pushing both timestamps forward, which delays flatlands speed
            // loss until 7 s after landing.
            if (isInAir)
            {
                hitGroundAt = Time.timeSinceLevelLoad;
                hitFlatlandsAt = Time.timeSinceLevelLoad;
            }
            else
            {
                // On the ground, any slope steeper than the 0.05 dot cutoff also restarts the
                // flatlands timer.
                if (Mathf.Abs(worserDotContribution) > FlatlandsDotCutoff)
                {
                    hitFlatlandsAt = Time.timeSinceLevelLoad;
                }
            }

            bool isBailingScrape = false;
            // A crash clears all speed, bonus, hard-brake time and vert state, so the rider
            // restarts from rest.
            if (ourSkateboard.Rider.IsCrashed)
            {
                curTargetSpeed = 0f;
                curBonusPushToSpeed = 0;
                curBrakingHardTime = 0;
                curVert = null;
                nextVert = null;


                hasAppliedTransfer = false;
                ignoreVertsUntilStable = false;
                retainForwardUntilStable = false;
            }
            else
            {


                #region Push / Brake
                // Push and brake targets change only on grounded frames with no busy trick.
                if (!isInAir && !ourSkateboard.Trick.IsBusy())
                {
                    // Being grounded without a trick re-arms TransferFromVert.
                    hasAppliedTransfer = false;

                    // Pushes may reach the higher of MaxPushSpeed and the current bonus, or 15
                    // with super push enabled.
                    float overridePushingMax = Mathf.Max(MaxPushSpeed, curBonusPushToSpeed);
                    if (Gameplay.AccessibilityControl.SuperPushEnabled)
                    {
                        overridePushingMax = RollToSpeedMax;
                    }

                    if (pushingInput > OptionsManager.DeadzonePushing)
                    {
                        // One push per 0.25 s raises the target by PushingAccel; holding the stick
                        // repeats pushes at that rate until the cap is reached.
                        if (!ourSkateboard.IsOnAir && lastPushTime + PushCooldown <= Time.timeSinceLevelLoad && curTargetSpeed < overridePushingMax)
                        {
                            float curAccel = PushingAccel;
                            // On slopes past 0.1 the push gain shrinks by (1 - |slope|)^2: at a
                            // slope of 0.5 a push adds 4 × 0.25 = 1 instead of 4.
                            if (Mathf.Abs(worserDotContribution) > 0.1f)
                            {
                                curAccel *= (1f - Mathf.Abs(worserDotContribution)) * (1f - Mathf.Abs(worserDotContribution));
                            }
                            curTargetSpeed = Mathf.Min(curTargetSpeed + curAccel, overridePushingMax);
                            lastPushTime = Time.timeSinceLevelLoad;
                        }

                        // Reported as hard pushing while held below the cap, whether or not a push
                        // was accepted on this frame.
                        if (curTargetSpeed < overridePushingMax)
                        {
                            isPushingHard = true;
                        }


                        curBrakingHardTime = 0f;
                    }
                    else if (pushingInput < -OptionsManager.DeadzoneBraking)
                    {
                        // The hard-brake point sits 40% of the way from full stick back toward the
                        // deadzone: with a brake deadzone of 0.2, it is 1 - 0.8 × 0.4 = 0.68.
                        float brakeHardCutoffPoint = 1f - (1f - OptionsManager.DeadzoneBraking) * BrakeHardCutoff;
                        if (pushingInput < -brakeHardCutoffPoint)
                        {
                            curBrakingHardTime += Time.deltaTime;
                        }
                        else
                        {
                            curBrakingHardTime = 0f;
                        }
                    }
                    else
                    {
                        curBrakingHardTime = 0f;
                    }
                }
                #endregion



                // Bail checks run only when no trick is playing, or during a manual.
                if (!ourSkateboard.Trick.IsPlayingTrick() || ourSkateboard.Trick.IsPlayingManual())
                {
                    // lastVelocity is the rigidbody velocity stored at the end of the previous
                    // frame, so the comparisons below measure per-frame impacts.
                    Vector3 lastDir = lastVelocity;
                    float lastMag = lastVelocity.magnitude;
                    lastDir.Normalize();

                    Vector3 flatLastVelocity = lastVelocity;
                    flatLastVelocity.y = 0;
                    float lastFlatMag = flatLastVelocity.magnitude;
                    Vector3 flatLastDir = flatLastVelocity.normalized;


                    Vector3 flatForward = ourSkateboard.RigidBody.transform.forward;
                    flatForward.y = 0;
                    flatForward.Normalize();


                    if (!isInAir)
                    {
                        if (wasInAir)
                        {
                            // A landing is judged only when both the current speed and the
                            // pre-landing speed exceed BailMinSpeed (1).
                            if (ourSkateboard.Speed > BailMinSpeed && lastVelocity.magnitude > BailMinSpeed)
                            {
                                if (Mathf.Abs(Vector3.Dot(lastVelocity.normalized, Vector3.up)) < BailNotVertical)
                                {
                                    // Compares the pre-landing horizontal direction with the
                                    // board's horizontal heading. An absolute dot below the
                                    // threshold (0.5 by default, about 60° off in either
                                    // direction) means the board landed too sideways.
                                    if (Mathf.Abs(Vector3.Dot(flatLastDir, flatForward)) < Mathf.Lerp(BailTooSidewaysEZ, BailTooSideways, AccessibilityControl.BailDifficulty))
                                    {
                                        if (SkatePhysicsControl.BailDebug) Throwup.Log("Landing bail");
                                        isBailingScrape = true;
                                        ourSkateboard.Bail();
                                    }
                                }
                                else
                                {
                                    // For near-vertical arrivals from a vert, the board bails if
                                    // too much of its forward lies along the vert's right axis,
                                    // meaning it came down twisted across the ramp.
                                    if (lastVert != null)
                                    {
                                        if (Vector3.Project(ourSkateboard.RigidBody.transform.forward, lastVert.VertPlaneRight).magnitude > Mathf.Lerp(BailOnVertMisalignmentEZ, BailOnVertMisalignment, AccessibilityControl.BailDifficulty))
                                        {
                                            if (SkatePhysicsControl.BailDebug) Throwup.Log("Vert landing bail");
                                            isBailingScrape = true;
                                            ourSkateboard.Bail();
                                        }
                                    }
                                }
                            }


                            // Regardless of speed, touching down with the board's side scraping
                            // while it faces up also bails.
                            if (ourSkateboard.IsScrapingSides && ourSkateboard.IsSideOnToDirection(Vector3.up))
                            {
                                if (SkatePhysicsControl.BailDebug) Throwup.Log("Landed on side bail");
                                isBailingScrape = true;
                                ourSkateboard.Bail();
                            }
                        }
                        else
                        {
                            // On the ground, a change in horizontal speed of more than
                            // BailOnGroundedImpact (5 by default) between frames counts as hitting
                            // something hard.
                            if (ourSkateboard.FlatSpeed > BailMinSpeed && lastFlatMag > BailMinSpeed)
                            {
                                if (Mathf.Abs(Mathf.Abs(ourSkateboard.FlatSpeed) - lastFlatMag) > Mathf.Lerp(BailOnGroundedImpactEZ,BailOnGroundedImpact, AccessibilityControl.BailDifficulty))
                                {
                                    if (SkatePhysicsControl.BailDebug) Throwup.Log("Grounded bail");
                                    isBailingScrape = true;
                                    ourSkateboard.Bail();
                                }
                            }

                            if (ourSkateboard.IsScrapingSides && ourSkateboard.IsSideOnToDirection(Vector3.up))
                            {
                                if (SkatePhysicsControl.BailDebug) Throwup.Log("Side scrape bail");
                                isBailingScrape = true;
                                ourSkateboard.Bail();
                            }
                        }
                    }
                    else
                    {
                        // In the air the impact limit is higher (10 by default) and is checked
                        // only when no trick is busy.
                        if (!ourSkateboard.Trick.IsBusy())
                        {
                            if (Mathf.Abs(Mathf.Abs(ourSkateboard.FlatSpeed) - lastFlatMag) > Mathf.Lerp(BailOnAirbornImpactEZ,BailOnAirbornImpact, AccessibilityControl.BailDifficulty))
                            {
                                if (SkatePhysicsControl.BailDebug) Throwup.Log("Air bail");
                                isBailingScrape = true;
                                ourSkateboard.Bail();
                            }

                            if (ourSkateboard.IsScrapingSides && ourSkateboard.IsSideOnToDirection(Vector3.up))
                            {
                                if (SkatePhysicsControl.BailDebug) Throwup.Log("Side scrape bail");
                                isBailingScrape = true;
                                ourSkateboard.Bail();
                            }
                        }
                    }
                }

                    #region Balancing
                    // Runs the balance drift while a balance trick is active. The limits grow with
                    // time spent balancing, and FixedUpdate ends the trick when balancePoint
                    // reaches 0 or 1.
                    if (ourSkateboard.Trick.IsBalancing() && AccessibilityControl.BalanceEnabled)
                    {
                        timeSinceBalanceBegun += Time.deltaTime;
                        float dirRandomness = Mathf.Lerp(BalanceDirRandomness, BalanceDirRandomnessMax, Mathf.Clamp(timeSinceBalanceBegun / BalanceDirRandomnessTimeToMax, 0f, 1f));
                        float inputstrength = Mathf.Lerp(BalanceInputStrength, BalanceInputStrengthMax, Mathf.Clamp(timeSinceBalanceBegun / BalanceInputStrengthTimeToMax, 0f, 1f));
                        float balanceRandom = Mathf.Lerp(BalanceRandomness, BalanceRandomnessMax, Mathf.Clamp(timeSinceBalanceBegun / BalanceRandomnessTimeToMax, 0f, 1f)) * AccessibilityControl.BalanceDifficulty;
                        float velLimit = Mathf.Lerp(BalanceVelLimit, BalanceVelLimitMax, Mathf.Clamp(timeSinceBalanceBegun / BalanceVelLimitTimeToMax, 0f, 1f));

                        // Balance drift is updated once the current time reaches the timer
                        // value. Its interval is randomised within the current direction
                        // randomness.
                        if (balanceTimeForNewDir <= Time.timeSinceLevelLoad)
                        {
                            balanceTimeForNewDir = Time.timeSinceLevelLoad + UnityEngine.Random.Range(dirRandomness * 0.1f, dirRandomness);

                            if (balancePoint < BarelyMovingSpeedCutoff)
                            {
                                if (UnityEngine.Random.value > PushCooldown)
                                {
                                    balanceDir = -1f;
                                }
                                else
                                {
                                    balanceDir = 1f;
                                }
                            }
                            else if (balancePoint > 0.7f)
                            {
                                if (UnityEngine.Random.value > PushCooldown)
                                {
                                    balanceDir = 1f;
                                }
                                else
                                {
                                    balanceDir = -1f;
                                }
                            }
                            else
                            {
                                // Between 0.3 and 0.7 the new drift direction is an even coin
                                // flip.
                                if (UnityEngine.Random.value > 0.5f)
                                {
                                    balanceDir = 1f;
                                }
                                else
                                {
                                    balanceDir = -1f;
                                }
                            }
                        }

                        // Player input only counts when it is past 0.1 and a direction has been
                        // chosen, so it has no effect during the first BalanceDirRandomness
                        // seconds after StartingToBalance.
                        if (Mathf.Abs(balanceInput) > 0.1f && balanceDir != 0)
                        {
                            balanceVelocity += balanceInput * inputstrength * Time.deltaTime;
                        }

                        // Random drift is added each frame without deltaTime scaling, so it
                        // accumulates faster at higher frame rates, within the velocity clamp.
                        balanceVelocity += UnityEngine.Random.Range(0f, 1f) * balanceDir * balanceRandom;
                        // The clamp widens from 1.5 to 3 over 10 s, so balancePoint can cross from
                        // 0.5 to an edge in as little as 0.33 s at the base limit.
                        balanceVelocity = Mathf.Clamp(balanceVelocity, -velLimit, velLimit);

                        balancePoint += balanceVelocity * Time.deltaTime;
                    }
                    #endregion

            }
            #region Sound

            // Wheel audio on the ground: free spin during lip stalls, silence while grinding, and
            // rolling sound otherwise; in the air only free spin plays.
            if (!isInAir)
            {
                if (ourSkateboard.Trick.IsPlayingLip())
                {
                    SoundManager.PlaySoundGroup(sound_wheels_freespinning, SoundManager.SoundCategories.SkateboardWheels, SoundManager.SoundEmitters.PC, this.gameObject.transform);
                }
                else if (ourSkateboard.Trick.IsPlayingGrind())
                {
                    SoundManager.StopSoundCategory(SoundManager.SoundCategories.SkateboardWheels, SoundManager.SoundEmitters.PC);
                }
                else
                {
                    SoundManager.PlaySoundGroup(sound_wheels_smooth, SoundManager.SoundCategories.SkateboardWheels, SoundManager.SoundEmitters.PC, this.gameObject.transform);
                }

                if (!ourSkateboard.Rider.IsCrashed)
                {
                    if (ourSkateboard.Trick.IsPlayingGrind())
                    {
                        // Transfer rails are grindables generated by TransferFromVert, so riding
                        // one silences the grind sound.
                        if (ourSkateboard.Trick.GrindingWithTrick != null && ourSkateboard.Trick.GrindingWithTrick.GrindableType == GrindableTypes.Transfer)
                        {
                            SoundManager.StopSoundCategory(SoundManager.SoundCategories.SkateboardGrind, SoundManager.SoundEmitters.PC);
                        }
                        else
                        {
                            SoundManager.PlaySoundGroup(sound_grind, SoundManager.SoundCategories.SkateboardGrind, SoundManager.SoundEmitters.PC, this.gameObject.transform);
                        }
                    }
                    else
                    {
                        SoundManager.StopSoundCategory(SoundManager.SoundCategories.SkateboardGrind, SoundManager.SoundEmitters.PC);

                        if (ourSkateboard.Trick.IsPlayingLip())
                        {
                            // The stall ting plays only on the first frame of a lip, because
                            // wasLipping is set at the end of each frame.
                            if (!wasLipping)
                            {
                                SoundManager.PlaySoundGroup(sound_stall_ting, SoundManager.SoundCategories.SkateboardImpact, SoundManager.SoundEmitters.PC, this.gameObject.transform);
                            }
                        }
                        else
                        {
                            // A landing sound plays on the first grounded frame after more than
                            // 0.3 s of air time.
                            if (wasInAir && TimeSinceGrounded > BarelyMovingSpeedCutoff)
                            {
                                // Under 0.5 s of air time the sound is quiet, under 1.5 s it is
                                // middling, otherwise it is loud. A steep landing surface then
                                // overrides this: a normal-up dot under 0.3 forces quiet and under
                                // 0.7 forces middling.
                                string landingSound = sound_landed_loud;
                                if (TimeSinceGrounded < 0.5)
                                {
                                    landingSound = sound_landed_quiet;
                                }
                                else if (TimeSinceGrounded < 1.5)
                                {
                                    landingSound = sound_landed_middling;
                                }

                                float worstWhichIsVert = Mathf.Abs(Vector3.Dot(wasLastGroundedOn.normal, Vector3.up));
                                if (worstWhichIsVert < BarelyMovingSpeedCutoff)
                                {
                                    landingSound = sound_landed_quiet;
                                }
                                else if (worstWhichIsVert < 0.7f)
                                {
                                    landingSound = sound_landed_middling;
                                }

                                SoundManager.PlaySoundGroup(landingSound, SoundManager.SoundCategories.SkateboardImpact, SoundManager.SoundEmitters.PC, this.gameObject.transform);
                            }
                        }
                    }
                }
                else if(isBailingScrape)
                {
                    // The sketchy impact sound plays when a bail was triggered this frame and the
                    // rider now reports crashed.
                    SoundManager.PlaySoundGroup(sound_landed_sketchy, SoundManager.SoundCategories.SkateboardImpact, SoundManager.SoundEmitters.PC, this.gameObject.transform);
                }
            }
            else
            {
                SoundManager.StopSoundCategory(SoundManager.SoundCategories.SkateboardGrind, SoundManager.SoundEmitters.PC);
                SoundManager.PlaySoundGroup(sound_wheels_freespinning, SoundManager.SoundCategories.SkateboardWheels, SoundManager.SoundEmitters.PC, this.gameObject.transform);
            }

            // Free spin plays at full volume. Rolling volume is speed / 8 capped at 1 and muted
            // under 0.5, so a speed of 4 gives 0.5.
            if (SoundManager.IsSoundGroupPlaying(sound_wheels_freespinning, SoundManager.SoundCategories.SkateboardWheels, SoundManager.SoundEmitters.PC))
            {
                SoundManager.SetCurrentWheelVolume(SoundManager.SoundEmitters.PC, 1f);
            }
            else
            {
                if (absSpeed < 0.5f)
                {
                    SoundManager.SetCurrentWheelVolume(SoundManager.SoundEmitters.PC, 0f);
                }
                else
                {
                    SoundManager.SetCurrentWheelVolume(SoundManager.SoundEmitters.PC, Mathf.Min(absSpeed / HighSpeedSteeringThreshold, 1f));
                }
            }

            #endregion

            #region Clear Last Vert / Ramp
            // Zones are forgotten once OnTriggerStay has stopped refreshing them for 0.5 s (vert)
            // or 0.1 s (ramp); curVert itself is not cleared here.
            if (lastVertTime > 0 && lastVertTime + TimeToClearVert < Time.timeSinceLevelLoad)
            {
                lastVertTime = -1;
                nextVert = null;
            }

            if (lastRampTime > 0 && lastRampTime + TimeToClearRamp < Time.timeSinceLevelLoad)
            {
                lastRampTime = -1;
                curRamp = null;
            }

            #endregion

            #region Remember State
            // These values become the previous frame's state for the next Update's landing, lip
            // and impact comparisons.
            wasInAir = isInAir;
            wasTricking = ourSkateboard.Trick.IsPlayingTrick();
            wasLipping = ourSkateboard.Trick.IsPlayingLip();
            wasGrinding = ourSkateboard.Trick.IsPlayingGrind();
            lastVelocity = ourSkateboard.RigidBody.velocity;
            // lastVert lets the landing check on the next frame still see the vert after
            // FixedUpdate has cleared curVert on touchdown.
            lastVert = curVert;

            #endregion
        }

        #endregion
        #region FixedUpdate

        /// <summary>
        /// Runs per physics step. It ends failed balance tricks, applies landing boosts and bonus
        /// decay, reads the three inputs, smooths velocity, applies speed penalties, then takes
        /// either the air branch (spin, twist scoring, vert capture and plane holding) or the
        /// ground branch (slope speed, direction flips, push and brake forces, tip-ups, flat
        /// twists). Last it runs the parking brake.
        /// </summary>
        private void FixedUpdate()
        {
            bool isCurInAir = false;
            // The grounded state is taken again here rather than reused from Update, because the
            // two loops run at different rates.
            if (!ourSkateboard.IsGroundedOn(out wasLastGroundedOn))
            {
                isCurInAir = true;
            }

            Vector3 flatReletiveRollingDirection = RollingDirection - Vector3.Project(RollingDirection, wasLastGroundedOn.normal);
            Vector3 flatRelativeForward = RelativeRight - Vector3.Project(RelativeRight, wasLastGroundedOn.normal);


            flatReletiveRollingDirection.Normalize();
            flatRelativeForward.Normalize();

            float dotForwardContribution = Vector3.Dot(flatReletiveRollingDirection, Vector3.up);
            float dotSideContribution = Vector3.Dot(flatRelativeForward, Vector3.up);

            float worserDotContribution = dotForwardContribution;
            if (Mathf.Abs(dotSideContribution) > Mathf.Abs(dotForwardContribution))
            {
                worserDotContribution = dotSideContribution;
            }



            // A balance trick ends when balancePoint reaches 0 or 1 or goes past either; the side
            // it fell to sets the direction of the bail motion.
            if (ourSkateboard.Trick.IsBalancing() && AccessibilityControl.BalanceEnabled)
            {
                if (balancePoint >= 1 || balancePoint <= 0)
                {
                    bool isGrind = ourSkateboard.Trick.IsPlayingGrind(); 
                    bool isManual = ourSkateboard.Trick.IsPlayingManual();
                    bool isFallingBack = isManual && ourSkateboard.Trick.IsTiltingForward();
                    bool isLip = ourSkateboard.Trick.IsPlayingLip() && vertBeforeLip != null;
                    Vector3 fixedGrindVec = ourSkateboard.Trick.GetGrindingDirection();
                    Vector3 fixedGrindDir = fixedGrindVec.normalized;

                    // The launch up direction is the lip's up while on a lip, the ground normal
                    // while grounded, and world up otherwise.
                    Vector3 relUp = Vector3.up;

                    if(isLip)
                    {
                        relUp = ourSkateboard.Trick.GetLipUp();
                    }
                    else if (!isCurInAir)
                    {
                        relUp = wasLastGroundedOn.normal;
                    }

                    ourSkateboard.Trick.ForceHardStop();

                    // For a grind, the step is treated as airborne so the air branch runs below,
                    // and verts are ignored until the board lands stable.
                    if (isGrind)
                    {
                        isCurInAir = true;
                        IgnoreVertsUntilStable();
                    }

                    // Past 1, the grind board rolls one way about the grind direction, a manual
                    // pitches and yaws about right and right+forward, and a lip tips back with a
                    // random sideways twist. Any other balance trick gets a random diagonal
                    // torque, a shove along the right/forward/up mix at OllieOutOfLipForce, and an
                    // immediate Bail call.
                    if (balancePoint >= 1)
                    {
                        if (isGrind)
                        {
                            ourSkateboard.RigidBody.AddTorque(fixedGrindDir * -GrindBalanceBailTorque, ForceMode.Acceleration);
                        }
                        else if (isManual)
                        {
                            ourSkateboard.RigidBody.AddTorque(ourSkateboard.RigidBody.transform.right * ForwardScalar * ManualBalanceBailTorque, ForceMode.Acceleration);
                            ourSkateboard.RigidBody.AddTorque((ourSkateboard.RigidBody.transform.right + ourSkateboard.RigidBody.transform.forward).normalized * ForwardScalar * ManualBalanceBailTorque, ForceMode.Acceleration);
                        }
                        else if (isLip)
                        {
                            ourSkateboard.RigidBody.AddTorque(ourSkateboard.RigidBody.transform.right * ForwardScalar * -LipBalanceBailTorque * 5, ForceMode.Acceleration);
                            float dirScalar = UnityEngine.Random.value < 0.5f ? -1f : 1f;
                            ourSkateboard.RigidBody.AddTorque(
                                (
                                (ourSkateboard.RigidBody.transform.right * dirScalar + ourSkateboard.RigidBody.transform.forward).normalized
                                )
                                * ForwardScalar * -LipBalanceBailTorque * 2.5f * -dirScalar, ForceMode.Acceleration);
                        }
                        else
                        {
                            float dirScalar = UnityEngine.Random.value < 0.5f ? -1f : 1f;
                            ourSkateboard.RigidBody.AddTorque(
                                (
                                (ourSkateboard.RigidBody.transform.right * dirScalar + ourSkateboard.RigidBody.transform.forward).normalized
                                )
                                * ForwardScalar * LipBalanceBailTorque * 2.5f * -dirScalar, 
                                ForceMode.Acceleration);
                            ourSkateboard.RigidBody.AddForce(
                                (
                                (ourSkateboard.RigidBody.transform.right * dirScalar + ourSkateboard.RigidBody.transform.forward + relUp).normalized
                                )
                                * ForwardScalar * OllieOutOfLipForce, 
                                ForceMode.Acceleration);
                            ourSkateboard.Bail();
                        }
                    }
                    else if (balancePoint <= 0)
                    {
                        // Past 0, the grind roll is mirrored and a manual pitches the other way at
                        // five times the strength; a lip only gets a small backward torque. Any
                        // other balance trick bails in the same randomised way as above.
                        if (isGrind)
                        {
                            ourSkateboard.RigidBody.AddTorque(fixedGrindDir * GrindBalanceBailTorque, ForceMode.Acceleration);
                        }
                        else if (isManual)
                        {
                            ourSkateboard.RigidBody.AddTorque(ourSkateboard.RigidBody.transform.right * ForwardScalar * -ManualBalanceBailTorque * 5, ForceMode.Acceleration);
                            ourSkateboard.RigidBody.AddTorque((ourSkateboard.RigidBody.transform.right + ourSkateboard.RigidBody.transform.forward).normalized * ForwardScalar * ManualBalanceBailTorque, ForceMode.Acceleration);
                        }
                        else if (isLip)
                        {
                            ourSkateboard.RigidBody.AddTorque(ourSkateboard.RigidBody.transform.right * ForwardScalar * -LipBalanceBailTorque * 0.5f, ForceMode.Acceleration);
                        }
                        else
                        {
                            float dirScalar = UnityEngine.Random.value < 0.5f ? -1f : 1f;
                            ourSkateboard.RigidBody.AddTorque(
                                (
                                (ourSkateboard.RigidBody.transform.right * dirScalar + ourSkateboard.RigidBody.transform.forward).normalized
                                )
                                * ForwardScalar * LipBalanceBailTorque * 2.5f * -dirScalar, ForceMode.Acceleration);
                            ourSkateboard.RigidBody.AddForce(
                                (
                                (ourSkateboard.RigidBody.transform.right * dirScalar + ourSkateboard.RigidBody.transform.forward + relUp).normalized
                                )
                                * ForwardScalar * OllieOutOfLipForce, 
                                ForceMode.Acceleration);
                            ourSkateboard.Bail();
                        }
                    }

                    // The sketchy impact sound plays on every balance failure, whichever trick was
                    // lost.
                    SoundManager.PlaySoundGroup(sound_landed_sketchy, SoundManager.SoundCategories.SkateboardImpact, SoundManager.SoundEmitters.PC, this.gameObject.transform, true);
                }
            }
            // Airborne non-ollie tricks bank 0.75 speed units per second of trick time, so a 2 s
            // trick banks 1.5.
            if (isCurInAir)
            {
                if (ourSkateboard.Trick.IsPlayingTrick() && !ourSkateboard.Trick.LastTrickWasOllie() && !ourSkateboard.Trick.LastTrickWasScrem())
                {
                    speedBoostOnLanding_Fixed += Time.fixedDeltaTime * SpeedGainWhenTrickingRate;
                }
            }
            else
            {
                // The first grounded step adds the banked boost to the target (capped at 15) and
                // raises the bonus to match, so pushes can keep that speed afterwards.
                if (speedBoostOnLanding_Fixed != 0)
                {
                    curTargetSpeed = Mathf.Min(curTargetSpeed + speedBoostOnLanding_Fixed, RollToSpeedMax);
                    speedBoostOnLanding_Fixed = 0f;

                    curBonusPushToSpeed = Mathf.Max(curTargetSpeed, curBonusPushToSpeed);
                }
            }

            // A bonus above the target decays at 1 per second, but only when not pushing and more
            // than 1 s after the last time the target exceeded MaxPushSpeed or the board was
            // airborne. A bonus of 14 over a target of 8 reaches 8 after 1 s of delay plus 6 s of
            // decay.
            if (curBonusPushToSpeed > curTargetSpeed)
            {
                if (curTargetSpeed > MaxPushSpeed || isCurInAir)
                {
                    lastTimeImmununeToBonusDecayFixed = Time.fixedTime;
                }

                if (pushingInput < OptionsManager.DeadzonePushing && Time.fixedTime - lastTimeImmununeToBonusDecayFixed > BonusPushDecayDelay)
                {
                    curBonusPushToSpeed = Mathf.Max(curBonusPushToSpeed - BonusPushDecayRate * Time.fixedDeltaTime, curTargetSpeed);
                }
            }
            // Inputs are read only here, at physics rate. A crashed rider feeds zeros, which also
            // reports zero steering to listeners.
            if (!ourSkateboard.Rider.IsCrashed)
            {
                UpdateTwistInput(ourSkateboard.Rider.boardControl.TwistInput);
                // Push input is updated before steering because UpdateSteeringInput reads
                // pushingUpInputDeadzoned to scale its boost.
                UpdatePushingInput(ourSkateboard.Rider.boardControl.PushingInput);
                UpdateSteeringInput(ourSkateboard.Rider.boardControl.SteeringInput);
            }
            else
            {
                UpdateTwistInput(0f);
                UpdatePushingInput(0f);
                UpdateSteeringInput(0f);
            }



            #region Velocity Smoothing
            // The write index advances before the write and wraps at 20, so the newest sample
            // overwrites the oldest one.
            lastVelocityHistoryChanged++;
            if (lastVelocityHistoryChanged >= velocityHistory.Length)
            {
                lastVelocityHistoryChanged = 0;
            }

            velocityHistory[lastVelocityHistoryChanged] = ourSkateboard.RigidBody.velocity;

            Vector3 sum = Vector3.zero;
            for (int i = 0; i < velocityHistory.Length; i++)
            {
                sum += velocityHistory[i];
            }


            averageVelocity = sum / velocityHistory.Length;
            averageFlatVelocity = averageVelocity;
            averageFlatVelocity.y = 0f;
            #endregion

            // Scraping a side in the air, with no trick and no ramp, wipes target and bonus speed.
            if (!ourSkateboard.Trick.IsBusy() && isCurInAir && ourSkateboard.IsScrapingSides && curRamp == null)
            {
                curTargetSpeed = 0f;
                curBonusPushToSpeed = 0f;
            }

            // In a vert, a nose or tail scrape against an upward-facing surface (normal-up dot
            // over 0.8) also wipes all speed.
            if (isCurInAir && ourSkateboard.IsScrapingNoseTail && curVert != null && curRamp == null)
            {
                if (Vector3.Dot(ourSkateboard.LastScrapeHit.normal, Vector3.up) > 0.8f)
                {
                    curTargetSpeed = 0f;
                    curBonusPushToSpeed = 0f;
                }
            }

            // Grounded away from ramps and above MaxPushSpeed, both speeds lose 0.2 per second
            // once 7 s have passed since the last slope or air time; the target stops at 10 and
            // the bonus at 0.
            if (curRamp == null && !isCurInAir && curTargetSpeed > MaxPushSpeed && hitFlatlandsAt + FlatlandsSpeedLossDelay < Time.timeSinceLevelLoad)
            {
                float flatlandsSpeedLoss = FlatlandsSpeedLossRate * Time.fixedDeltaTime;
                curTargetSpeed = Mathf.Max(curTargetSpeed - flatlandsSpeedLoss, MaxPushSpeed);
                curBonusPushToSpeed = Mathf.Max(curBonusPushToSpeed - flatlandsSpeedLoss, 0f);
            }

            // Twist alone drives rotation unless it is near zero, in which case steering replaces
            // it. If the two agree in sign they add, with steering boosted in the air: twist 0.5
            // and steering 0.4 give 0.9 on the ground and 0.5 + 0.4 × 4.53 ≈ 2.31 in the air.
            // Opposite signs leave twist alone.
            float appliedSteeringAndTwisting = twistInputDeadzoned;
            float appliedSteeringAndTwistingAirOnly = twistInputDeadzoned;


            if (MathHelper.IsNearZero(twistInputDeadzoned))
            {
                appliedSteeringAndTwisting = steeringInputDeadzoned;
                appliedSteeringAndTwistingAirOnly = steeringInputDeadzoned;
            }
            else
            {
                if (appliedSteeringAndTwisting * steeringInputDeadzoned > 0f)
                {
                    appliedSteeringAndTwisting += steeringInputDeadzoned;
                    appliedSteeringAndTwistingAirOnly += steeringInputDeadzoned * SteerAndTwistAirBoost;
                }
            }


            if (isCurInAir)
            {
                // Spin torque is withheld while a trick blocks twisting or once the yaw rate
                // already exceeds AirTwistMax; canDoTricks only gates the damping applied further
                // down.
                bool doSpinning = true;
                bool canDoTricks = true;
                if (ourSkateboard.Trick.IsBusy())
                {
                    canDoTricks = false;
                }

                if (ourSkateboard.Trick.IsBlockingTwist())
                {
                    doSpinning = false;
                }

                Vector3 vertAxisVel = Vector3.Project(ourSkateboard.RigidBody.angularVelocity, ourSkateboard.RigidBody.transform.up);
                if (vertAxisVel.magnitude > AirTwistMax)
                {
                    doSpinning = false;
                }

                if (doSpinning)
                {
                    if (!MathHelper.IsNearZero(appliedSteeringAndTwistingAirOnly))
                    {
                        // Torque is applied about the board's current up axis, mirrored by
                        // forwardScalar so the spin follows the stick when riding tail first.
                        Vector3 torque = ourSkateboard.RigidBody.transform.up * appliedSteeringAndTwistingAirOnly * forwardScalar * AirTwistTorque;
                        ourSkateboard.RigidBody.AddTorque(torque);
                    }
                }

                //twist score tracking
                {
                    // The first non-ollie trick in a jump restarts twist scoring from the current
                    // heading; tilting back also restarts it.
                    if (!hasTrickedInAir && ourSkateboard.Trick.IsPlayingTrick() && !ourSkateboard.Trick.LastTrickWasOllie())
                    {
                        hasTrickedInAir = true;
                        isScoringTwist = false;
                    }

                    if (IsTiltedBack)
                    {
                        isScoringTwist = false;
                    }

                    if (!isScoringTwist)
                    {
                        lastScoredTwistForward = ourSkateboard.RigidBody.transform.forward;
                        isScoringTwist = true;
                        sumScoredTwist = 0;
                    }
                    else
                    {
                        // Each time the heading has turned more than 120° from the last counted
                        // heading, 180° is added and the running total is reported. A spin of
                        // about 250° reports 180 and then 360.
                        if (Vector3.Angle(lastScoredTwistForward, ourSkateboard.RigidBody.transform.forward) > DegreesToTwist180)
                        {
                            sumScoredTwist += 180;
                            lastScoredTwistForward = ourSkateboard.RigidBody.transform.forward;
                            ourSkateboard.Combo.AddTwist(sumScoredTwist);
                        }
                    }

                    // Grind, manual and lip tricks stop scoring, which resets the heading and
                    // total on the next step.
                    if (isScoringTwist)
                    {
                        if (ourSkateboard.Trick.IsPlayingTrick())
                        {
                            PlayTrick.TrickCategory trickCategory = ourSkateboard.Trick.GetPlayingTrickCategory();
                            switch (trickCategory)
                            {
                                case PlayTrick.TrickCategory.Grind:
                                    isScoringTwist = false;
                                    break;
                                case PlayTrick.TrickCategory.Manual:
                                    isScoringTwist = false;
                                    break;
                                case PlayTrick.TrickCategory.Lip:
                                    isScoringTwist = false;
                                    break;
                                default:
                                    isScoringTwist = true;
                                    break;
                            }
                        }
                    }

                }

                // Capture into a vert happens only on the takeoff step, with verts not ignored and
                // no trick playing other than a held trick or a manual; a manual is stopped first.
                // The captured zone is nextVert, which may be null.
                if (curVert == null)
                {
                    if (!wasInAirFixed && !ignoreVertsUntilStable)
                    {
                        if (!ourSkateboard.Trick.IsPlayingTrick() || ourSkateboard.Trick.IsPlayingHeldTrick() || ourSkateboard.Trick.IsPlayingManual())
                        {
                            if (ourSkateboard.Trick.IsPlayingManual())
                            {
                                ourSkateboard.Trick.ForceStop();
                            }
                            curVert = nextVert;
                        }
                    }

                    
                    // While not in a vert at this point, air damping is disabled for this step,
                    // even if the board was captured just above.
                    canDoTricks = false;
                }
                else
                {
                    // Once the board is past either side edge of its vert, it moves to the
                    // neighbouring zone on that side and snaps into its plane on this step.
                    if (curVert.leftNeighbor != null || curVert.rightNeighbor != null)
                    {
                        bool isRight = true;
                        if (curVert.IsToSideOfVert(ourSkateboard.RigidBody.transform.position, out isRight))
                        {
                            VertZone transitionTowards = null;
                            if(isRight)
                            {
                                transitionTowards = curVert.rightNeighbor;
                            }
                            else
                            {
                                transitionTowards = curVert.leftNeighbor;
                            }

                            if (transitionTowards != null)
                            {
                                curVert = transitionTowards;
                                shouldSnapIntoVert = true;
                            }
                        }
                    }


                }
                if (curVert != null)
                {
                    // The up axis is steered toward the plane normal unless a non-held trick is
                    // playing, so flip tricks can rotate freely.
                    if (!ourSkateboard.Trick.IsPlayingTrick() || ourSkateboard.Trick.IsPlayingHeldTrick())
                    {
                        ourSkateboard.RigidBody.AddTorque(MathHelper.CalculateTorqueForAligment(ourSkateboard, VertOrientingTorque, curVert.VertPlaneNormal, Direction.Up));
                    }

                    Vector3 targetVertPos = curVert.PointInVertPlane(ourSkateboard.RigidBody.position);

                    // Velocity toward or away from the plane is removed and replaced by a pull
                    // toward it of at most 0.1 (the TimeToClearRamp value). This holds the board
                    // in the plane while keeping its motion along the plane.
                    if (!shouldSnapIntoVert)
                    {
                        Vector3 deltaVec = targetVertPos - ourSkateboard.RigidBody.transform.position;
                        float deltaMag = deltaVec.magnitude;
                        deltaVec.Normalize();

                        Vector3 relativeVertVelocity = ourSkateboard.RigidBody.velocity - Vector3.Project(ourSkateboard.RigidBody.velocity, deltaVec);

                        if (curVert.hasSpeedLimit)
                        {
                            Vector3 relativeVertVelocityInVert = Vector3.Project(relativeVertVelocity, curVert.VertPlaneUp);


                            // An upward velocity along the vert's up axis above the zone's limit
                            // is cut back to exactly vertSpeedLimit, which caps how high the board
                            // can rise.
                            if (relativeVertVelocityInVert.y > 0 && relativeVertVelocityInVert.magnitude > curVert.vertSpeedLimit)
                            {


                                relativeVertVelocity -= relativeVertVelocityInVert;
                                relativeVertVelocity += curVert.VertPlaneUp * curVert.vertSpeedLimit;
                            }
                        }

                        ourSkateboard.RigidBody.velocity = relativeVertVelocity + deltaVec * Mathf.Min(deltaMag, TimeToClearRamp);
                    }
                    else
                    {
                        // A pending snap teleports straight onto the plane instead of easing in;
                        // it is cleared afterward so the teleport happens once.
                        ourSkateboard.MoveTo(targetVertPos, ourSkateboard.RigidBody.rotation);
                    }

                    shouldSnapIntoVert = false;
                }

                // Airborne steps release the hold on a direction flip, so the board may flip again
                // on its first grounded step.
                retainForwardScalarUntilMoving = false;

                if (canDoTricks)
                {
                    ourSkateboard.RigidBody.angularVelocity *= AirTorqueDampening;
                }

                isTiltedBack = false;
                isTiltedForward = false;
                isFlatTwisting = false;
            }
            else
            {
                // AllWheelsGrounded is what clears ignoreVertsUntilStable and
                // retainForwardUntilStable later in this branch.
                bool allGrounded = ourSkateboard.AllWheelsGrounded;


                float localSpeed = ourSkateboard.LocalSpeed;

                // After a flip the direction is held until speed exceeds 0.3 or a trick starts,
                // which stops it from flipping back and forth near standstill.
                if (retainForwardScalarUntilMoving)
                {
                    if (Mathf.Abs(localSpeed) > BarelyMovingSpeedCutoff || ourSkateboard.Trick.IsBusy())
                    {
                        retainForwardScalarUntilMoving = false;
                    }
                }



                // Grinding clears any known vert and blocks vert capture, except on generated
                // transfer rails.
                if (ourSkateboard.Trick.IsPlayingGrind() && !ourSkateboard.Trick.IsPlayingTransfer())
                {
                    nextVert = null;
                    IgnoreVertsUntilStable();
                }

                // The first lip step remembers the vert it was entered from, or the nearby
                // nextVert; OllieOutOfLip returns to it. The memory is cleared once no trick is
                // busy.
                if (ourSkateboard.Trick.IsPlayingLip())
                {
                    if (vertBeforeLip == null)
                    {
                        vertBeforeLip = curVert;

                        if (vertBeforeLip == null)
                        {
                            vertBeforeLip = nextVert;
                        }
                    }
                }
                else if (!ourSkateboard.Trick.IsBusy())
                {
                    vertBeforeLip = null;
                }

                // Vert state never holds on the ground; being grounded ends any vert the board was
                // held in.
                curVert = null;
                shouldSnapIntoVert = false;


                hasTrickedInAir = false;
                isScoringTwist = false;


                if (((ignoreVertsUntilStable && (!ourSkateboard.Trick.IsPlayingTrick() || ourSkateboard.Trick.IsPlayingManual()))) && allGrounded)
                {
                    ignoreVertsUntilStable = false;
                }

                bool isApplyingBrakes = false;
                if (!ourSkateboard.Trick.IsPlayingTrick() || ourSkateboard.Trick.IsPlayingManual())
                {
                    // Alignment to the travel direction is attempted only on the first grounded
                    // step after air, unless retainForwardUntilStable is set or the board is
                    // tilted back.
                    bool doAlign = wasInAirFixed;
                    if(retainForwardUntilStable)
                    {
                        doAlign = false;
                    }


                    if (IsTiltedBack)
                    {
                        doAlign = false;
                    }

                    // Slope speed changes apply when the ground normal is more than about 14° from
                    // vertical (up-dot below 0.97).
                    if (!IsTiltedBack && Vector3.Dot(wasLastGroundedOn.normal, Vector3.up) < 0.97f)
                    {
                        // Facing downhill, the target grows each step by the slope's dot times
                        // 0.2: with a dot of -0.5 it gains 0.1 per fixed step, capped at 15.
                        if (dotForwardContribution <= 0)
                        {
                            curTargetSpeed = Mathf.Min(curTargetSpeed + -dotForwardContribution * RollingSpeedChangeForAngledBoard, RollToSpeedMax);

                            lastTimeSkatingFlat_Fixed = Time.timeSinceLevelLoad;
                        }
                        else if (doAlign)
                        {
                            // On landing facing uphill, if the average velocity along the surface
                            // is heading down while the board points up, the target is negated;
                            // the flip below then turns the board round.
                            if ((AverageVelocity - Vector3.Project(AverageVelocity, wasLastGroundedOn.normal)).y < 0f && RollingDirection.y > 0)
                            {
                                curTargetSpeed = -curTargetSpeed;
                                doAlign = false;
                            }
                        }
                        else
                        {
                            bool ignoreRollingDecay = false;
                            if (OptionsManager.Cheats_StickyWheels)
                            {
                                ignoreRollingDecay = true;
                            }

                            if (!ignoreRollingDecay)
                            {
                                // Facing uphill, the target falls by the slope's dot times the
                                // rate each step. The rate is the ramp's own value on a ramp, 0.17
                                // within 0.2 s of the last downhill or flat step, and 0.2
                                // otherwise. The sticky wheels cheat skips this loss.
                                float rollingSpeedChange = RollingSpeedChangeForAngledBoard;
                                if (curRamp != null)
                                {
                                    rollingSpeedChange = curRamp.GetRollingSpeedChange(curTargetSpeed);
                                }
                                else if (lastTimeSkatingFlat_Fixed + RollingSpeedChangeForAngledBoard > Time.timeSinceLevelLoad)
                                {
                                    rollingSpeedChange = RollingSpeedChangeWhenPumpingUp;
                                }

                                curTargetSpeed += -dotForwardContribution * rollingSpeedChange;
                            }
                        }

                        // A negative target means gravity has won: the direction flips, listeners
                        // are told, the flip is held until moving, and the target's sign is
                        // restored.
                        if (!retainForwardScalarUntilMoving && curTargetSpeed < 0f)
                        {
                            forwardScalar = -forwardScalar;

                            if (OnForwardSwitched != null)
                            {
                                OnForwardSwitched(forwardScalar);
                            }

                            retainForwardScalarUntilMoving = true;
                            curTargetSpeed = -curTargetSpeed;
                        }

                        // The bonus never falls below the slope-driven target, so a speed gained
                        // downhill can later be pushed to again.
                        curBonusPushToSpeed = Mathf.Max(curBonusPushToSpeed, curTargetSpeed);
                    }
                    else
                    {
                        // Near-level ground counts as skating flat, which opens the 0.2 s window
                        // for the smaller uphill loss.
                        lastTimeSkatingFlat_Fixed = Time.timeSinceLevelLoad;
                    }

                    if (doAlign)
                    {
                        TryToAlignRelativeForwardToVelocity();
                        doAlign = false;
                    }

                    float curForce = 0f;

                    // Braking only works when the ground is flat enough: (1 - |slope|)^2 must
                    // exceed 0.2, which fails for slopes beyond about 0.55.
                    if (pushingInput < -OptionsManager.DeadzoneBraking)
                    {
                        float flatness = (1f - Mathf.Abs(worserDotContribution));
                        flatness *= flatness;

                        if (flatness > 0.2f)
                        {
                            // On flat ground at a 50 Hz step, the target drops by 7 × 0.02 = 0.14
                            // per step, and the drop shrinks with the slope.
                            float adjustedBrakingRate = BrakingRate * Time.fixedDeltaTime * flatness;

                            if (curTargetSpeed > adjustedBrakingRate)
                            {
                                curTargetSpeed -= adjustedBrakingRate;
                            }
                            else
                            {
                                // A target smaller than one step's braking is zeroed instead of
                                // going negative.
                                if (Mathf.Abs(curTargetSpeed) < adjustedBrakingRate)
                                {
                                    curTargetSpeed = 0f;
                                }
                            }

                            curForce = BrakingForce;

                            // pushingDownInputDeadzoned is negative, so this gives a backward
                            // force whose size follows how far the stick is pulled.
                            curForce *= pushingDownInputDeadzoned;

                            isApplyingBrakes = true;
                        }

                    }
                    else
                    {
                        // Without braking, the full skating force applies whenever the board is
                        // below the target speed.
                        curForce = SkatingForce;
                    }

                    if (curForce > 0)
                    {
                        // Force is applied only while below the target, at the pushing truck
                        // position. The board reports pushing only while more than 0.5 below the
                        // target.
                        if (localSpeed * forwardScalar < curTargetSpeed)
                        {
                            ourSkateboard.RigidBody.AddForceAtPosition(ourSkateboard.RigidBody.transform.forward * curForce * forwardScalar, ourSkateboard.PushingTruckForcePosition);
                            if (curTargetSpeed - localSpeed * forwardScalar > MinSpeedToCountAsPush)
                            {
                                isPushing = true;
                                isBraking = false;
                            }
                            else
                            {
                                isPushing = false;
                                isBraking = false;
                            }
                        }
                        else
                        {
                            isPushing = false;
                            isBraking = false;
                        }
                    }
                    else if (curForce < 0 && localSpeed * forwardScalar > 0)
                    {
                        // The negative force acts only while moving forward, and the board reports
                        // braking only above 0.5.
                        ourSkateboard.RigidBody.AddForceAtPosition(ourSkateboard.RigidBody.transform.forward * curForce * forwardScalar, ourSkateboard.PushingTruckForcePosition);

                        if (localSpeed * forwardScalar > 0.5f)
                        {
                            isBraking = true;
                            isPushing = false;
                        }
                        else
                        {
                            isBraking = false;
                            isPushing = false;
                        }

                        // If LocalSpeed, read after the force, has changed sign compared with
                        // before, the board and wheels are stopped dead rather than rolling
                        // backward.
                        float speedAfterBrake = ourSkateboard.LocalSpeed;
                        if ((localSpeed < 0f && speedAfterBrake > 0f) || (localSpeed > 0f && speedAfterBrake < 0f))
                        {
                            ourSkateboard.RigidBody.velocity = Vector3.zero;
                            ourSkateboard.ResetWheelVelocityToBoard();
                        }
                    }
                    else
                    {
                        isBraking = false;
                        isPushing = false;
                    }

                    // Once all wheels touch outside a trick, the landing alignment hold is
                    // released.
                    if (allGrounded)
                    {
                        retainForwardUntilStable = false;
                    }
                }
                else
                {
                    isBraking = false;
                    isPushing = false;
                }

                // Braking tip-up is 30°. Manual tilts from the trick use 23°, and forward tilts
                // use a negative angle to lean the other way.
                float curTipUpAngle = BrakingTipUpAngle;


                bool isTipBack = false;
                bool isTipForward = false;


                if (!ourSkateboard.Trick.IsBusy())
                {
                    // Holding a hard brake below a speed of 1 tips the board onto its tail when no
                    // trick is busy.
                    if (isApplyingBrakes && Mathf.Abs(ourSkateboard.LocalSpeed) < TiltBackMaxSpeed && curBrakingHardTime > 0)
                    {
                        isTipBack = true;
                    }
                }
                else
                {
                    if (!ourSkateboard.Trick.IsPlayingGrind())
                    {
                        isTipBack = ourSkateboard.Trick.IsTiltingBackward();
                        isTipForward = ourSkateboard.Trick.IsTiltingForward();
                        curTipUpAngle = ManualTipUpAngle;

                        if (isTipForward)
                        {
                            curTipUpAngle = -curTipUpAngle;
                        }
                    }
                }


                isTiltedBack = false;
                isTiltedForward = false;
                isFlatTwisting = false;

                if (isTipBack || isTipForward)
                {
                    RaycastHit newRayInfo;
                    // The ray runs 1 unit down the ground normal, which is FlatlandsDotCutoff ×
                    // 20. Without a hit no tilt is applied and both tilt flags stay false.
                    if (Physics.Raycast(ourSkateboard.RigidBody.position, -wasLastGroundedOn.normal, out newRayInfo, FlatlandsDotCutoff * 20, (int)ourSkateboard.GroundsAgainst, QueryTriggerInteraction.Ignore))
                    {
                        Vector3 rawForward = MathHelper.GetDirectionByTransform(ourSkateboard, Direction.Forward);
                        Vector3 appliedForward = rawForward - Vector3.Project(rawForward, newRayInfo.normal);

                        // The target forward is the forward flattened onto the hit surface and
                        // then rotated toward its normal by the tip angle, so the nose or tail
                        // lifts by that many degrees.
                        appliedForward = Vector3.RotateTowards(appliedForward.normalized, newRayInfo.normal, Mathf.Deg2Rad * curTipUpAngle, 0);
                        Vector3 targetForward = appliedForward.normalized;
                        ourSkateboard.RigidBody.AddTorque(MathHelper.CalculateTorqueForAligment(ourSkateboard, TiltUpTorque, targetForward, Direction.Forward));

                        // While tilted, combined steering and twist turn the board about the
                        // ground normal at a fixed torque.
                        ourSkateboard.RigidBody.AddTorque(wasLastGroundedOn.normal * appliedSteeringAndTwisting * forwardScalar * TiltedUpSteeringTorque);

                        isTiltedBack = isTipBack;
                        isTiltedForward = isTipForward;
                    }
                }
                else if (Mathf.Abs(appliedSteeringAndTwisting) > 0)
                {
                    // Flat twisting turns the board on the spot at full torque up to a speed of 2,
                    // then fades linearly to zero at 4.
                    if (Mathf.Abs(ourSkateboard.LocalSpeed) < FlatTwistStoppedMaxSpeed + FlatTwistStoppedMaxSpeedBlendIn)
                    {
                        float variableRollengForce = 1f;
                        if (Mathf.Abs(ourSkateboard.LocalSpeed) > FlatTwistStoppedMaxSpeed)
                        {
                            // At a speed of 3 the factor is 1 - (3 - 2) / 2 = 0.5; the literal 2s
                            // match FlatTwistStoppedMaxSpeed and the blend-in width.
                            variableRollengForce = 1f - ((Mathf.Abs(ourSkateboard.LocalSpeed) - 2f) / 2f);
                        }

                        ourSkateboard.RigidBody.AddTorque(ourSkateboard.RigidBody.transform.up * appliedSteeringAndTwisting * forwardScalar * FlatTwistRollingTorque * variableRollengForce);
                        isFlatTwisting = true;
                    }
                    else
                    {
                        // Above the flat-twist speed only the twist input turns the board, and
                        // steering alone adds no torque here.
                        if (Mathf.Abs(twistInputDeadzoned) > 0)
                        {
                            ourSkateboard.RigidBody.AddTorque(ourSkateboard.RigidBody.transform.up * twistInputDeadzoned * forwardScalar * FlatTwistStoppedTorque);
                        }
                    }
                }


            }

            wasInAirFixed = isCurInAir;

            // While the brake is off, the pose is saved each step; while on, the board is sent
            // back to the saved pose every step, which freezes it in place.
            if (!ApplyingParkingBrake())
            {
                parkingBrakePos = ourSkateboard.RigidBody.position;
                parkingBrakeRot = ourSkateboard.RigidBody.rotation;
            }
            else
            {
                if(UIManager.IsCreateABirbShowingDeck())
                {
                    Vector3 deckForwardTilt = ourSkateboard.transform.forward * ForwardScalar;

                    // The deck is shown lifted and tilted only if nothing lies within 2.4 units
                    // above the board and the rolling direction is not nearly straight up.
                    if (!Physics.Raycast(ourSkateboard.RigidBody.position, Vector3.up, CreateABirbDeckOffsetUp * 2f, (int)ourSkateboard.GroundsAgainst, QueryTriggerInteraction.Ignore) && Vector3.Dot(deckForwardTilt, Vector3.up) < 0.95f)
                    {
                        Vector3 lrcrossUp = Vector3.Cross(Vector3.up, deckForwardTilt);

                        lrcrossUp = lrcrossUp.normalized;

                        // The tilt axis is horizontal and perpendicular to the rolling direction,
                        // so the deck pitches by -15° about it.
                        Quaternion deckRot = Quaternion.AngleAxis(CreateABirbDeckTilt, lrcrossUp);

                        
                        ourSkateboard.Teleport(parkingBrakePos + new Vector3(0,CreateABirbDeckOffsetUp,0), deckRot * parkingBrakeRot);
                    }
                    else
                    {
                        ourSkateboard.Teleport(parkingBrakePos, parkingBrakeRot);
                    }


                }
                else
                {
                    ourSkateboard.Teleport(parkingBrakePos, parkingBrakeRot);
                }

               
            }
        }

        #endregion

        /// <summary>
        /// Sets the board upright in the air, facing its travel direction or facing out of the vert
        /// it is in. It refuses when grounded or when any collider on the ground layers is within
        /// 0.35 units, and returns whether it moved the board.
        /// </summary>
        public bool FlattenBoardInAir()
        {
            if (!ourSkateboard.IsOnAir)
                return false;

            float backOutRadius = 0.35f;

            Collider[] results = Physics.OverlapSphere(ourSkateboard.transform.position, backOutRadius, (int)ourSkateboard.GroundsAgainst);
            if (results != null && results.Length != 0)
            {
                Debug.Log("Can't flatten board, too close to other stuff!");
                return false;
            }

            // Horizontal average velocity sets the heading by default.
            Vector3 targetDir = AverageFlatVelocity;

            if (curVert != null)
            {
                targetDir = curVert.VertPlaneNormal;

                // In a vert, the heading starts from the plane normal and is turned about the
                // plane's up axis by the signed angle between plane up and the rolling direction,
                // so a board angled across the ramp lands angled the same way. The board then
                // leaves the vert.
                float angleToUp = Vector3.Angle(curVert.VertPlaneUp, ourSkateboard.transform.forward * ForwardScalar);

                if (Vector3.Dot(ourSkateboard.transform.forward * ForwardScalar, curVert.VertPlaneRight) < 0f)
                {
                    angleToUp *= -1f;
                }

                if (Vector3.Dot(ourSkateboard.transform.forward * ForwardScalar, curVert.VertPlaneUp) < 0f)
                {
                    angleToUp *= -1f;
                }

                targetDir = Quaternion.AngleAxis(angleToUp, curVert.VertPlaneUp) * targetDir;

                curVert = null;
                nextVert = null;
            }
            else if (targetDir.magnitude < 0.01f)
            {
                // Near standstill, the flattened rolling direction is used, and world forward if
                // even that is degenerate.
                targetDir = ourSkateboard.transform.forward * ForwardScalar;
                targetDir -= Vector3.Project(targetDir, Vector3.up);

                if (targetDir.magnitude < 0.01f)
                {
                    targetDir = Vector3.forward;
                }
            }

            targetDir.Normalize();
            // The look direction is multiplied by forwardScalar again, so a tail-first board ends
            // with its rolling direction along targetDir.
            ourSkateboard.MoveTo(ourSkateboard.transform.position, Quaternion.LookRotation(targetDir * ForwardScalar, Vector3.up));

            return true;
        }

        /// <summary>
        /// Drops both the current and the pending vert and blocks capture until the board is
        /// grounded stable.
        /// </summary>
        public void IgnoreVertsUntilStable()
        {
            curVert = null;
            nextVert = null;
            ignoreVertsUntilStable = true;
        }

        /// <summary>
        /// Skips the landing alignment of TryToAlignRelativeForwardToVelocity until all wheels are
        /// grounded outside a trick.
        /// </summary>
        public void RetainForwardUntilStable()
        {
            retainForwardUntilStable = true;
        }

        /// <summary>
        /// Flips forwardScalar when the board's rolling direction, flattened onto the ground plane,
        /// opposes the flattened average velocity. Both are skipped if either points almost
        /// straight along the normal.
        /// </summary>
        public bool TryToAlignRelativeForwardToVelocity()
        {
            float upFactor = Vector3.Dot(RollingDirection, wasLastGroundedOn.normal);

            if (upFactor > 0.97f)
            {
                return false;
            }

            float aUpFactor = Vector3.Dot(AverageVelocity, wasLastGroundedOn.normal);

            if (aUpFactor > 0.97f)
            {
                return false;
            }

            Vector3 rollingDirFlat = RollingDirection - Vector3.Project(RollingDirection, wasLastGroundedOn.normal);
            Vector3 averageVelocityFlat = AverageVelocity - Vector3.Project(AverageVelocity, wasLastGroundedOn.normal);


            // The dot uses the unnormalised average velocity, so the -0.1 threshold is reached
            // sooner at higher speed. At speed 4 heading opposite a fully flat rolling direction
            // the dot is -4.
            if (Vector3.Dot(rollingDirFlat, averageVelocityFlat) < -TurnAroundOnLandingThreshold)
            {
                forwardScalar = -forwardScalar;

                if (OnForwardSwitched != null)
                {
                    OnForwardSwitched(forwardScalar);
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns to forward rolling at rest. The bonus speed survives while the pet screen is
        /// open or the rider has bailed.
        /// </summary>
        public void ResetMovement()
        {
            forwardScalar = 1f;
            curTargetSpeed = 0;
            curBrakingHardTime = 0;
            if (!UIManager.IsShowingPetTheBirb() && !ourSkateboard.RiderBailed)
            {
                curBonusPushToSpeed = 0;
            }

            curVert = null;
            nextVert = null;

            hasAppliedTransfer = false;
            ignoreVertsUntilStable = false;
            retainForwardUntilStable = false;

            retainForwardScalarUntilMoving = false;
        }



        /// <summary>
        /// curVert is the vert the board is held in while airborne, nextVert the one touched on the
        /// ground that may capture it, and lastVert the previous frame's curVert used for landing
        /// checks.
        /// </summary>
        VertZone curVert;
        VertZone nextVert;
        VertZone lastVert;
        /// <summary>
        /// When set, the next air step teleports onto the vert plane instead of pulling toward it.
        /// </summary>
        bool shouldSnapIntoVert;


        VertZone vertBeforeLip;


        #region Transfer
        /// <summary>
        /// From a vert, either builds a generated rail arc that carries the board into a
        /// neighbouring vert, or pushes the board straight out of the vert. It needs the board
        /// airborne, rising, in a vert and not yet transferred this jump. With onlyTransferIntoVert
        /// it only does the first.
        /// </summary>
        public bool TransferFromVert(bool onlyTransferIntoVert = false)
        {
            if (curVert == null)
            {
                return false;
            }


            if (hasAppliedTransfer)
            {
                return false;
            }

            if (!ourSkateboard.IsOnAir)
            {
                return false;
            }

            // A falling board cannot transfer; only upward motion qualifies.
            if (ourSkateboard.RigidBody.velocity.y < 0)
            {
                return false;
            }

            Vector3 vertEdgeTowardsPos;
            VertZone newVertTowards = curVert.FindTransferVert(ourSkateboard.RigidBody.position, out vertEdgeTowardsPos);

            if (newVertTowards != null)
            {
                // The landing point, taken one unit above the target vert's plane point, must have
                // no ground within 1.05 below it.
                if (Physics.Raycast(newVertTowards.PointInVertPlane(vertEdgeTowardsPos) + Vector3.up, -Vector3.up, 1.05f, (int)ourSkateboard.GroundsAgainst, QueryTriggerInteraction.Ignore))
                {
                    return false;
                }
                Vector3 deltaTowards = vertEdgeTowardsPos - ourSkateboard.RigidBody.position;
                float walkingDistance = deltaTowards.magnitude;
                deltaTowards.Normalize();

                // The arc turns about a horizontal axis perpendicular to the travel direction;
                // normDeltaTowards is that axis and also the up hint for rail orientation.
                Vector3 normDeltaTowards = Quaternion.AngleAxis(90, Vector3.up) * deltaTowards;

                int lineCount = 9;
                float anglePer = 180f / (lineCount - 1);

                Vector3 up = Vector3.up;
                // Arc lift shrinks with distance. With a distance of 2 and a plane adjustment of
                // 0.5, t = 2 / 3 gives 0.67; any distance at or beyond 2.5 plus the adjustment
                // gives 0.5.
                up *= Mathf.Lerp(1f, 0.5f, walkingDistance / (2.5f + newVertTowards.planeAdjustment));

                // The arc centre is halfway along, raised by that lift. Its radius is half the
                // distance, and midpoint is the arc top one radius above the centre.
                Vector3 cpoint = ourSkateboard.RigidBody.position + deltaTowards * walkingDistance / 2f + up;

                Vector3 cvec = (ourSkateboard.RigidBody.position + up) - cpoint;
                Vector3 midpoint = cpoint + Vector3.up * cvec.magnitude;

                Vector3 rollAwayPoint = midpoint + cvec;

                // A ray across the top of the arc, from above the start side toward the midpoint
                // and twice the radius long, aborts the transfer if it hits ground.
                if (Physics.Raycast(rollAwayPoint, (midpoint - rollAwayPoint).normalized, cvec.magnitude * 2f, (int)ourSkateboard.GroundsAgainst, QueryTriggerInteraction.Ignore))
                {
                    return false;
                }

                ourSkateboard.Trick.ForceStop();

                // Eleven nodes are created: the board position, nine arc points 22.5° apart
                // sweeping cvec through 180°, and the edge point. Arc heights are stretched by
                // 1.3.
                GrindableRail[] rails = new GrindableRail[lineCount + 2];
                for (int i = 0; i < rails.Length; i++)
                {
                    GameObject lineGO = new GameObject();
                    GrindableRail newRail = lineGO.AddComponent<GrindableRail>();
                    newRail.GrindableType = GrindableTypes.Transfer;

                    if (i == 0)
                    {
                        lineGO.transform.position = ourSkateboard.RigidBody.position;
                    }
                    else if (i == rails.Length - 1)
                    {
                        lineGO.transform.position = vertEdgeTowardsPos;
                    }
                    else
                    {

                        Vector3 nPos = Quaternion.AngleAxis(anglePer * (i - 1), normDeltaTowards) * cvec;
                        nPos.y *= 1.3f;

                        lineGO.transform.position = nPos + cpoint;
                    }

                    rails[i] = newRail;

                    // Nodes are linked both ways in order, forming a rail from the board to the
                    // target edge.
                    if (i != 0)
                    {
                        rails[i].prevGrindable = rails[i - 1];
                        rails[i - 1].nextGrindable = rails[i];
                    }
                }

                // Each node faces the next node; the last node copies the one before it.
                for (int i = 0; i < rails.Length; i++)
                {
                    if (rails[i].nextGrindable != null)
                    {
                        rails[i].gameObject.transform.rotation = GrindableRail.GenerateRailOrientation(rails[i].gameObject.transform.position, rails[i].nextGrindable.gameObject.transform.position, normDeltaTowards);
                    }
                    else
                    {
                        rails[i].gameObject.transform.rotation = rails[i - 1].gameObject.transform.rotation;
                    }
                }

                // The transfer trick starts on the first node, so the board rides the arc from its
                // current position.
                ourSkateboard.Trick.Play("Transfer", rails[0], null);
            }
            else if (!onlyTransferIntoVert)
            {
                // The outward push is refused if ground lies within 2.5 units behind the board,
                // against the plane normal.
                if (Physics.Raycast(ourSkateboard.RigidBody.position, -VertPlaneNormal, 2.5f, (int)ourSkateboard.GroundsAgainst))
                {
                    return false;
                }

                ourSkateboard.Trick.ForceStop();

                VertZone prevVert = curVert;//if we do this first we get an unexpected Vertzone from ollieing off

                curVert = null;
                ourSkateboard.Trick.ManuallyCorrectTo(-prevVert.VertPlaneNormal, Vector3.up);

                // Upward speed is capped at 5 before the outward push of 150 along the plane's
                // outward direction.
                if (ourSkateboard.Velocity.y > 5)
                {
                    Vector3 newVel = ourSkateboard.Velocity;
                    newVel.y = 5;
                    ourSkateboard.SetVelocity(newVel);
                }

                ourSkateboard.ApplyAcceleration(-prevVert.VertPlaneNormal * TransferPushForce);
            }

            // With onlyTransferIntoVert and no target vert, nothing was done, so the transfer
            // stays available.
            if(newVertTowards == null && onlyTransferIntoVert)
            {
                return false;
            }

            hasAppliedTransfer = true;
            return true;
        }


        /// <summary>
        /// Only checks that the board is airborne and not yet in a vert; it changes no state.
        /// </summary>
        public bool TransferIntoVert()
        {
            if (curVert != null)
            {
                return false;
            }

            if (!ourSkateboard.IsOnAir)
            {
                return false;
            }

            return true;
        }

        #endregion

        #region Ollies
        #region Ollie Into Vert

        /// <summary>
        /// Starts far in the past so the first ollie into a vert is not suppressed.
        /// </summary>
        float lastOllieIntoVert = -100f;

        private const float OllieIntoRampTiltCutoff = 0.9f;
        private const float OllieIntoVertTimeout = 1f;
        private const float OllieOutOfVertUpwardsCutoff = -0.1f;
        private const float OllieOutOfRampUpwardsCutoff = -0.1f;
        private const float OllieIntoVertForce = 200f;
        private const float OllieIntoRampForce = 200f;
        private const float OllieOutOfLipForce = 250f;
        

        /// <summary>
        /// Ollies up a vert or ramp by accelerating the board along its rolling direction. Within 1
        /// s of the last such ollie it returns true without applying force again, and it returns
        /// false when no vert or ramp is known.
        /// </summary>
        public bool OllieIntoVert()
        {
            if (nextVert == null && curRamp == null)
            {
                return false;
            }

            if (lastOllieIntoVert + OllieIntoVertTimeout > Time.timeSinceLevelLoad)
            {
                return true;
            }

            Vector3 ollieDir = RollingDirection;

            // The force is the literal 200 for both verts and ramps; OllieIntoVertForce and
            // OllieIntoRampForce are not read here.
            float ollieForce = 200f;

            if (nextVert != null)
            {
                // The ollie is refused when the average velocity points down the vert by more than
                // a dot of 0.1, meaning the board is skating down rather than up.
                if (Vector3.Dot(AverageVelocity.normalized, nextVert.VertPlaneUp) < OllieOutOfVertUpwardsCutoff)
                {
                    if (OptionsManager.Debug_RampOllies)
                    {
                        Debug.Log("No vert ollie (you're skating down the vert not up it): " + Mathf.Abs(Vector3.Dot(AverageVelocity.normalized, nextVert.VertPlaneRight)));
                    }
                    return false;
                }

                // Whichever branch runs, the component along the plane normal is removed, so the
                // ollie follows the vert's face; on a ramp alone the rolling direction is used
                // unchanged.
                if (Vector3.Dot(ollieDir, nextVert.VertPlaneNormal) > 0)
                {
                    ollieDir -= Vector3.Project(RollingDirection, nextVert.VertPlaneNormal);
                }
                else
                {
                    ollieDir -= Vector3.Project(RollingDirection, -nextVert.VertPlaneNormal);
                }

                ollieDir.Normalize();
                if (OptionsManager.Debug_RampOllies)
                {
                    Debug.Log("Vert ollie");
                }
            }

            ourSkateboard.ApplyAcceleration(ollieDir * ollieForce);

            lastOllieIntoVert = Time.timeSinceLevelLoad;
            SoundManager.PlaySoundGroup(sound_ollie, SoundManager.SoundCategories.SkateboardImpact, SoundManager.SoundEmitters.PC, this.gameObject.transform, true);
            return true;
        }

        #endregion

        #region Ollie Out Of Lip
        /// <summary>
        /// Ollies out of a lip stall. It returns to the remembered vert if there is one, pointing
        /// the board up the plane and pushing straight up it; otherwise it keeps the lip's
        /// orientation and pushes up and forward at 250.
        /// </summary>
        public bool OllieOutOfLip()
        {
            if (!ourSkateboard.Trick.IsPlayingLip())
            {
                return false;
            }

            Vector3 lipForward = ourSkateboard.Trick.GetLipForward();
            Vector3 lipUp = ourSkateboard.Trick.GetLipUp();
            Vector3 finalLipForward = lipForward;
            Vector3 finalLipUp = lipUp;

            ourSkateboard.Trick.ForceStop();

            // The remembered vert becomes current with a snap pending, and the lip memory is
            // cleared so a later lip records afresh.
            if (vertBeforeLip != null)
            {
                curVert = vertBeforeLip;

                nextVert = null;
                vertBeforeLip = null;
                shouldSnapIntoVert = true;

                lipForward = curVert.VertPlaneUp;
                lipUp = curVert.VertPlaneNormal;
                finalLipUp = curVert.VertPlaneUp;
                finalLipForward = Vector3.zero;
            }

            // The push direction is the normalised sum of up and forward: equal parts of each
            // without a vert, and purely the plane's up with one.
            ourSkateboard.Trick.ManuallyCorrectTo(lipForward, lipUp);

            ourSkateboard.ApplyAcceleration((finalLipUp + finalLipForward).normalized * OllieOutOfLipForce);
            SoundManager.PlaySoundGroup(sound_ollie, SoundManager.SoundCategories.SkateboardImpact, SoundManager.SoundEmitters.PC, this.gameObject.transform, true);
            return true;
        }
        #endregion
        #endregion

        /// <summary>
        /// Verts entered while grounded become nextVert, the capture candidate for the next
        /// takeoff; ramps are recorded whether grounded or airborne.
        /// </summary>
        private void OnTriggerEnter(Collider enteredCollider)
        {
            if (!ourSkateboard.IsOnAir)
            {
                VertZone newVert = enteredCollider.gameObject.GetComponent<VertZone>();
                if (newVert != null)
                {
                    nextVert = newVert;
                }
            }

            RampZone newZone = enteredCollider.gameObject.GetComponent<RampZone>();
            if (newZone != null)
            {
                curRamp = newZone;
            }
        }

        /// <summary>
        /// Each stay in a zone refreshes its expiry timer. A vert stay also lets an airborne board
        /// jump into that zone when CanTransitionToVert allows it.
        /// </summary>
        private void OnTriggerStay(Collider withinCollider)
        {
            VertZone newZone = withinCollider.gameObject.GetComponent<VertZone>();
            if (newZone != null)
            {
                lastVertTime = Time.timeSinceLevelLoad;

                if (CanTransitionToVert(newZone))
                {
                    lastVert = curVert = newZone;
                    shouldSnapIntoVert = true;
                }
            }


            if (withinCollider.gameObject.GetComponent<RampZone>() != null)
            {
                lastRampTime = Time.timeSinceLevelLoad;
            }
        }

        private const float CanTransitionVertAngleCutoff = 0.9f;

        /// <summary>
        /// Allows a mid-air switch only from a current vert into a different zone that is not in
        /// the same chain of neighbours. The two right axes must be within about 25° (dot at least
        /// 0.9), and the board must already be past a side edge of its current vert.
        /// </summary>
        private bool CanTransitionToVert(VertZone newVert)
        {
            if (curVert == null)
                return false;

            if (newVert == curVert)
            {
                return false;
            }

            if (!ourSkateboard.IsOnAir)
            {
                return false;
            }

            // Both chains are rewound to their leftmost zone and then compared pairwise left to
            // right; any shared zone means the neighbour logic in FixedUpdate handles the move
            // instead.
            VertZone leftCheckVert = curVert;
            while (leftCheckVert.leftNeighbor != null)
            {
                leftCheckVert = leftCheckVert.leftNeighbor;
            }

            VertZone rightCheckVert = newVert;
            while (rightCheckVert.leftNeighbor != null)
            {
                rightCheckVert = rightCheckVert.leftNeighbor;
            }

            VertZone finalRightCheck = rightCheckVert;
            while(leftCheckVert != null)
            {
                rightCheckVert = finalRightCheck;
                while (rightCheckVert != null)
                {
                    if (leftCheckVert == rightCheckVert)
                    {
                        return false;
                    }

                    rightCheckVert = rightCheckVert.rightNeighbor;
                }
                leftCheckVert = leftCheckVert.rightNeighbor;
            }

            if (Vector3.Dot(curVert.VertPlaneRight, newVert.VertPlaneRight) < CanTransitionVertAngleCutoff)
            {
                return false;
            }

            bool isRight = false;
            if (!curVert.IsToSideOfVert(ourSkateboard.RigidBody.position, out isRight))
            {
                return false;
            }

            return true;
        }

        public float GetMaxPushSpeed()
        {
            return MaxPushSpeed;
        }


        #region Bailing

        /// <summary>
        /// Solid hits drop the vert hold unless a trick is busy or the board just left a trick
        /// element; every solid hit is passed to the trick system.
        /// </summary>
        void OnCollisionEnter(Collision collision)
        {
            if (collision.collider == null || collision.collider.isTrigger)
                return;


            if (!ourSkateboard.Trick.WasJustOnElement && !ourSkateboard.Trick.IsBusy())
            {
                curVert = null;

            }
            ourSkateboard.Trick.HitSomething(collision);
        }


        #endregion
        #region Visual Tweaks
        [Header("Visual Tweaks")]
        [SerializeField]
        float TruckTurnPerSecond = 60f;

        /// <summary>
        /// Truck angle from the previous frame, so Update can limit how fast the visible trucks
        /// turn.
        /// </summary>
        float lastTruckAngle;
        #endregion
    }


}
