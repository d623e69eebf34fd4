/*
 * Drives the standard orbit camera. The controller stores stick input with SetOrbitInput, and on
 * each Body stage of the Cinemachine pipeline that input turns the orbital transposer's X axis and
 * moves its follow height, both scaled by the look-sensitivity option. The same callback decides
 * whether the transposer recenters behind the target heading. Recentering pauses after the player
 * looks around and resumes once the board moves away or picks up speed. GetVertOffset exposes the
 * last height written, and ResetCameraPosition clears input and turns recentering back on.
 */
using UnityEngine;
using Cinemachine;
using Skatebirb.Managers;
using Skatebirb.Util;

namespace Skatebirb.Camera
{
    [AddComponentMenu("")] // Hide in menu.
    public class CinemachineOrbitCamLogic : CinemachineExtension
    {
        private CinemachineComposer composerRef = null;
        private CinemachineOrbitalTransposer transposerRef = null;
        private Vector3 defaultFollowOffset;
        /// <summary>
        /// Mirrors the transposer's recenter-to-heading flag and is recomputed on every Body
        /// callback.
        /// </summary>
        private bool isRecentering = true;

        // For checking when we should auto-recenter with skate input.
        private bool blockRecenteringUntilMove = false;
        /// <summary>
        /// Board position captured when looking around paused recentering; moving more than 1 unit
        /// from it lifts the pause.
        /// </summary>
        private Vector3 disabledRecenteringAt = Vector3.zero;

        // Used for when we let go of vert camera. If we hit a vert and use the vert cam font our vert offset is changed to make that work better.
        // We don't want to keep that change at the standard camera.
        private float lastVertOffset = 0f;

        // We store this input for the next frame, unity input atrs get reset every FixedUpdate.
        private float lookHorizInput = 0f;
        private float lookVertInput = 0f;
        private const float MinOrbitHeight = -0.5f;     // Can go down quite low when vert.
        private const float MaxOrbitHeight = 4f;
        private const float MaxOrbitSpeed = 300f;
        private const float LookVertSpeed = 0.05f;
        private const float SpeedForRecentering = 0.5f;

        // This is called from the controller.
        public void SetOrbitInput(float xInput, float yInput)
        {
            // While not paused, only a stick movement past the 0.1 deadzone records a position;
            // further input during the pause keeps the original point.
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

        public float GetVertOffset()
        {
            // Follow height as of the last Body callback, or the transposer's starting height
            // after the first callback; 0 before any callback.
            return lastVertOffset;
        }

        public void ResetCameraPosition()
        {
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
            if (composerRef == null)
            {
                CinemachineVirtualCamera virtCam = ((CinemachineVirtualCamera)vcam);
                if (virtCam != null)
                {
                    composerRef = virtCam.GetCinemachineComponent<CinemachineComposer>();
                    transposerRef = virtCam.GetCinemachineComponent<CinemachineOrbitalTransposer>();
                }
                if (transposerRef != null)
                {
                    defaultFollowOffset = transposerRef.m_FollowOffset;
                    lastVertOffset = defaultFollowOffset.y;
                }
            }

            // Both components are needed; if either is missing, this logic does nothing for the
            // camera.
            if (composerRef == null || transposerRef == null)
                return;

            if (stage == CinemachineCore.Stage.Body)
            {
                if (ImportantStuff.PlayerSkateboard != null && blockRecenteringUntilMove == true)
                {
                    // The pause ends on a flat speed of 0.5 or more, or on straying over 1 unit
                    // from the paused point. Stick input therefore holds off recentering only
                    // while the board stays nearly still.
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
                    // Tilting up or bailing turns recentering off and drops any pause, so
                    // recentering resumes once these states end.
                    isRecentering = false;
                    blockRecenteringUntilMove = false;
                }
                else if (ImportantStuff.PlayerSkateboard.RiderBailed == true)
                {
                    isRecentering = false;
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

                // A camera that is not live keeps recentering enabled, whatever the checks above
                // decided.
                if (CinemachineCore.Instance.IsLive(vcam) == false)
                    isRecentering = true;

                transposerRef.m_RecenterToTargetHeading.m_enabled = isRecentering;

                // Call set camera position height.
                transposerRef.m_XAxis.m_InputAxisValue = lookHorizInput;
                // With a sensitivity of 1.5 the maximum orbit speed is 450.
                transposerRef.m_XAxis.m_MaxSpeed = MaxOrbitSpeed * OptionsManager.LookSensitivity;
                // At sensitivity 1, full stick adds 0.05 per Body callback, clamped to -0.5
                // through 4.
                transposerRef.m_FollowOffset.y = Mathf.Clamp(transposerRef.m_FollowOffset.y + (lookVertInput * LookVertSpeed * OptionsManager.LookSensitivity), MinOrbitHeight, MaxOrbitHeight);
                lastVertOffset = transposerRef.m_FollowOffset.y;
            }
        }
    }
}
