/*
 * Drives scene changes through a lazily created manager object that survives scene loads. A static
 * LoadScene call records the target scene, resets progress and starts a coroutine on that object.
 * The coroutine waits out the UI fade, loads the intermediate loading scene, then loads the target
 * asynchronously while publishing a 0–100 progress value. The static read-only properties read the
 * shared instance through its backing field, so they report idle defaults before any load. A
 * non-empty target scene marks a load in progress and makes further LoadScene calls return early
 * until the coroutine clears it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ReflexCLI.User;
using Cinemachine;
using TMPro;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Skatebirb.Managers
{
    public class LoadingManager : MonoBehaviour
    {
        public enum PossiblePlatforms
        {
            Invalid,
            Switch,
            Xbox,
            Playstation,
            Luna,
            Desktop,

            NumPlatforms
        }

        private static LoadingManager singleton = null;
        /// <summary>
        /// Creates the instance on first use and marks it DontDestroyOnLoad so its coroutines keep
        /// running through the scene changes they trigger; the read-only properties below use the
        /// backing field instead, so querying them never creates one.
        /// </summary>
        protected static LoadingManager Singleton
        {
            get
            {
                if (singleton == null)
                {
                    GameObject GO = new GameObject() { name = "Temporary Loading Manager" };
                    DontDestroyOnLoad(GO);
                    singleton = GO.AddComponent<LoadingManager>();
                }

                return singleton;
            }
        }

        private const string CurDisplayVersion = "1.4.0";
        /// <summary>
        /// Keeps the first two dot-separated parts, so "1.4.0" becomes "1.4"; a constant with fewer
        /// than two parts yields "BADVER".
        /// </summary>
        public static string DisplayVersion {

            get
            {
                string[] splitVersions = CurDisplayVersion.Split('.');
                string majMinVersion = "BADVER";
                if (splitVersions.Length >= 2)
                {
                    majMinVersion = splitVersions[0] + "." + splitVersions[1];
                }

                return majMinVersion;
            }
        }

        public static bool IsInTitleScreen
        {
            get
            {
                if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == TitleScene)
                {
                    return true;
                }
                return false;
            }
        }

        public static float LoadingProgress
        {
            get
            {
                if (singleton == null)
                {
                    return 0;
                }

                return singleton.loadingProgress;
            }
        }

        public static string TargetScene
        {
            get
            {
                if (singleton == null)
                {
                    return null;
                }

                return singleton.targetScene;
            }
        }

        /// <summary>
        /// True from the moment LoadScene sets targetScene until AsyncLoadScene sets it back to
        /// null at the end.
        /// </summary>
        public static bool IsLoading
        {
            get
            {
                if (singleton == null)
                {
                    return false;
                }

                if (string.IsNullOrEmpty(singleton.targetScene))
                {
                    return false;
                }

                return true;
            }
        }

        private const string LoadingScene = "loading";
        private const string TitleScene = "title screen";
        private const string LevelNamePrefix = "level_name_";
        /// <summary>
        /// While activation is held back, Unity's async progress stops at 0.9, so dividing by this
        /// maps that range onto the full bar.
        /// </summary>
        private const float LOADING_BAR_SPLIT = 0.9f;
        protected float loadingProgress;
        protected string targetScene;

        public static string GetSceneLocID(string sceneName)
        {
            return LevelNamePrefix + sceneName;
        }

        /// <summary>
        /// Only Christmas maps to a scene; any other holiday returns null.
        /// </summary>
        public static string GetSceneForHoliday(UnlocksManager.HolidayUnlocks holidayForScene)
        {
            string sceneForHoliday = null;

            if (holidayForScene == UnlocksManager.HolidayUnlocks.Christmas)
            {
                sceneForHoliday = "office";
            }

            return sceneForHoliday;
        }

        public static void LoadScene(string sceneToLoad)
        {
            if (IsLoading)
            {
                return;
            }

            if (ConsoleStatus.IsConsoleOpen())
            {
                ConsoleStatus.CloseConsole();
            }

            // Setting targetScene before starting the coroutine makes IsLoading true at once, so a
            // second call in the same frame returns early.
            Singleton.targetScene = sceneToLoad;
            Singleton.loadingProgress = 0;
            Singleton.StartCoroutine(Singleton.LoadScenesInOrder());
        }

        public static void LoadTitleScreen()
        {
            LoadScene(TitleScene);
        }

        IEnumerator LoadScenesInOrder()
        {
            Debug.Log("Beginning scene load sequence");

            Debug.Log("Current timescale: " + Time.timeScale);

            // We fade to black and give it a grace period to ensure that the transition is 
            // smooth, and not very jarring for the user
            float timeUntilLoadBegins = UIManager.HideUntilLoadStarts();
            Debug.Log("Fading to black, time until load begins: " + timeUntilLoadBegins);
            // A realtime wait elapses even when Time.timeScale is zero, which a scaled wait would
            // not.
            yield return new WaitForSecondsRealtime(timeUntilLoadBegins);

            // Get our loading screen up
            Debug.Log("Bringing up the Loading scene");
            // Loads in the default single mode, replacing the current scene with the loading
            // screen.
            AsyncOperation asyncScene = SceneManager.LoadSceneAsync(LoadingScene);

            // Wait for it to be done
            while (!asyncScene.isDone)
            {
                Debug.Log("Waiting on loading screen to display...");
                yield return new WaitForSecondsRealtime(0.5f);
            }

            Debug.Log("Beginning async load of target scene: " + targetScene);

            // Yielding the nested coroutine keeps this sequence running until the target scene is
            // active.
            yield return StartCoroutine(AsyncLoadScene(targetScene));
        }

        IEnumerator AsyncLoadScene(string sceneName)
        {
            Application.backgroundLoadingPriority = ThreadPriority.BelowNormal;

            AsyncOperation asyncScene = SceneManager.LoadSceneAsync(sceneName);
            // Holding activation back caps progress at 0.9; the loop below releases it once that
            // point is reached.
            asyncScene.allowSceneActivation = false;

            float timeSinceLastTimePanic = Time.realtimeSinceStartup;
            while (!asyncScene.isDone)
            {
                // For example, progress 0.45 gives 0.45 / 0.9 = 0.5, shown as 50; progress 0.9 or
                // above clamps to 100.
                loadingProgress = Mathf.Clamp01(asyncScene.progress / LOADING_BAR_SPLIT) * 100;

                if (asyncScene.progress >= LOADING_BAR_SPLIT)
                {
                    asyncScene.allowSceneActivation = true;
                }

                // Only logs every 30 real seconds and resets the timer; a slow load is never
                // aborted.
                if (Time.realtimeSinceStartup - timeSinceLastTimePanic > 30)
                {
                    Debug.Log("This load sure is taking a long time");
                    timeSinceLastTimePanic = Time.realtimeSinceStartup;
                }
                yield return null;
            }

            Application.backgroundLoadingPriority = ThreadPriority.Normal;

            asyncScene.allowSceneActivation = true;

            Debug.Log("Scene load complete, welcome to your new life");
            // Clearing this ends IsLoading and lets the next LoadScene call proceed.
            targetScene = null;
        }
    }
}
