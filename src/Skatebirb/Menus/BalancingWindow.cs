/*
 * Shows one of two balance meters, normal or lip, while the player's board is balancing, and
 * rotates that meter's arm to the board's balance point. On each Shown frame it first picks a
 * meter from camera panning, the UI-disable option, the trick state and the accessibility setting.
 * It then rotates the visible arm, and only after that lets the base class advance transitions.
 * Both meters are hidden whenever showing or hiding begins.
 */
using Skatebirb.Gameplay;
using Skatebirb.Util;
using UnityEngine;
using UnityEngine.Video;

namespace Skatebirb.Menus
{
    public class BalancingWindow : BasicWindow
    {
        /// <summary>
        /// These are arm angle limits in degrees: the arm sweeps from +maxAnglePos down to
        /// -maxAngleNeg.
        /// </summary>
        [SerializeField]
        private float maxAngleNeg = 44;
        [SerializeField]
        private float maxAnglePos = 42;

        [SerializeField]
        protected RectTransform normalBalanceUI = null;
        [SerializeField]
        protected RectTransform normalBalanceArm = null;

        [SerializeField]
        protected RectTransform lipBalanceUI = null;
        [SerializeField]
        protected RectTransform lipBalanceArm = null;

        protected override void ShowingBegun()
        {
            HideBalancing();
            base.ShowingBegun();
        }

        protected override void HidingBegun()
        {
            HideBalancing();
            base.HidingBegun();
        }

        public override void UpdateWindow(float deltaTime)
        {
            // Meters and arm change only while fully Shown. During Showing or Hiding they keep
            // their last state.
            if (curWindowState == WindowState.Shown)
            {
                if (ImportantStuff.PlayerSkateboard.SkateCamera.IsPanning || Managers.OptionsManager.DisableUI)
                {
                    HideBalancing();
                }
                else if (ImportantStuff.PlayerSkateboard.Trick.IsBalancing() && AccessibilityControl.BalanceEnabled)
                {
                    if (ImportantStuff.PlayerSkateboard.Trick.IsPlayingLip())
                    {
                        ShowLipBalancing();
                    }
                    else
                    {
                        ShowNormalBalancing();
                    }
                }
                else
                {
                    HideBalancing();
                }

                RectTransform arm = null;
                if (normalBalanceArm.gameObject.activeInHierarchy)
                {
                    arm = normalBalanceArm;
                }
                else if (lipBalanceUI.gameObject.activeInHierarchy)
                {
                    arm = lipBalanceArm;
                }
                if (arm != null)
                {
                    Vector3 newRot = arm.rotation.eulerAngles;
                    // Lerp clamps BalancePoint to 0..1. With the defaults, 0 gives 42 degrees, 1
                    // gives -44, and 0.5 gives -1. The arm's x and y angles are kept as they were.
                    newRot.z = Mathf.Lerp(maxAnglePos, -maxAngleNeg, ImportantStuff.PlayerSkateboard.Movement.BalancePoint);
                    arm.rotation = Quaternion.Euler(newRot);
                }
            }
            base.UpdateWindow(deltaTime);
        }

        protected void ShowNormalBalancing()
        {

            normalBalanceUI.gameObject.SetActive(true);
            lipBalanceUI.gameObject.SetActive(false);
        }

        protected void ShowLipBalancing()
        {
            normalBalanceUI.gameObject.SetActive(false);
            lipBalanceUI.gameObject.SetActive(true);
        }

        protected void HideBalancing()
        {
            normalBalanceUI.gameObject.SetActive(false);
            lipBalanceUI.gameObject.SetActive(false);
        }

    }
}
