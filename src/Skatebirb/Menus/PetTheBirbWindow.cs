/*
 * Runs a petting mini-game around the player's bird. When showing begins, the camera rig is
 * detached and placed on the rider, the skate camera is fixed on two of the rig's points, and the
 * hand animation is reset; when hiding finishes, the rig is reattached and the hand restored to
 * the pose cached in Start. Each input frame awards a timed bonus when a recent pet coincides with
 * the rider being nudged, turns button presses into scritches and boops, closes the window on a
 * long bail or a nearly expired mission timer, and steers the hand around the bird. UpdateWindow
 * eases the combo and fancy gauges.
 */
using Skatebirb.Gameplay;
using Skatebirb.Managers;
using Skatebirb.Util;
using Skatebirb.Birbs;
using UnityEngine;
using UnityEngine.UI;

namespace Skatebirb.Menus
{
    public class PetTheBirbWindow : BasicWindow
    {
        [Header("References")]
        private Vector3 startingPos;
        private Quaternion startingRot;

        [Header("Camera Rig")]
        [SerializeField]
        protected Transform cameraRigParent;
        [SerializeField]
        protected Transform cameraMainBodyPoint;
        [SerializeField]
        protected Transform cameraMainBodyLookAt;

        [Header("Gauge References")]
        [SerializeField]
        protected Image comboGauge;
        [SerializeField]
        protected Image fancyGauge;

        [Header("Gauge Polish")]
        [SerializeField]
        protected AnimationCurve fancyGaugeCurve;

        [Header("THE HAND")]
        [SerializeField]
        protected Animator handAnimator;
        [SerializeField]
        protected Rigidbody handBody;
        private Vector3 defaultHandPos;
        private Quaternion defaultHandRot;
        /// <summary>
        /// Time the current bail started, or -1 while not bailed; cleared on hide.
        /// </summary>
        private float fellOffBoardAt = -1;
        /// <summary>
        /// Time of the last scritch or boop, -1 when cleared; -1 + 0.1 never exceeds the level
        /// time, so a cleared value blocks the bonus.
        /// </summary>
        private float lastPettedAt = -1;
        /// <summary>
        /// Earliest time for the next bonus; the initial -1 lets the first bonus fire without
        /// waiting.
        /// </summary>
        private float nextBonusAt = -1;
        private float PettingHandSpeed = 1;
        /// <summary>
        /// A pet counts toward a bonus only if it came less than 0.1 seconds before the nudge
        /// check.
        /// </summary>
        private const float PetCanBonusWindow = 0.1f;
        /// <summary>
        /// Each bonus or snap schedules the next bonus a random 0.5 to 3 seconds later.
        /// </summary>
        private const float MinBonusDelay = 0.5f;
        private const float MaxBonusDelay = 3.0f;
        private const float BonusFancyPerPet = 0.22f;
        private const float BonusFancyLastsFor = 10f;
        public const float MissionTimerPettingCutoff = 5f;
        private const float BailedTimeBeforeStopPetting = 1.5f;
        //these values match 1:1 to the 'Animations' on 'RoosterHand_Anim' Animator!
        private const string Variables_Pointing = "IsPointing";
        private const string Triggers_Scritch = "TriggerScritch";
        private const string Triggers_Boop = "TriggerBoop";
        private const string States_Boop = "Boop";
        private const string States_Scritch = "Scritch";

        /// <summary>
        /// Local-space box the hand is clamped to: x from -2 to 2, y from -0.25 to 1.75, with pitch
        /// held between -38 and 30 degrees on the left side.
        /// </summary>
        private const float PettingHandHorizMin = -2f;
        private const float PettingHandHorizMax = 2f;
        private const float PettingHandVertMin = -0.25f;
        private const float PettingHandVertMax = 1.75f;
        private const float PettingHandMaxRotX = 30f;
        private const float PettingHandMinRotX = -38f;
        /// <summary>
        /// The hand may not move to y below -0.2 while x is between -0.3 and 0.1.
        /// </summary>
        private const float PettingHandAvoidanceZoneMinX = -0.3f;
        private const float PettingHandAvoidanceZoneMaxX = 0.1f;
        private const float PettingHandAvoidanceZoneMinY = -0.2f;

        
        public enum CustomizationSelected
        {
            Overall,
            Hat,
            Back,
            Deck,
            Wheels,
            NumTypes,
            Invalid
        }

        protected override void Start()
        {
            base.Start();

            // Cached so HidingFinished can put the hand back after the player has moved it.
            defaultHandPos = handBody.transform.localPosition;
            defaultHandRot = handBody.transform.localRotation;
        }

        protected override void ShowingBegun()
        {
            base.ShowingBegun();

            GameObject rider = ImportantStuff.PlayerSkateboard.Rider.OurDecorator.gameObject;

            // Unparented so the rig sits in world space at the rider, facing the rider's forward
            // direction, with scale reset to one.
            cameraRigParent.parent = null;
            cameraRigParent.position = rider.transform.position;
            cameraRigParent.rotation = Quaternion.LookRotation(rider.transform.forward);
            cameraRigParent.localScale = Vector3.one;

            ImportantStuff.PlayerSkateboard.SkateCamera.ToggleFixedCameraAtPointLookingAtPoint(cameraMainBodyPoint.position, cameraMainBodyPoint.rotation, cameraMainBodyLookAt.position, cameraMainBodyLookAt.rotation);

            // Starts in the scritch state with pointing off, the non-pointing pose that the Ollie
            // button expects.
            handAnimator.Play(States_Scritch);
            handAnimator.SetBool(Variables_Pointing, false);
        }

        protected override void HidingFinished()
        {
            ImportantStuff.PlayerSkateboard.SkateCamera.TogglePanningCamera(false);

            //Put it back
            cameraRigParent.parent = gameObject.transform;
            // The rig is reparented at zero local offset, the bail timer cleared and the hand pose
            // restored before the base hide handling runs.
            cameraRigParent.localPosition = Vector3.zero;
            cameraRigParent.localRotation = Quaternion.identity;
            cameraRigParent.localScale = Vector3.one;

            fellOffBoardAt = -1f;
            handBody.transform.localPosition = defaultHandPos;
            handBody.transform.localRotation = defaultHandRot;

            base.HidingFinished();
        }

        public override void HandleInput(float deltaTime, Rewired.Player playerInput)
        {
            base.HandleInput(deltaTime, playerInput);

            if (CurWindowState != WindowState.Shown)
            {
                return;
            }

            if (ImportantStuff.PlayerSkateboard.Rider.WasJustSnapped)
            {
                // A snap reschedules the next bonus and discards any pending pet, so a pet before
                // the snap cannot earn a bonus.
                nextBonusAt = Time.timeSinceLevelLoad + Random.Range(MinBonusDelay, MaxBonusDelay);
                lastPettedAt = -1f;
            }

            // Runs before this frame's button handling, so the pet must come from an earlier
            // frame. Example: pet at 10.00 s, nudge seen at 10.05 s with nextBonusAt 9.5: 10.1 >
            // 10.05, so the bonus fires.
            if (nextBonusAt <= Time.timeSinceLevelLoad && lastPettedAt + PetCanBonusWindow > Time.timeSinceLevelLoad && ImportantStuff.PlayerSkateboard.Rider.WasJustNudged)
            {
                ImportantStuff.PlayerSkateboard.Rider.OurDecorator.PlayBeakSound(BirbDecorator.BeakSounds.happybird);

                string newReaction = BirbDecorator.Reactions.chatter1.ToString();
                // chatter4 is picked about a quarter of the time, otherwise chatter1.
                if(Random.value < 0.25f)
                {
                    newReaction = BirbDecorator.Reactions.chatter4.ToString();
                }
                ImportantStuff.PlayerSkateboard.Rider.OurDecorator.SetCurReaction(newReaction);

                nextBonusAt = Time.timeSinceLevelLoad + Random.Range(MinBonusDelay, MaxBonusDelay);
                lastPettedAt = -1f;

                // Adds 0.22 to the current fancy value, passing 10 as the duration argument.
                ImportantStuff.PlayerSkateboard.Movement.SetFancy(ImportantStuff.PlayerSkateboard.Movement.CurFancy + BonusFancyPerPet, BonusFancyLastsFor);
            }

            //Handle Inputs
            if (playerInput.GetButtonDown(UIManager.UIButtons.UICancel))
            {
                GoBack();
                return;
            }
            else if (playerInput.GetButtonDown(ControlBoard.Buttons.Ollie))
            {
                // A press while pointing only switches back to the open hand; the next press
                // scritches and counts as a pet.
                if (handAnimator.GetBool(Variables_Pointing))
                {
                    handAnimator.SetBool(Variables_Pointing, false);
                }
                else
                {
                    handAnimator.SetTrigger(Triggers_Scritch);
                    lastPettedAt = Time.timeSinceLevelLoad;
                }
            }
            else if (playerInput.GetButtonDown(ControlBoard.Buttons.Grind))
            {
                // The first Grind press raises the pointing pose; the next one boops and counts as
                // a pet.
                if (!handAnimator.GetBool(Variables_Pointing))
                {
                    handAnimator.SetBool(Variables_Pointing, true);
                }
                else
                {
                    handAnimator.SetTrigger(Triggers_Boop);
                    lastPettedAt = Time.timeSinceLevelLoad;
                }
            }

            if (ImportantStuff.PlayerSkateboard.RiderBailed)
            {
                // Stamps the first bailed frame; the sentinel check keeps the start time of a bail
                // already being timed.
                if (fellOffBoardAt <= 0f)
                {
                    fellOffBoardAt = Time.timeSinceLevelLoad;
                }

                // Example: bail at 20.0 s, still bailed at 21.6 s, 1.6 > 1.5, so the window
                // closes; leaving the bail earlier resets the timer.
                if (Time.timeSinceLevelLoad - fellOffBoardAt > BailedTimeBeforeStopPetting)
                {
                    //Stop petting if the bird rolls around for too long without being reset
                    ShowWindow(false);
                    return;
                }
            }
            else
            {
                fellOffBoardAt = -1f;
            }

            // Checked every frame, so petting also closes if the timer drops below 5 seconds while
            // the window is open.
            if(MissionManager.MissionActive && MissionManager.CurMissionTimeRemaining < MissionTimerPettingCutoff)
            {
                //Don't give players a last-second petting opportunity
                ShowWindow(false);
                return;
            }

            // The Pushing axis drives local y and the Turning axis drives local x, reversed;
            // values within ±0.5 are ignored. At speed 1 and deltaTime 0.02, full deflection moves
            // the hand 0.02 units.
            var horizDir = playerInput.GetAxis(ControlBoard.Axis.Pushing);
            var vertDir = playerInput.GetAxis(ControlBoard.Axis.Turning);
            var origPos = handBody.transform.localPosition;
            var newPos = origPos;
            bool movedIt = false;

            if(Mathf.Abs(horizDir) > 0.5f)
            {
                newPos.y += (horizDir * PettingHandSpeed * deltaTime);
                movedIt = true;
            }
            if(Mathf.Abs(vertDir) > 0.5f)
            {
                newPos.x += (-vertDir * PettingHandSpeed * deltaTime);
                movedIt = true;
            }

            if(movedIt)
            {
                //If we're about to wedge the hand in the bird, move it to the right of the 'avoidance zone' before moving it down/up
                if(newPos.y < PettingHandAvoidanceZoneMinY && newPos.x < PettingHandAvoidanceZoneMaxX && newPos.x > PettingHandAvoidanceZoneMinX)
                {
                    // Restarts from the pre-move position and moves x right by the absolute
                    // turning amount. Example: from (0, -0.19) with horizDir -1, vertDir 1 and
                    // deltaTime 0.02, the step would land at (-0.02, -0.21); instead it lands at
                    // (0.02, -0.21).
                    newPos = origPos;
                    newPos.x += (Mathf.Abs(vertDir) * PettingHandSpeed * deltaTime);
                    newPos.y += horizDir * PettingHandSpeed * deltaTime;
                }

                // Clamping runs after the avoidance step, so the box limits win over the sideways
                // shift.
                newPos.x = Mathf.Clamp(newPos.x, PettingHandHorizMin, PettingHandHorizMax);
                newPos.y = Mathf.Clamp(newPos.y, PettingHandVertMin, PettingHandVertMax);
                handBody.transform.localPosition = newPos;

                var dirFromBird = Vector3.zero - handBody.transform.localPosition;

                // Skips aiming when the hand is within 0.01 of the bird's local origin, where the
                // direction is too short to aim along.
                if(dirFromBird.magnitude > 0.01f)
                {
                    if(newPos.x >= 0)
                    {
                        //don't rotate past pitch when it's on the right side of the bird
                        handBody.transform.localRotation = Quaternion.Euler(PettingHandMaxRotX, 90f, 0f);
                    }
                    else
                    {
                        handBody.transform.localRotation = Quaternion.LookRotation(dirFromBird.normalized, Vector3.up);

                        var eulers = handBody.transform.localRotation.eulerAngles;
                        // eulerAngles reports pitch from 0 to 360, so values below 180 are
                        // positive pitch and values above 180 stand for negative pitch. Example:
                        // 45 clamps to 30, 300 (that is -60) clamps to -38, 340 (-20) stays.
                        if(eulers.x < 180f && eulers.x > PettingHandMaxRotX)
                        {
                            eulers.x = PettingHandMaxRotX;
                        }
                        else if(eulers.x > 180f && eulers.x < 360f + PettingHandMinRotX)
                        {
                            eulers.x = PettingHandMinRotX;
                        }

                        handBody.transform.localRotation = Quaternion.Euler(eulers);
                    }
                }
            }
        }

        public override void UpdateWindow(float deltaTime)
        {
            base.UpdateWindow(deltaTime);

            //Update Gauges
            {
                // Rising values ease toward the target at 3 per second of Time.deltaTime; falling
                // values snap straight down. Example: fill 0.2, target 0.8, frame 0.016 s gives
                // 0.248.
                var orig = comboGauge.fillAmount;
                var target = ScoreControl.ComboTimeoutRemaining;

                if(orig < target)
                {
                    //Interp UP slowly
                    target = Mathf.MoveTowards(comboGauge.fillAmount, target, Time.deltaTime * 3);
                }

                comboGauge.fillAmount = target;
            }

            {
                var orig = fancyGauge.fillAmount;
                // Same easing as the combo gauge, with the fancy value mapped through
                // fancyGaugeCurve first.
                var target = fancyGaugeCurve.Evaluate(ImportantStuff.PlayerSkateboard.Movement.CurFancy);

                if(orig < target)
                {
                    //Interp UP slowly
                    target = Mathf.MoveTowards(fancyGauge.fillAmount, target, Time.deltaTime * 3);
                }

                fancyGauge.fillAmount = target;
            }
        }

        public void GoBack()
        {
            // Goes to the title window on the title screen and to the pause window anywhere else.
            if (LoadingManager.IsInTitleScreen)
            {
                UIManager.ShowTitleWindow();
            }
            else
            {
                UIManager.ShowPauseWindow();
            }
        }
    }
}
