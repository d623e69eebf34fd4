/*
 * Runs a keypad-style code entry screen where digit buttons append to an on-screen readout, and
 * Enter or going over the length limit submits it. A matching code shows a reply and may also
 * toggle an option, award achievements, force or clear a holiday, or unlock a group. The readout
 * text is the only buffer, so typed digits, replies and the INVALID message all live in
 * readoutTxt. The clearReadoutOnNextDigit flag links submitting and typing: after any submit, the
 * next digit wipes the shown result before it is appended. Cancel input or GoBack returns to the
 * title or pause window, depending on where the game is.
 */
using DG.Tweening;
using I2.Loc;
using Skatebirb.Gameplay;
using Skatebirb.Managers;
using Skatebirb.SkateControl;
using Skatebirb.Util;
using TMPro;
using UnityEngine;
using UnityEngine.Timeline;
using static Skatebirb.Util.ImportantStuff;

namespace Skatebirb.Menus
{
    public class CheatWindow : BasicWindow
    {
        [Header("Cheat Display References")]
        [SerializeField]
        private TMP_Text readoutTxt;

        /// <summary>
        /// Starts true and is set true again after every submit, so the first digit typed after a
        /// result wipes the readout; ClearDigits sets it false so that later digits append.
        /// </summary>
        private bool clearReadoutOnNextDigit = true;

        private const string SuccessSound = "cheat success";
        private const string FailureSound = "cheat failure";
        /// <summary>
        /// AddDigit submits once the readout is longer than this, so typing a 17th digit forces a
        /// submit of all 17 digits, which no case matches.
        /// </summary>
        private const int maxCodeLength = 16;

        protected override void ShowingBegun()
        {
            base.ShowingBegun();

            // Empties the readout each time the window opens; the clear-on-next-digit flag is left
            // as it was.
            readoutTxt.text = null;
        }

        public override void UpdateWindow(float deltaTime)
        {
            base.UpdateWindow(deltaTime);
        }

        public override void HandleInput(float deltaTime, Rewired.Player playerInput)
        {
            base.HandleInput(deltaTime, playerInput);

            // Cancel is ignored while the window is still showing or hiding, so only a fully shown
            // window can be backed out of.
            if (CurWindowState != WindowState.Shown)
            {
                return;
            }

            if (playerInput.GetButtonDown("UICancel"))
            {
                GoBack();
            }
        }

        private void AddDigit(int digitToAdd)
        {
            if (clearReadoutOnNextDigit)
            {
                ClearDigits();
            }

            // After ClearDigits the text is null, so the first digit is assigned rather than
            // appended.
            if (string.IsNullOrEmpty(readoutTxt.text))
            {
                readoutTxt.text = digitToAdd.ToString();
            }
            else
            {
                readoutTxt.text += digitToAdd.ToString();
            }

            if (readoutTxt.text.Length > maxCodeLength)
            {
                SubmitDigits();
            }
        }

        private void ClearDigits()
        {
            readoutTxt.text = null;
            clearReadoutOnNextDigit = false;
        }

        private void SubmitDigits()
        {
            // Kept so that success can be judged afterwards by whether any case rewrote the
            // readout.
            string originalText = readoutTxt.text;

            // Each case replaces the readout with its reply; the default case leaves it untouched,
            // and that unchanged text is what marks the code as unknown below.
            switch (readoutTxt.text)
            {
                case "69":
                    readoutTxt.text = "NICE.";
                    break;
                case "420":
                    readoutTxt.text = "WINNERS DON'T DO";
                    break;
                case "55378008":
                    readoutTxt.text = "CHILDISH";
                    break;
                case "1337":
                    readoutTxt.text = "U ALREADY LEET";
                    break;
                case "8008":
                    readoutTxt.text = "MAMMARY";
                    break;
                case "58008":
                    readoutTxt.text = "MAMMARIES";
                    break;
                case "5318008":
                    readoutTxt.text = "MAMMARIES";
                    break;
                case "8675309":
                    readoutTxt.text = "JENNY";
                    break;
				case "1964":
					// Both branches write a reply, so this code counts as a success whichever way
					// the toggle returns.
					if (UIManager.ToggleMissionVisibility())
					{
						readoutTxt.text = "ROSALIND";
					}
					else
					{
						readoutTxt.text = "NO CHILL";
					}
					break;
                case "4161992":
                    UnlocksManager.AwardLocalAchievement(UnlocksManager.BirbAchievements.ReachedBedroom1);
                    UnlocksManager.AwardLocalAchievement(UnlocksManager.BirbAchievements.ReachedRooftop);
                    UnlocksManager.AwardLocalAchievement(UnlocksManager.BirbAchievements.ReachedOffice);
                    UnlocksManager.AwardLocalAchievement(UnlocksManager.BirbAchievements.ReachedServerRoom);
                    UnlocksManager.AwardLocalAchievement(UnlocksManager.BirbAchievements.ReachedBedroom2);
                    readoutTxt.text = "PRO SKATING HAWK";
                    break;
                case "7141983":
                    AccessibilityControl.ToggleSuperPush();
                    // The reply reads the option after toggling, so it shows the new state.
                    readoutTxt.text = "SUPERPUSH " + ((OptionsManager.Cheats_SuperPush) ? "ON" : "OFF");
                    break;
                case "3191994":
                    AccessibilityControl.StickyWheels();
                    readoutTxt.text = "WALLSTICK " + ((OptionsManager.Cheats_StickyWheels) ? "ON" : "OFF");
                    break;
                case "5302013":
                    AccessibilityControl.CyclingTeleport();
                    readoutTxt.text = "RESETTELEPORT " + ((OptionsManager.Cheats_CyclingTeleport) ? "ON" : "OFF");
                    break;
                case "0000":
                    UnlocksManager.UnforceHoliday();
                    readoutTxt.text = "NO HOLIDAZE";
                    break;
                case "12121212":
                    // Toggles the forced holiday: if Christmas is active, Invalid is forced
                    // instead, otherwise Christmas is forced; the reply is the same either way.
                    UnlocksManager.HolidayUnlocks toggled = UnlocksManager.HolidayUnlocks.Christmas;
                    if (UnlocksManager.IsHolidayActive(UnlocksManager.HolidayUnlocks.Christmas))
                    {
                        toggled = UnlocksManager.HolidayUnlocks.Invalid;
                    }
                    UnlocksManager.ForceHoliday(toggled);
                    readoutTxt.text = "HOLIDAZE";
                    break;
                case "1302012":
                    UnlocksManager.UnlockGroup("Patreon Pre-Order", true);
                    readoutTxt.text = "UNLOCK";
                    break;
                default:
                    break;
            }

            // Every matching case writes text that differs from any digit string, so a changed
            // readout means a match; for example, entering 1234 falls to default, stays 1234 and
            // becomes INVALID.
            bool success = false;
            if (originalText != readoutTxt.text)
            {
                success = true;
            }

            // Set before the outcome is shown, so the reply or INVALID stays visible until the
            // next digit press wipes it.
            clearReadoutOnNextDigit = true;

            if (success)
            {
                SoundManager.PlaySoundGroup(SuccessSound, SoundManager.SoundCategories.UI, SoundManager.SoundEmitters.PC);
            }
            else
            {
                readoutTxt.text = "INVALID";
                SoundManager.PlaySoundGroup(FailureSound, SoundManager.SoundCategories.UI, SoundManager.SoundEmitters.PC);
            }
        }

        public void GoBack()
        {
            // The title window is shown on the title screen and the pause window everywhere else,
            // followed by a button sound.
            if (LoadingManager.IsInTitleScreen)
            {
                UIManager.ShowTitleWindow();
            }
            else
            {
                UIManager.ShowPauseWindow();
            }
            SoundManager.PlaySoundGroup("menu button", SoundManager.SoundCategories.UI, SoundManager.SoundEmitters.PC);
        }

        public void ButtonPressed_0()
        {
            AddDigit(0);
        }

        public void ButtonPressed_1()
        {
            AddDigit(1);
        }

        public void ButtonPressed_2()
        {
            AddDigit(2);
        }

        public void ButtonPressed_3()
        {
            AddDigit(3);
        }

        public void ButtonPressed_4()
        {
            AddDigit(4);
        }

        public void ButtonPressed_5()
        {
            AddDigit(5);
        }

        public void ButtonPressed_6()
        {
            AddDigit(6);
        }

        public void ButtonPressed_7()
        {
            AddDigit(7);
        }

        public void ButtonPressed_8()
        {
            AddDigit(8);
        }

        public void ButtonPressed_9()
        {
            AddDigit(9);
        }

        public void ButtonPressed_Enter()
        {
            // Submitting an empty readout matches no case, leaves the text unchanged and so shows
            // INVALID.
            SubmitDigits();
        }

        public void ButtonPressed_Clear()
        {
            // Acts as a backspace on whatever the readout shows, including a reply or INVALID, and
            // does nothing when it is already empty; for example, 123 becomes 12, then 1, then
            // null.
            if (string.IsNullOrEmpty(readoutTxt.text) == false)
            {
                if (readoutTxt.text.Length > 1)
                {
                    readoutTxt.text = readoutTxt.text.Remove(readoutTxt.text.Length - 1, 1);
                }
                else
                {
                    readoutTxt.text = null;
                }
            }
        }
    }
}
