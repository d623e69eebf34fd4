/*
 * Combines orbit control with automatic framing for vert and lip moves on one orbital transposer.
 * The controller stores stick input through SetOrbitInput. On each Body stage of the Cinemachine
 * pipeline, the callback decides recentering, passes horizontal input to the X axis and picks a
 * target follow height and distance. These are fixed vert values while the board is in vert or
 * playing a lip trick, and otherwise the stick-adjusted skating height at a distance of 2. The
 * current offset is then stepped toward the target at fixed rates per second, so mode changes ease
 * in rather than jump.
 */
using UnityEngine;
using Cinemachine;
using Skatebirb.Managers;
using Skatebirb.Util;

namespace Skatebirb.Camera
{
    [AddComponentMenu("")] // Hide in menu.
    public class CinemachineUnifiedCamLogic : CinemachineExtension
    {
        private CinemachineOrbitalTransposer transposerRef = null;

        private Vector3 defaultFollowOffset;
        private bool isRecentering = true;
        /// <summary>
        /// Board position recorded when stick input paused recentering; the pause lifts once the
        /// board is more than 1 unit from it.
        /// </summary>
        private Vector3 disabledRecenteringAt = Vector3.zero;
        /// <summary>
        /// Skating height remembered through vert or lip moves so it can be restored when they end;
        /// starts at 0.5.
        /// </summary>
        private float lastSkatingOrbitalHeight = 0.5f;

        // For checking when we should auto-recenter with skate input.
        private bool blockRecenteringUntilMove = false;

        // We store this input for the next frame, unity input atrs get reset every FixedUpdate.
        private float lookHorizInput = 0f;
        private float lookVertInput = 0f;

        /// <summary>
        /// True while the last Body callback used vert targets; the first skating callback after
        /// that snaps the height back to lastSkatingOrbitalHeight.
        /// </summary>
        private bool wasUsingVertOffsets = false;

        private const float MinOrbitHeight = -0.5f;     // Can go down quite low when vert.
        private const float MaxOrbitHeight = 4f;
        private const float MaxOrbitSpeed = 300f;
        private const float LookVertSpeed = 0.05f;
        private const float OrbitHeightForSkating = 0.5f;
        private const float OrbitHeightForVert = 1.5f;
        private const float SpeedForRecentering = 0.5f;
        private const float FollowDisForSkating = 2f;
        private const float FollowDisForVert = 3f;
        /// <summary>
        /// Distance ramp of 2 units per second, so going from -2 to -3 takes half a second.
        /// </summary>
        private const float FollowDisChangePerSec = 2f;
        /// <summary>
        /// Height ramp of 10 units per second, e.g. 0.2 per callback at a deltaTime of 0.02.
        /// </summary>
        private const float FollowHeightChangePerSec = 10f;

        // This is called from the controller.
        public void SetOrbitInput(float xInput, float yInput)
        {
            // While not paused, only a stick movement past the 0.1 deadzone records the position
            // that starts the pause.
            if (blockRecenteringUntilMove == false && ImportantStuff.PlayerSkateboard != null)
            {
                if (Mathf.Abs(xInput) > 0.1f || Mathf.Abs(yInput) > 0.1f)
                {
                    blockRecenteringUntilMove = true;
                    disabledRecenteringAt = ImportantStuff.PlayerSkateboard.RigidBody.position;
                }
            }

            lookHorizInput = xInput;
            lookVertInput = yInput;
        }

        // Called from GameStyleManager when player resets.
        public void ResetCameraPosition()
        {
           // Called when the player resets, so no stored stick input carries over into the next
           // Body callback.
           lookHorizInput = 0f;
           lookVertInput = 0f;
            if (transposerRef != null)
                transposerRef.m_XAxis.m_InputAxisValue = 0f;
            isRecentering = true;
            blockRecenteringUntilMove = false;
        }

        protected override void PostPipelineStageCallback(CinemachineVirtualCameraBase vcam, CinemachineCore.Stage stage, ref CameraState state, float deltaTime)
        {
            if (Application.isPlaying == false)
                return;

            // First time in post-pipeline, get refs.
            if (transposerRef == null)
            {
                CinemachineVirtualCamera virtCam = ((CinemachineVirtualCamera)vcam);
                if (virtCam != null)
                {
                    transposerRef = virtCam.GetCinemachineComponent<CinemachineOrbitalTransposer>();
                }
                if (transposerRef != null)
                {
                    defaultFollowOffset = transposerRef.m_FollowOffset;
                }
            }

            // Unlike the other camera extensions, this one needs only the orbital transposer.
            if (transposerRef == null)
                return;

            if (stage == CinemachineCore.Stage.Body)
            {
                if (ImportantStuff.PlayerSkateboard != null && blockRecenteringUntilMove == true)
                {
                    // The pause ends once flat speed reaches 0.5 or the board is more than 1 unit
                    // from where the pause began.
                    if (ImportantStuff.PlayerSkateboard.FlatSpeed >= SpeedForRecentering)
                    {
                        blockRecenteringUntilMove = false; ;
                    }
                    else
                    {
                        if (Vector3.Distance(ImportantStuff.PlayerSkateboard.RigidBody.position, disabledRecenteringAt) > 1f)
                        {
                            blockRecenteringUntilMove = false;
                        }
                    }
                }

                // Decide when to autorecenter to target heading.
                if (ImportantStuff.PlayerSkateboard == null)
                {
                    isRecentering = true;
                }
                else if (ImportantStuff.PlayerSkateboard.Movement.IsTiltedUp == true)
                {
                    // Here tilting up or bailing keeps recentering on and clears any pause, rather
                    // than turning recentering off.
                    isRecentering = true;
                    blockRecenteringUntilMove = false;
                }
                else if (ImportantStuff.PlayerSkateboard.RiderBailed == true)
                {
                    isRecentering = true;
                    blockRecenteringUntilMove = false;
                }
                else if (blockRecenteringUntilMove == true)
                {
                    isRecentering = false;
                }
                else
                {
                    isRecentering = true;
                }

                // A camera that is not live always keeps recentering enabled.
                if (CinemachineCore.Instance.IsLive(vcam) == false)
                    isRecentering = true;

                transposerRef.m_RecenterToTargetHeading.m_enabled = isRecentering;

                // Call set camera position heights.
                transposerRef.m_XAxis.m_InputAxisValue = lookHorizInput;
                // Horizontal orbit speed scales with the look-sensitivity option, e.g. 300 at
                // sensitivity 1.
                transposerRef.m_XAxis.m_MaxSpeed = MaxOrbitSpeed * OptionsManager.LookSensitivity;

                // Where we want to be.
                float newOrbitHeight = 0f;
                float newOrbitFollowDistanceZ = 0f;
                // With no skateboard, the street targets are used.
                if (ImportantStuff.PlayerSkateboard != null && ImportantStuff.PlayerSkateboard.Movement.IsInVert == true)
                {
                    // Vert and lip moves share the same targets: 1.5 high and 3 behind.
                    newOrbitFollowDistanceZ = -FollowDisForVert;
                    newOrbitHeight = OrbitHeightForVert;
                    wasUsingVertOffsets = true;
                }
                else if (ImportantStuff.PlayerSkateboard != null && ImportantStuff.PlayerSkateboard.Trick.IsPlayingLip() == true)
                {
                    newOrbitFollowDistanceZ = -FollowDisForVert;
                    newOrbitHeight = OrbitHeightForVert;
                    wasUsingVertOffsets = true;
                }
                else
                {
                    // When we let go make sure to restore whatever we were at previously.
                    if (wasUsingVertOffsets == true)
                    {
                        // Snaps straight back to the stored skating height instead of easing, so
                        // the vert height never carries into skating.
                        newOrbitHeight = transposerRef.m_FollowOffset.y = lastSkatingOrbitalHeight;
                        wasUsingVertOffsets = false;
                    }
                    else
                        newOrbitHeight = transposerRef.m_FollowOffset.y;

                    newOrbitFollowDistanceZ = -FollowDisForSkating;
                    // Stick input changes the skating height only here; at sensitivity 1, full
                    // stick adds 0.05 per callback within -0.5 to 4, and the result becomes the
                    // stored skating height.
                    newOrbitHeight = Mathf.Clamp(newOrbitHeight + (lookVertInput * LookVertSpeed * OptionsManager.LookSensitivity), MinOrbitHeight, MaxOrbitHeight);
                    lastSkatingOrbitalHeight = newOrbitHeight;
                }

                // Zoom out camera nicely at diff speeds (between skating mode and vert mode).
                if (transposerRef.m_FollowOffset.y < newOrbitHeight)
                {
                    // Steps toward the target and clamps on overshoot, so the offset lands exactly
                    // on it. In skating mode the target differs from the current height only by
                    // the stick step, which is reached in one callback whenever it is smaller than
                    // the ramp step.
                    transposerRef.m_FollowOffset.y += FollowHeightChangePerSec * deltaTime;
                    if (transposerRef.m_FollowOffset.y > newOrbitHeight)
                        transposerRef.m_FollowOffset.y = newOrbitHeight;
                }
                else if (transposerRef.m_FollowOffset.y > newOrbitHeight)
                {
                    transposerRef.m_FollowOffset.y -= FollowHeightChangePerSec * deltaTime;
                    if (transposerRef.m_FollowOffset.y < newOrbitHeight)
                        transposerRef.m_FollowOffset.y = newOrbitHeight;
                }

                // Follow distance is negative, meaning behind the target. With a target of -3 and
                // a current value of -2, z falls by 2 per second until clamped at -3.
                if (transposerRef.m_FollowOffset.z < newOrbitFollowDistanceZ)
                {
                    transposerRef.m_FollowOffset.z += FollowDisChangePerSec * deltaTime;
                    if (transposerRef.m_FollowOffset.z > newOrbitFollowDistanceZ)
                    {
                        transposerRef.m_FollowOffset.z = newOrbitFollowDistanceZ;
                    }
                }
                else if (transposerRef.m_FollowOffset.z > newOrbitFollowDistanceZ)
                {
                    transposerRef.m_FollowOffset.z -= FollowDisChangePerSec * deltaTime;
                    if (transposerRef.m_FollowOffset.z < newOrbitFollowDistanceZ)
                    {
                        transposerRef.m_FollowOffset.z = newOrbitFollowDistanceZ;
                    }
                }
            }
        }
    }
}
