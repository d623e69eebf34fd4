/*
 * Cinemachine extension whose post-pipeline callback changes no camera state; it returns at once
 * outside play mode and otherwise does nothing.
 */
using UnityEngine;
using Cinemachine;
using Skatebirb.Util;

namespace Skatebirb.Camera
{
    [AddComponentMenu("")] // Hide in menu.
    public class CinemachineLockBehindCamLogic : CinemachineExtension
    {
        protected override void PostPipelineStageCallback(CinemachineVirtualCameraBase vcam, CinemachineCore.Stage stage, ref CameraState state, float deltaTime)
        {
            if (Application.isPlaying == false)
                return;
        }
    }
}
