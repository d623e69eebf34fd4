/*
 * Drives a Cinemachine state-driven camera by setting two animator bools that select either the
 * orbiting unified camera or the panning camera, and keeps both virtual cameras' field of view
 * matched to the options value with an optional zoom. The toggle methods only set flags and mark
 * the panning settings dirty; Update applies them every frame. Update also starts a pan by itself
 * while a transfer trick plays and holds it until the board is down or the rider crashes. Fixed
 * modes detach a separate look target into the world, and going back to unified or plain panning
 * parents it under the panning camera again.
 */
using UnityEngine;
using Skatebirb.Managers;
using Cinemachine;
using Skatebirb.Util;
using Skatebirb.Animation;

namespace Skatebirb.Camera
{
    //abstraction of Cinemachine stuff for easy access. independent of player or camera home
    public class SkateCamStateBrain:MonoBehaviour
    {
        #region State Machine Member Setup

        [Header("References")]
        private CinemachineStateDrivenCamera stateDrivenCameraRef;
        private Animator cameraAnimRef;
        private FollowSkaterLookAt followSkaterRef;
        [SerializeField] private CinemachineUnifiedCamLogic unifiedCamRef;
        [SerializeField] private CinemachinePanningCamLogic panningCamRef;
        [SerializeField] private Transform panningCamFixedLookTarget;

        private const float HeightOffGroundForAdjustment = 2f;
        private const float TiltTimeBeforeCameraLock = 0.5f;
        private const float MaxSpeedForLockon = 1f;
        private const float MaxDistanceForLockon = 1f;
        private const float HeadUpCutoff = 0.5f;

        private const float PivotInputDeadzone = 0.1f;
        private const float LipCamHoldDelay = 2;
        private const string UnifiedState = "Unified";
        private const string PanningState = "Panning";

        private float timeLastUntilted;
        private bool inputValuesHeld;
        private float lastHorizInput;
        private float lastVertInput;
        private float lastAppliedFOV;
        private bool panUntilLeaveVert;
        private bool shouldBePanning;
        private bool shouldBeFixedCam;

        private bool panningHasSpecificPos;
        private Vector3 panningSpecificPos;
        private Quaternion panningSpecificRot;

        private bool panningSettingsDirty;

        private bool shouldBeZooming;
        private float timeSpentZoomed;

        /// <summary>
        /// Fills the references lazily, in this order because the animator is taken from the
        /// state-driven camera found just before. It returns true in every case.
        /// </summary>
        private bool ValidateReferences()
        {
            if (stateDrivenCameraRef == null)
            {
                stateDrivenCameraRef = FindObjectOfType<CinemachineStateDrivenCamera>();
            }

            if (cameraAnimRef == null)
            {
                cameraAnimRef = stateDrivenCameraRef.m_AnimatedTarget;
            }

            if (followSkaterRef == null)
            {
                followSkaterRef = FindObjectOfType<FollowSkaterLookAt>();
            }

            return true;
        }
        #endregion
        /// <summary>
        /// Gives the game object of the child camera the state-driven camera is showing now, or
        /// null while it has no live child.
        /// </summary>
        public GameObject ActiveCameraObj
        {
            get
            {
                if (stateDrivenCameraRef.LiveChild == null) return null;
                return stateDrivenCameraRef.LiveChild.VirtualCameraGameObject;
            }
        }

        /// <summary>
        /// These read the animator bools, so they report what PanTarget or UseUnifiedCamera last
        /// set rather than the requested flags.
        /// </summary>
        public bool IsUnified { get { ValidateReferences(); return cameraAnimRef.GetBool(UnifiedState); } }
        public bool IsPanning { get { ValidateReferences(); return cameraAnimRef.GetBool(PanningState); } }
        /// <summary>
        /// Reports the requested zoom, not how far the FOV has moved.
        /// </summary>
        public bool IsZooming { get { ValidateReferences(); return shouldBeZooming; } }

        public void SkateboardTeleported()
        {
        }
        /// <summary>
        /// The values go to the unified camera at once rather than waiting for Update.
        /// </summary>
        public void SetOrbitInput(float xInput, float yInput, bool holdInputs)
        {
            inputValuesHeld = holdInputs;
            lastHorizInput = xInput;
            lastVertInput = yInput;
            if (unifiedCamRef != null)
            {
                unifiedCamRef.SetOrbitInput(lastHorizInput, lastVertInput);
            }
        }

        /// <summary>
        /// Clearing fixed mode and the specific pose makes panning start from the live camera's
        /// pose. The dirty flag makes the next PanTarget reposition the camera even when panning is
        /// already active.
        /// </summary>
        public void TogglePanningCamera(bool enabled)
        {
            shouldBePanning = enabled;
            shouldBeFixedCam = false;
            panningHasSpecificPos = false;
            panningSettingsDirty = true;
        }

        /// <summary>
        /// Panning starts from the caller's pose instead of the live camera's.
        /// </summary>
        public void TogglePanningCameraAtPoint(Vector3 newPanningPos, Quaternion newPanningRot)
        {
            shouldBePanning = true;
            shouldBeFixedCam = false;
            panningHasSpecificPos = true;
            panningSpecificPos = newPanningPos;
            panningSpecificRot = newPanningRot;
            panningSettingsDirty = true;
        }


        //does the same as above but doesn't care if skater moves off the path it's looking at. uses its own looktarget
        public void ToggleFixedCamera(bool enabled)
        {
            shouldBePanning = false;
            shouldBeFixedCam = enabled;
            panningHasSpecificPos = false;
            // Frees the look target and freezes it at the state-driven camera's current look-at
            // pose, so the view stays on that spot while the skater moves. This needs
            // stateDrivenCameraRef to have been filled by an earlier Update or property read.
            panningCamFixedLookTarget.parent = null;
            panningCamFixedLookTarget.position = stateDrivenCameraRef.m_LookAt.transform.position;
            panningCamFixedLookTarget.rotation = stateDrivenCameraRef.m_LookAt.transform.rotation;
            panningSettingsDirty = true;
        }
        /// <summary>
        /// Places the camera at the given pose and aims it at the current look-at pose, frozen
        /// there.
        /// </summary>
        public void ToggleFixedCameraAtPoint(Vector3 newPanningPos, Quaternion newPanningRot)
        {
            shouldBePanning = false;
            shouldBeFixedCam = true;
            panningHasSpecificPos = true;
            panningSpecificPos = newPanningPos;
            panningSpecificRot = newPanningRot;
            panningCamFixedLookTarget.parent = null;
            panningCamFixedLookTarget.position = stateDrivenCameraRef.m_LookAt.transform.position;
            panningCamFixedLookTarget.rotation = stateDrivenCameraRef.m_LookAt.transform.rotation;
            panningSettingsDirty = true;
        }
        /// <summary>
        /// Both the camera pose and the aim point come from the caller, so neither depends on the
        /// skater.
        /// </summary>
        public void ToggleFixedCameraAtPointLookingAtPoint(Vector3 newPanningPos, Quaternion newPanningRot, Vector3 newTargetPos, Quaternion newTargetRot)
        {
            shouldBePanning = false;
            shouldBeFixedCam = true;
            panningHasSpecificPos = true;
            panningSpecificPos = newPanningPos;
            panningSpecificRot = newPanningRot;
            panningCamFixedLookTarget.parent = null;
            panningCamFixedLookTarget.position = newTargetPos;
            panningCamFixedLookTarget.rotation = newTargetRot;
            panningSettingsDirty = true;
        }

        /// <summary>
        /// Only records the request. Update ramps the FOV and resets its timer when the zoom ends.
        /// </summary>
        public void ToggleCameraZoom(bool newZoom)
        {
            shouldBeZooming = newZoom;
        }
        private void Update()
        {
            if (!ValidateReferences())
            {
                return;
            }

            // Refreshed each frame while the board is not tilted up, so it holds the last time the
            // board was level.
            if (!ImportantStuff.PlayerSkateboard.Movement.IsTiltedUp)
            {
                timeLastUntilted = Time.timeSinceLevelLoad;
            }
            // Publishes this brain's camera as the shared main state camera whenever the two
            // differ.
            if (stateDrivenCameraRef != null && ImportantStuff.MainStateCamera != stateDrivenCameraRef)
            {
                ImportantStuff.MainStateCamera = stateDrivenCameraRef;
            }

            //update FOV
            float newFov = OptionsManager.FieldOfView;
            // The zoom narrows the FOV by 50 over 0.1 s. With an options FOV of 90, after 0.05 s
            // alpha is 0.5 and the FOV is 65; from 0.1 s on it stays at 40.
            if (shouldBeZooming)
            {
                timeSpentZoomed += Time.deltaTime;
                const float ZoomFOVAmount = 50f;
                const float ZoomLerpTime = 0.1f;

                float alpha = Mathf.Clamp(timeSpentZoomed / ZoomLerpTime, 0f, 1f);
                float zoomedFOV = newFov - ZoomFOVAmount;
                newFov = Mathf.Lerp(newFov, zoomedFOV, alpha);
            }
            else
            {
                timeSpentZoomed = 0;
            }

            // The lens is written only when the value changes, and both cameras get the same value
            // so switching between them keeps the framing. lastAppliedFOV starts at 0, so the
            // first frame with a nonzero FOV writes it.
            if (newFov != lastAppliedFOV)
            {
                CinemachineVirtualCamera asVCam;
                asVCam = (CinemachineVirtualCamera)unifiedCamRef.VirtualCamera;
                if (asVCam != null)
                {
                    asVCam.m_Lens.FieldOfView = newFov;
                }

                asVCam = (CinemachineVirtualCamera)panningCamRef.VirtualCamera;
                if (asVCam != null)
                {
                    asVCam.m_Lens.FieldOfView = newFov;
                }
                lastAppliedFOV = newFov;
            }

            //active panning cam target
            if (panUntilLeaveVert)
            {
                // The transfer pan ends on a crash, or once the transfer is over and the board is
                // no longer in the air, so it covers all the airtime after the trick.
                if (ImportantStuff.PlayerSkateboard.Rider.IsCrashed || (!ImportantStuff.PlayerSkateboard.Trick.IsPlayingTransfer() && !ImportantStuff.PlayerSkateboard.IsOnAir))
                {
                    panUntilLeaveVert = false;
                }
            }
            else if (ImportantStuff.PlayerSkateboard.Trick.IsPlayingTransfer())
            {
                // A transfer overrides any fixed camera or specific pose, so the pan starts from
                // the live camera. shouldBePanning is left as it was.
                panUntilLeaveVert = true;
                shouldBeFixedCam = false;
                panningHasSpecificPos = false;
            }

            //panning cam stuff
            if (shouldBePanning || shouldBeFixedCam || panUntilLeaveVert)
            {
                CinemachineVirtualCamera asVCam;
                asVCam = (CinemachineVirtualCamera)panningCamRef.VirtualCamera;

                // Fixed modes aim at the detached look target. Plain and transfer panning clear
                // LookAt, so no aim target is applied and the camera keeps the rotation it was
                // placed with.
                if (shouldBeFixedCam)
                {
                    if (asVCam.m_LookAt != panningCamFixedLookTarget)
                    {
                        asVCam.m_LookAt = panningCamFixedLookTarget;
                    }
                }
                else if (asVCam.m_LookAt != null)
                {
                    asVCam.m_LookAt = null;
                }
            }

            //set target based on if panning cam should be on or not
            if (shouldBePanning || shouldBeFixedCam || panUntilLeaveVert)
            {
                // Both methods return early when their mode is already set, so calling one every
                // frame costs only a check.
                PanTarget();
            }
            else
            {
                UseUnifiedCamera();
            }
        }

        private Vector3 snappedOnAtPos = Vector3.zero;
        /// <summary>
        /// Resets the orbit camera before flipping the bools, so the blend goes to a reset unified
        /// view. The look target then goes back under the panning camera.
        /// </summary>
        private void UseUnifiedCamera()
        {
            if (IsUnified)
            {
                return;
            }

            unifiedCamRef.ResetCameraPosition();
            cameraAnimRef.SetBool(UnifiedState, true);
            cameraAnimRef.SetBool(PanningState, false);
            ReattachPanningFixedLookAt();
        }

        /// <summary>
        /// Runs on entering panning, or while panning after a toggle marked the settings dirty, so
        /// a new pose or mode still takes effect.
        /// </summary>
        private void PanTarget()
        {
            if (IsPanning && !panningSettingsDirty)
            {
                return;
            }

            panningSettingsDirty = false;

            if (stateDrivenCameraRef.LiveChild != null)
            {
                // The camera is switched off while it is moved and then on again, so it starts
                // fresh at the new pose. With no live child it is left where it was.
                panningCamRef.gameObject.SetActive(false);
                if (panningHasSpecificPos)
                {
                    panningCamRef.gameObject.transform.position = panningSpecificPos;
                    panningCamRef.gameObject.transform.rotation = panningSpecificRot;
                }
                else
                {
                    // With no specific pose it starts exactly at the live camera's pose, so the
                    // cut into panning keeps the same view.
                    panningCamRef.gameObject.transform.position = stateDrivenCameraRef.LiveChild.VirtualCameraGameObject.transform.position;
                    panningCamRef.gameObject.transform.rotation = stateDrivenCameraRef.LiveChild.VirtualCameraGameObject.transform.rotation;
                }

                panningCamRef.gameObject.SetActive(true);
            }

            cameraAnimRef.SetBool(PanningState, true);
            cameraAnimRef.SetBool(UnifiedState, false);

            // In fixed mode the look target stays detached in the world; otherwise it follows the
            // panning camera again.
            if (!shouldBeFixedCam)
            {
                ReattachPanningFixedLookAt();
            }
        }

        /// <summary>
        /// Parents the look target under the panning camera with an identity local transform, so it
        /// sits at the camera's origin and moves with it until a fixed mode frees it.
        /// </summary>
        private void ReattachPanningFixedLookAt()
        {
            panningCamFixedLookTarget.parent = panningCamRef.gameObject.transform;
            panningCamFixedLookTarget.transform.localPosition = Vector3.zero;
            panningCamFixedLookTarget.transform.localRotation = Quaternion.identity;
            panningCamFixedLookTarget.transform.localScale = Vector3.one;

        }
    }
}
