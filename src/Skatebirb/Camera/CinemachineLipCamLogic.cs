/*
 * Camera extension for lip tricks. The controller stores stick input with SetOrbitInput and can
 * place the camera once with SetLipFraming. On each Body stage of the Cinemachine pipeline, the
 * horizontal input turns the orbital transposer's X axis and the vertical input moves its follow
 * height. The first callback caches the composer and transposer and copies the transposer's follow
 * offset over the built-in default, which SetLipFraming then uses for distance and height.
 */
using UnityEngine;
using Cinemachine;

namespace Skatebirb.Camera
{
    [AddComponentMenu("")] // Hide in menu.
    public class CinemachineLipCamLogic : CinemachineExtension
    {
        private CinemachineComposer composerRef = null;
        private CinemachineOrbitalTransposer transposerRef = null;
        /// <summary>
        /// Degrees the framing position is swung to each side of the lip's forward direction,
        /// around the lip's up axis.
        /// </summary>
        [SerializeField] private float dramaticTilt = 15f;
        /// <summary>
        /// Only its absolute y and z are used, as height and distance; replaced by the transposer's
        /// offset on the first pipeline callback.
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

        // Places the camera on whichever tilted side of the lip is closer to the current camera.
        public void SetLipFraming(Vector3 curCamPos, Vector3 lipPos, Vector3 lipUp, Vector3 lipForward)
        {
            // With the default offset and a 15 degree tilt, pos1 is 6 units along lipForward
            // turned 15 degrees about lipUp, raised 2 units along lipUp; pos2 is the same turned
            // -15 degrees.
            Vector3 pos1 = lipPos + (Quaternion.AngleAxis(dramaticTilt, lipUp) * (lipForward * Mathf.Abs(defaultFollowOffset.z))) + (lipUp * Mathf.Abs(defaultFollowOffset.y));
            Vector3 pos2 = lipPos + (Quaternion.AngleAxis(-dramaticTilt, lipUp) * (lipForward * Mathf.Abs(defaultFollowOffset.z))) + (lipUp * Mathf.Abs(defaultFollowOffset.y));
            if ((pos1 - curCamPos).magnitude < (pos2 - curCamPos).magnitude)
                gameObject.transform.position = pos1;
            else
                gameObject.transform.position = pos2;
            // Faces the lip from the chosen side, keeping the lip's up as the camera's up.
            gameObject.transform.rotation = Quaternion.LookRotation((lipPos - gameObject.transform.position).normalized, lipUp);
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
                // No sensitivity scaling here: full stick adds 0.3 per Body callback, held between
                // 1 and 4.
                transposerRef.m_FollowOffset.y = Mathf.Clamp(transposerRef.m_FollowOffset.y + (lookVertInput * LookVertSpeed), MinOrbitHeight, MaxOrbitHeight);
            }
        }
    }
}
