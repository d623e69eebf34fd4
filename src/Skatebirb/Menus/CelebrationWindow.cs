/*
 * Shows a timed banner for a completed mission or an unlocked track, clothing item, species, deck
 * or wheel set, listing items in text-plus-checkbox slots. Each Celebrate call sets the header,
 * resets the countdown to three seconds and fills a slot; none of them shows the window itself.
 * UpdateWindow counts down once showing has ended and ticks one checkbox per call once under two
 * seconds remain. It extends the countdown while another active slot waits, and hides at zero or
 * as soon as gameplay is obstructed. HidingFinished unticks every checkbox and deactivates its
 * parent.
 */
using MiveNix;
using I2.Loc;
using Skatebirb.Birbs;
using Skatebirb.Managers;
using Skatebirb.Util;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Skatebirb.Menus
{
    public class CelebrationWindow : BasicWindow
    {
        const string celebration_mission = "menu_name_mission complete";
        const string celebration_unlocked_music = "menu_name_music unlocked";
        const string celebration_unlocked_clothing = "menu_name_clothing unlocked";
        const string celebration_unlocked_skateboard = "menu_name_skateboard unlocked";
        const string celebration_unlocked_species = "menu_name_species unlocked";

        /// <summary>
        /// Every celebration type currently gets the same three-second countdown before any
        /// checkbox extensions.
        /// </summary>
        const float LengthOfCelebration_Mission = 3f;
        const   float LengthOfCelebration_UnlockedClothing = 3f;
        const   float LengthOfCelebration_UnlockedSpecies = 3f;
        const   float LengthOfCelebration_UnlockedMusic = 3f;
        const   float LengthOfCelebration_UnlockedDeck = 3f;
        const   float LengthOfCelebration_UnlockedWheelSet = 3f;

        const string CelebrationNoise_Mission = "mission complete";
        const string CheckboxNoise_Mission = "mission complete checkbox";

        [Header("References")]
        [SerializeField]
        protected TMP_Text celebrationHeader = null;
        [SerializeField, Tooltip("Array of each of the checkbox descriptions where mission names/etc go. Should be childed under a shared parent with the checkbox.")]
        protected TMP_Text[] celebrationTexts = null;
        [SerializeField, Tooltip("Array of each of the checkboxes we check off as we're celebrating missions/etc. Should be childed under a shared parent with its text.")]
        protected Toggle[] celebrationToggles = null;

        /// <summary>
        /// Counts down in seconds. While the value is below zero, UpdateWindow skips the countdown
        /// logic entirely.
        /// </summary>
        protected float hideDelayRemaining = 0f;
        /// <summary>
        /// Below this many seconds remaining, checkboxes start ticking. Each tick with an active
        /// slot after it resets the countdown to 2.25 seconds.
        /// </summary>
        private const float CheckmarkCheckLength = 2f;
        private const float AdditionalLengthPerCheck = 0.25f;

        public void CelebrateMission(string missionName)
        {
            // This overwrites any time left, so a new celebration restarts the full three seconds.
            // Missions always use slot 0, even if it already holds an entry.
            hideDelayRemaining = LengthOfCelebration_Mission;

            celebrationHeader.text = I2.Loc.LocalizationManager.GetTranslation(celebration_mission);

            celebrationTexts[0].transform.parent.gameObject.SetActive(true);
            celebrationTexts[0].text = I2.Loc.LocalizationManager.GetTranslation(MissionManager.GetMissionNameLocID(missionName));
        }

        public void CelebrateUnlockingClothing(string itemName)
        {
            hideDelayRemaining = LengthOfCelebration_UnlockedClothing;

            celebrationHeader.text = I2.Loc.LocalizationManager.GetTranslation(celebration_unlocked_clothing);

            // find an empty space
            TMP_Text firstAvail = null;
            // Takes the first slot whose parent is inactive. With slots 0 and 1 in use, slot 2 is
            // filled; if every slot is in use, the unlock gets no row, though the header still
            // changes.
            for (int i = 0; i < celebrationTexts.Length; i++)
            {
                if(!celebrationTexts[i].transform.parent.gameObject.activeSelf)
                {
                    firstAvail = celebrationTexts[i];
                    break;
                }
            }

            if(firstAvail != null)
            {
                firstAvail.transform.parent.gameObject.SetActive(true);
                firstAvail.text = BirbFactory.GetLocalizedClothingName(itemName);
            }

        }
        public void CelebrateUnlockingSpecies(string itemName)
        {
            hideDelayRemaining = LengthOfCelebration_UnlockedSpecies;

            celebrationHeader.text = I2.Loc.LocalizationManager.GetTranslation(celebration_unlocked_species);

            // find an empty space
            TMP_Text firstAvail = null;
            for (int i = 0; i < celebrationTexts.Length; i++)
            {
                if (!celebrationTexts[i].transform.parent.gameObject.activeSelf)
                {
                    firstAvail = celebrationTexts[i];
                    break;
                }
            }

            if (firstAvail != null)
            {
                firstAvail.transform.parent.gameObject.SetActive(true);
                firstAvail.text = BirbFactory.GetLocalizedSpeciesName(itemName);
            }

        }

        public void CelebrateUnlockingMusic(string artistAndTrackName)
        {
            hideDelayRemaining = LengthOfCelebration_UnlockedMusic;

            string artistName;
            string trackName;

            // The combined name is split into artist and track. The track name goes into the slot
            // untranslated.
            SoundManager.SplitTrackName(artistAndTrackName, out artistName, out trackName);

            // since the track is language-invariant (technically local curator would have to do his list by language) we're using the artist name
            // for this
            celebrationHeader.text = string.Format (I2.Loc.LocalizationManager.GetTranslation(celebration_unlocked_music), artistName);

            // find an empty space
            TMP_Text firstAvail = null;
            for (int i = 0; i < celebrationTexts.Length; i++)
            {
                if (!celebrationTexts[i].transform.parent.gameObject.activeSelf)
                {
                    firstAvail = celebrationTexts[i];
                    break;
                }
            }

            if (firstAvail != null)
            {
                firstAvail.transform.parent.gameObject.SetActive(true);
                firstAvail.text = trackName;
            }
        }

        public void CelebrateUnlockingDeck(string itemName)
        {
            hideDelayRemaining = LengthOfCelebration_UnlockedDeck;

            celebrationHeader.text = I2.Loc.LocalizationManager.GetTranslation(celebration_unlocked_skateboard);

            // find an empty space
            TMP_Text firstAvail = null;
            for (int i = 0; i < celebrationTexts.Length; i++)
            {
                if (!celebrationTexts[i].transform.parent.gameObject.activeSelf)
                {
                    firstAvail = celebrationTexts[i];
                    break;
                }
            }

            if (firstAvail != null)
            {
                firstAvail.transform.parent.gameObject.SetActive(true);
                firstAvail.text = BirbFactory.GetLocalizedDeckName(itemName);
            }

        }

        public void CelebrateUnlockingWheelSet(string itemName)
        {
            hideDelayRemaining = LengthOfCelebration_UnlockedWheelSet;

            // Wheel sets reuse the skateboard unlock header.
            celebrationHeader.text = I2.Loc.LocalizationManager.GetTranslation(celebration_unlocked_skateboard);

            // find an empty space
            TMP_Text firstAvail = null;
            for (int i = 0; i < celebrationTexts.Length; i++)
            {
                if (!celebrationTexts[i].transform.parent.gameObject.activeSelf)
                {
                    firstAvail = celebrationTexts[i];
                    break;
                }
            }

            if (firstAvail != null)
            {
                firstAvail.transform.parent.gameObject.SetActive(true);
                firstAvail.text = BirbFactory.GetLocalizedWheelSetName(itemName);
            }

        }

        public override void UpdateWindow(float deltaTime)
        {
            base.UpdateWindow(deltaTime);

            if(hideDelayRemaining >= 0f)
            {
                // The countdown waits until ShowTimeRemaining reaches 0, so a show transition
                // doesn't use up display time.
                if(ShowTimeRemaining <= 0f)
                {
                    hideDelayRemaining -= deltaTime;
                }

                // Forcing zero here hides the window in this same update.
                if (UIManager.IsGameplayObstructed())
                {
                    hideDelayRemaining = 0f;
                }

                if(hideDelayRemaining <= 0f)
                {
                    ShowWindow(false);
                }
                else{
                    // each additional little animation-y bit is gonna add a small amount of time before the last one gets cut off
                    // as long as we're still in the disaply window new ones can be added as the timer will keep extending
                    // in such case we want to stop extending it AFTER the first one finishes, so we can see all of them animating
                    // if more of them display after that they'll just have to get cut off RIP

                    if (hideDelayRemaining < CheckmarkCheckLength)
                    {
                        // The break means at most one checkbox ticks per update. Example with
                        // slots 0 and 1 active: near 1.98 s slot 0 ticks and the countdown jumps
                        // to 2.25. About a quarter second later it drops under 2 again and slot 1
                        // ticks. Slot 2 is inactive, so the countdown then runs out.
                        for (int i = 0; i < celebrationToggles.Length; i++)
                        {
                            // if we're showing one of the celebrations AND it is enabled till show the check
                            if (celebrationToggles[i].gameObject.activeInHierarchy && (celebrationToggles[i].isOn == false))
                            {
                                celebrationToggles[i].isOn = true;
                                SoundManager.PlaySoundGroup(CheckboxNoise_Mission, SoundManager.SoundCategories.UI, SoundManager.SoundEmitters.PC);

                                // add more time for the remaining ones if we're not at the end of the list
                                if ((i < celebrationToggles.Length - 1) && celebrationToggles[i+1].gameObject.activeInHierarchy)
                                {
                                    // The countdown is set rather than added to, so each further
                                    // active slot adds about a quarter second before the final
                                    // roughly two-second run-out.
                                    hideDelayRemaining = CheckmarkCheckLength + AdditionalLengthPerCheck;
                                }
                                break;



                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// The celebration sound plays once fully shown, not when showing begins.
        /// </summary>
        protected override void ShowingFinished()
        {
            base.ShowingFinished();
            SoundManager.PlaySoundGroup(CelebrationNoise_Mission, SoundManager.SoundCategories.UI, SoundManager.SoundEmitters.PC);
        }

        protected override void HidingFinished()
        {
            // we need to turn off all checkmarks
            for (int i = 0; i < celebrationToggles.Length; i++)
            {
                // With each text under the same parent as its checkbox, deactivating that parent
                // frees the slot for the next Celebrate call's free-slot search.
                celebrationToggles[i].isOn = false;
                celebrationToggles[i].transform.parent.gameObject.SetActive(false);
            }
            base.HidingFinished();
        }
    }
}
