/*
 * Camera extension for vert riding. SetAligningVert places the camera once, out from a vert plane
 * and looking back at a target. On each Body stage of the Cinemachine pipeline, stored stick input
 * turns the orbital transposer's X axis and moves its follow height. The first callback caches the
 * composer and transposer and replaces the default offset with the transposer's.
 */
using UnityEngine;
using Cinemachine;
using Skatebirb.Util;

namespace Skatebirb.Camera
{
    [AddComponentMenu("")] // Hide in menu.
    public class CinemachineVertCamLogic : CinemachineExtension
    {
        private CinemachineComposer composerRef = null;
        private CinemachineOrbitalTransposer transposerRef = null;
        /// <summary>
        /// Only its absolute y and z are used, as height and distance in SetAligningVert;
        /// overwritten by the transposer's offset on the first callback.
        /// </summary>
        private Vector3 defaultFollowOffset = new Vector3(0f, 2f, -6f);

        private float lookHorizInput = 0f;
        private float lookVertInput = 0f;
        private const float MinOrbitHeight = 1f;
        private const float MaxOrbitHeight = 4f;
        private const float LookVertSpeed = 0.3f;

        // This is called from the controller.
        public void SetOrbitInput(float xInput, float yInput)
        {
            lookHorizInput = xInput;
            lookVertInput = yInput;
        }

        // Places the camera out from the vert plane, looking back at the target.
        public void SetAligningVert(Transform lookAt, VertZone vertToLookat)
        {
            // With the default offset, the camera sits 6 units along the plane normal and 2 units
            // along the plane's up from the target.
            gameObject.transform.position = lookAt.position + (vertToLookat.VertPlaneNormal * Mathf.Abs(defaultFollowOffset.z)) + (vertToLookat.VertPlaneUp * Mathf.Abs(defaultFollowOffset.y));
            // Looks back at the target, using the vert plane's up as the camera's up.
            gameObject.transform.rotation = Quaternion.LookRotation((lookAt.position - gameObject.transform.position).normalized, vertToLookat.VertPlaneUp);
        }

        protected override void PostPipelineStageCallback(CinemachineVirtualCameraBase vcam, CinemachineCore.Stage stage, ref CameraState state, float deltaTime)
        {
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
                }
            }

            if (composerRef == null || transposerRef == null)
                return;

            if (stage == CinemachineCore.Stage.Body)
            {
                // Call set camera position height.
                transposerRef.m_XAxis.m_InputAxisValue = lookHorizInput;
                // Full stick adds 0.3 per callback with no sensitivity scaling, held between 1 and
                // 4.
                transposerRef.m_FollowOffset.y = Mathf.Clamp(transposerRef.m_FollowOffset.y + (lookVertInput * LookVertSpeed), MinOrbitHeight, MaxOrbitHeight);
            }
        }
    }
}
