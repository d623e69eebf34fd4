using UnityEngine;
using Cinemachine;
using Skatebirb.Util;

namespace Skatebirb.Camera
{
    [AddComponentMenu("")] // Hide in menu.
    public class CinemachineSnapCamLogic : CinemachineExtension
    {
        private CinemachineComposer composerRef = null;
        private CinemachineTransposer transposerRef = null;
        private Vector3 defaultFollowOffset;

        // Used for when we let go of vert camera. If we hit a vert and use the vert cam font our vert offset is changed to make that work better.
        // We don't want to keep that change at the standard camera.
        private float vertOffsetOveride = 0f;

        // This is called from the controller.
        public void SetVertOffset(float newOffset)
        {
            // The new height takes effect at the next Body stage.
            vertOffsetOveride = newOffset;
        }

        protected override void PostPipelineStageCallback(CinemachineVirtualCameraBase vcam, CinemachineCore.Stage stage, ref CameraState state, float deltaTime)
        {
            // First time in post-pipeline, get refs.
            if (composerRef == null)
            {
                // This is a direct cast, so a vcam of another type throws here.
                CinemachineVirtualCamera virtCam = ((CinemachineVirtualCamera)vcam);
                if (virtCam != null)
                {
                    composerRef = virtCam.GetCinemachineComponent<CinemachineComposer>();
                    transposerRef = virtCam.GetCinemachineComponent<CinemachineTransposer>();
                }
                if (transposerRef != null)
                {
                    defaultFollowOffset = transposerRef.m_FollowOffset;
                    vertOffsetOveride = defaultFollowOffset.y;
                }
            }

            if (composerRef == null || transposerRef == null)
                return;

            if (stage == CinemachineCore.Stage.Body)
            {
                // Every Body stage pins the follow height to the override, overriding whatever the
                // transposer held.
                transposerRef.m_FollowOffset.y = vertOffsetOveride;
            }
        }
    }
}
