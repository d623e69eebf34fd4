/*
 * Moves a detached Rigidbody each physics step to act as the point and heading the skater camera
 * follows. Position comes from a four-sample rolling average of the board's center of mass, or of
 * the rider's get-up point while crashed. Grind, lip or truck points replace it during those
 * moves, and an eased vertical offset lifts it. Rotation is a flattened heading toward the board's
 * travel, grind, lip or vert direction, turned at a capped rate and held when the board is slow or
 * airborne outside vert. During a crash, position and rotation chase the rider at capped rates.
 */
using UnityEngine;
using Skatebirb.Managers;
using Skatebirb.Util;

namespace Skatebirb.Camera
{
    public class FollowSkaterLookAt : MonoBehaviour
    {
        /// <summary>
        /// Last heading written. It is reused whenever no new heading is computed and is the
        /// starting point for each rate-limited turn.
        /// </summary>
        private Quaternion lastLockedRot = Quaternion.identity;
        private Vector3 lastTargetPoint = Vector3.zero;
        private bool retainOldRotation = false;
        /// <summary>
        /// Current vertical lift of the target point, eased toward 1 normally or toward -0.8 in
        /// vert.
        /// </summary>
        private float lastVertOffset = 0f;
        private Vector3 lastFlatForward;

        private bool wasBailed = false;
        private bool shouldResetCenterOfMassHistory = true;
        private Rigidbody rigidRef = null;
        private Vector3 lastCenterOfMass;
        /// <summary>
        /// Ring buffer of recent positions that is averaged to smooth the target;
        /// lastCenterOfMassHistoryChanged is the slot written most recently.
        /// </summary>
        private Vector3[] centerOfMassHistory = new Vector3[CenterOfMassHistoryLength];
        private int lastCenterOfMassHistoryChanged = 0;

        private const int CenterOfMassHistoryLength = 4;
        private const float BailedMovePerSec = 10f;
        private const float BailedRotationPerSec = 180f;
        private const float BailedMovePerSecBodyVelCutoff = 15f;
        private const float LockRotationBelowSpeed = 0.5f;
        private const float VerticalLookAtOffset = 1f;
        private const float VerticalInVertOffset = -0.8f;
        private const float DownVertOffsetPerSec = 6f;
        private const float UpVertOffsetPerSec = 8f;
        private const float MaxRotationPerSecond = 1200f;

        private void Awake()
        {
            // Unparents the object so that it moves only through its own Rigidbody.
            gameObject.transform.parent = null;
            rigidRef = gameObject.GetComponent<Rigidbody>();
            lastVertOffset = VerticalLookAtOffset;
        }

		private void FixedUpdate()
		{
            // Stop using center of mass history if we crash, we want to avoid the lag, and stay on the person.
            if (wasBailed != ImportantStuff.PlayerSkateboard.Rider.IsCrashed)
            {
                // wasBailed still holds the previous step's crash state here. Refilling every slot
                // when it flips makes the average switch to the new source at once, instead of
                // blending old samples for four steps.
                shouldResetCenterOfMassHistory = true;
            }

            if (shouldResetCenterOfMassHistory == true)
            {
                for (int i = 0; i < CenterOfMassHistoryLength; ++i)
                {
                    if (ImportantStuff.PlayerSkateboard.Rider.IsCrashed)
                        centerOfMassHistory[i] = ImportantStuff.PlayerSkateboard.Rider.GetBackUpHere.position;
                    else
                        centerOfMassHistory[i] = ImportantStuff.PlayerSkateboard.RigidBody.worldCenterOfMass;
                }
                shouldResetCenterOfMassHistory = false;
            }
            // Store current CenterOfMass in history.
            lastCenterOfMassHistoryChanged++;
            // Wraps the slot index over 0 to 3, overwriting the oldest sample.
            if (lastCenterOfMassHistoryChanged >= CenterOfMassHistoryLength)
                lastCenterOfMassHistoryChanged = 0;
            if (ImportantStuff.PlayerSkateboard.Rider.IsCrashed)
                centerOfMassHistory[lastCenterOfMassHistoryChanged] = ImportantStuff.PlayerSkateboard.Rider.GetBackUpHere.position;
            else
                centerOfMassHistory[lastCenterOfMassHistoryChanged] = ImportantStuff.PlayerSkateboard.RigidBody.worldCenterOfMass;

            // Get the average CenterOfMass.
            Vector3 calcedCenterOfMass = Vector3.zero;
            for (int i = 0; i < CenterOfMassHistoryLength; ++i)
            {
                calcedCenterOfMass += centerOfMassHistory[i];
            }
            // E.g. samples at heights 0, 1, 2 and 3 average to 1.5, lagging the newest sample.
            Vector3 targetPoint = calcedCenterOfMass / CenterOfMassHistoryLength;

            // Our target rotation.
            Quaternion targetRotation = Quaternion.identity;

            // If rider is crashed the camera goes towards them, limited so we can lag behind them to be clear what is happening on fast crashes.
            if (ImportantStuff.PlayerSkateboard.Rider.IsCrashed == true)
            {
                retainOldRotation = true;

                // While the crash body moves at up to 15 units per second, the point moves at most
                // 10 units per second (0.2 per step at 0.02 s). Above that speed, the point jumps
                // straight to the averaged target.
                if (ImportantStuff.PlayerSkateboard.Rider.CrashBody.velocity.magnitude <= BailedMovePerSecBodyVelCutoff)
                {
                    targetPoint = Vector3.MoveTowards(rigidRef.position, targetPoint, BailedMovePerSec * Time.fixedDeltaTime);
                }
                // Turns toward the get-up point's rotation at 180 degrees per second and stores
                // the result, so heading resumes from here after the crash.
                targetRotation = lastLockedRot = Quaternion.RotateTowards(rigidRef.rotation, ImportantStuff.PlayerSkateboard.Rider.GetBackUpHere.rotation, BailedRotationPerSec * Time.fixedDeltaTime);

                wasBailed = true;
            }
            else    
            // If rider is not crashed.
            {
                wasBailed = false;

                float vertPointYOffsetToUse = VerticalLookAtOffset;
                bool ongrindMove = false;
                bool onLipMove = false;
                bool inVertMove = false;

                // Grind takes priority over lip, then tilt, then vert; only the vert case changes
                // the vertical offset.
                if (ImportantStuff.PlayerSkateboard.Trick.IsPlayingGrind() == true)
                {
                    targetPoint = ImportantStuff.PlayerSkateboard.Trick.GetGrindTargetPos();
                    ongrindMove = true;
                }
                else if (ImportantStuff.PlayerSkateboard.Trick.IsPlayingLip() == true)
                {
                    targetPoint = ImportantStuff.PlayerSkateboard.Trick.GetLipTargetPos();
                    onLipMove = true;
                }
                else if (ImportantStuff.PlayerSkateboard.Movement.IsTiltedUp == true)
                {
                    if (ImportantStuff.PlayerSkateboard.Movement.IsTiltedBack == true)
                        targetPoint = ImportantStuff.PlayerSkateboard.RelBackTruckForcePosition;
                    else
                        targetPoint = ImportantStuff.PlayerSkateboard.RelFrontTruckForcePosition;
                }
                else if (ImportantStuff.PlayerSkateboard.Movement.IsInVert == true)
                {
                    vertPointYOffsetToUse = VerticalInVertOffset;
                    inVertMove = true;
                }

                // Eases down at 6 per second and up at 8 per second, clamping on overshoot, so
                // going from 1 to -0.8 takes 0.3 seconds.
                if (vertPointYOffsetToUse < lastVertOffset)
                {
                    lastVertOffset -= DownVertOffsetPerSec * Time.fixedDeltaTime;
                    if (lastVertOffset < vertPointYOffsetToUse)
                    {
                        lastVertOffset = vertPointYOffsetToUse;
                    }
                }
                else if (vertPointYOffsetToUse > lastVertOffset)
                {
                    lastVertOffset += UpVertOffsetPerSec * Time.fixedDeltaTime;
                    if (lastVertOffset > vertPointYOffsetToUse)
                    {
                        lastVertOffset = vertPointYOffsetToUse;
                    }
                }
                
                targetPoint.y += lastVertOffset;

                // Heading is frozen below 0.5 average speed and when airborne while neither in
                // vert nor tilted up.
                if (ImportantStuff.PlayerSkateboard.Movement.AverageSpeed < LockRotationBelowSpeed)
                {
                    retainOldRotation = true;
                }
                else if (ImportantStuff.PlayerSkateboard.IsOnAir == true && ImportantStuff.PlayerSkateboard.Movement.IsInVert == false && ImportantStuff.PlayerSkateboard.Movement.IsTiltedUp == false)
                {
                    retainOldRotation = true;
                }
                else
                {
                    retainOldRotation = false;
                }

                if (retainOldRotation)
                {
                    targetRotation = lastLockedRot;
                }
                else
                {
                        // The default heading is the board's forward scaled by ForwardScalar, and
                        // a grind, lip or vert direction replaces it. The grind check and the
                        // lip/vert chain are separate, but the branches above set at most one of
                        // the flags.
                        Vector3 desiredVector = ImportantStuff.PlayerSkateboard.RigidBody.transform.forward * ImportantStuff.PlayerSkateboard.Movement.ForwardScalar;
                        if (ongrindMove == true)
                        {
                            desiredVector = ImportantStuff.PlayerSkateboard.Trick.GetGrindingDirection();
                        }
                        if (onLipMove == true)
                        {
                            desiredVector = -ImportantStuff.PlayerSkateboard.Trick.GetLipForward();
                        }
                        else if (inVertMove == true)
                        {
                            desiredVector = -ImportantStuff.PlayerSkateboard.Movement.VertPlaneNormal;
                        }

                        // Only rotate when there is a vague planar direction, otherwise this breaks.
                        if (Mathf.Abs(Vector3.Dot(desiredVector, Vector3.up)) < 0.95f)
                        {
                            lastFlatForward = desiredVector;
                            lastFlatForward.y = 0f;
                            lastFlatForward.Normalize();
                            targetRotation = Quaternion.LookRotation(lastFlatForward, Vector3.up);
                            // Caps turning at 1200 degrees per second, 24 per step at 0.02 s,
                            // starting from the last heading rather than the body's current
                            // rotation.
                            targetRotation = Quaternion.RotateTowards(lastLockedRot, targetRotation, MaxRotationPerSecond * Time.fixedDeltaTime);
                            lastLockedRot = targetRotation;
                        }
                        else
                        {
                            targetRotation = lastLockedRot;
                        }
                }
            }

            lastTargetPoint = targetPoint;

            // Applies the position and rotation worked out above through the Rigidbody in the same
            // physics step.
            rigidRef.MovePosition(targetPoint);

            // Rotate the look at object to skate board nose.
            rigidRef.MoveRotation(targetRotation);
        }
    }
}
