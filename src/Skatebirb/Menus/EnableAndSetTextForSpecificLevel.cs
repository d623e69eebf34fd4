/*
 * Shows a loading-screen message for the scene being loaded, choosing its localization term from a
 * small table of per-level terms and a table of per-holiday terms. Update polls the active scene
 * and, only while it is the scene named "loading", passes LoadingManager.TargetScene to
 * UpdateForScene; other windows such as the level select can also call UpdateForScene directly
 * with a level. Both tables are built lazily on the first UpdateForScene call, and a matching
 * active holiday takes priority over the per-level term.
 */
using System.Collections.Generic;
using UnityEngine;
using Skatebirb.Managers;
using I2.Loc;
using Skatebirb.Util;

namespace Skatebirb.Menus
{
    public class EnableAndSetTextForSpecificLevel : MonoBehaviour
    {
        [SerializeField] GameObject enableThis = null;
        [SerializeField] Localize setTextInto = null;
        [SerializeField] bool showLevelText = true;
        [SerializeField] bool showHolidayText = true;
        /// <summary>
        /// Scene name to localization term; null until the first UpdateForScene call builds it.
        /// </summary>
        private Dictionary<string, string> perLevelLocIDs;
        /// <summary>
        /// Holiday to localization term; a holiday's term applies only while that holiday is active
        /// and the scene matches its holiday scene.
        /// </summary>
        private Dictionary<UnlocksManager.HolidayUnlocks, string> perHolidayLocIDs;

        // Update is called once per frame
        void Update()
        {
            string activeScene = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
            if (activeScene == "loading")
            {
                // This runs every frame while loading, so the message follows any change to the
                // target scene without needing an event.
                UpdateForScene(LoadingManager.TargetScene);
            }
        }

        /// <summary>
        /// Converts the level enum to its scene name so both overloads share one lookup path.
        /// </summary>
        public void UpdateForScene(ImportantStuff.GameLevels levelName)
        {
            UpdateForScene(ImportantStuff.GetLevelScene(levelName));
        }

        public void UpdateForScene(string sceneName)
        {
            // Without both references there is nothing to show or fill, so the call does nothing
            // and the tables stay unbuilt.
            if (enableThis == null || setTextInto == null)
            {
                return;
            }

            ManuallyFuckingDefineTheDictionariesIfNeeded();

            // Stays null when no term applies, and null is what hides the message below.
            string activeSceneLocID = null;
            if (string.IsNullOrEmpty(sceneName) == false)
            {
                if (showLevelText && perLevelLocIDs.ContainsKey(sceneName))
                {
                    activeSceneLocID = perLevelLocIDs[sceneName];
                }

                // Holidays are checked after the level table, so an active holiday overrides the
                // level term for the same scene.
                if (showHolidayText)
                {
                    foreach (UnlocksManager.HolidayUnlocks currentHoliday in perHolidayLocIDs.Keys)
                    {
                        if (UnlocksManager.IsHolidayActive(currentHoliday) == true && sceneName == LoadingManager.GetSceneForHoliday(currentHoliday))
                        {
                            activeSceneLocID = perHolidayLocIDs[currentHoliday];
                        }
                    }
                }
            }

            // Toggles only on a change of state: the object is shown and its term set when a term
            // is found, and hidden when none is found.
            if (enableThis.activeSelf == false)
            {
                if (activeSceneLocID != null)
                {
                    enableThis.SetActive(true);
                    setTextInto.SetTerm(activeSceneLocID);
                }
            }
            else
            {
                if (activeSceneLocID == null)
                {
                    enableThis.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Builds both tables once; later calls return early because both are non-null.
        /// </summary>
        private void ManuallyFuckingDefineTheDictionariesIfNeeded()
        {
            if (perLevelLocIDs != null && perHolidayLocIDs != null)
            {
                return;
            }

            perLevelLocIDs = new Dictionary<string, string>();
            perHolidayLocIDs = new Dictionary<UnlocksManager.HolidayUnlocks, string>();

            // Example: UpdateForScene("bedroom 2") with showLevelText set gives "loading
            // screen_bubble_epilogue description", unless the Christmas holiday is active and its
            // scene is also "bedroom 2".
            perLevelLocIDs.Add("bedroom 2", "loading screen_bubble_epilogue description");

            perHolidayLocIDs.Add(UnlocksManager.HolidayUnlocks.Christmas, "loading screen_bubble_christmas");
        }
    }
}
