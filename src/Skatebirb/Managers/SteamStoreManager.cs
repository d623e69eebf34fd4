/*
 * Keeps one persistent object that starts the Steam client, pumps its callbacks every frame and
 * shuts it down when destroyed. It also exposes static wrappers for screenshots, overlay status
 * and achievements. Awake settles which instance is the singleton, and the other lifecycle methods
 * return early on any other instance, so only that one touches the Steam client. Opening the Steam
 * overlay is answered by showing the title or pause window.
 */
using Steamworks;
using System;
using Steamworks.Data;
using UnityEngine;
using ReflexCLI.Attributes;

namespace Skatebirb.Managers
{
    [ConsoleCommandClassCustomizer("Steam")]

    public class SteamStoreManager : MonoBehaviour
    {
        private static SteamStoreManager singleton;
        private const int SteamAppID = 971030;

        public static SteamStoreManager Singleton
        {
            get
            {
                return singleton;
            }
        }

        void Awake()
        {
            if (singleton == null)
            {
                singleton = this;
                // Detaching first is needed because DontDestroyOnLoad only works on root objects.
                gameObject.transform.parent = null;
                DontDestroyOnLoad(gameObject);
            } else if (singleton != this)
            {
                Destroy(gameObject);
            }
        }

        // Start is called before the first frame update
        void Start()
        {
            if (this != singleton)
            {
                return;
            }

            try
            {
                // If Init throws, Start returns before the overlay handler is attached, so opening
                // the overlay then shows no menu.
                SteamClient.Init(SteamAppID, true);
            }
            catch (Exception)
            {
                // Something went wrong - it's one of these:
                //
                //     Steam is closed?
                //     Can't find steam_api dll?
                return;
            }

            SteamFriends.OnGameOverlayActivated += OverlayStateChanged;
        }

        // Update is called once per frame
        void Update()
        {
            if (this != singleton)
            {
                return;
            }

            // Steam callbacks, including the overlay event handled below, are dispatched from this
            // call once per frame.
            SteamClient.RunCallbacks();
        }

        private void OnDestroy()
        {
            if (this != singleton)
            {
                return;
            }

            // The handler is removed before Shutdown so the event no longer refers to this
            // destroyed object.
            SteamFriends.OnGameOverlayActivated -= OverlayStateChanged;
            SteamClient.Shutdown();
        }

        /// <summary>
        /// Only the overlay opening (wasEnabled true) is acted on; closing it leaves whichever
        /// window was opened still showing.
        /// </summary>
        private void OverlayStateChanged(bool wasEnabled)
        {
            //When the overlay opens, show the title or pause menu unless gameplay is already obstructed.
            if (wasEnabled)
            {
                if (!UIManager.IsGameplayObstructed())
                {
                    if(LoadingManager.IsInTitleScreen)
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

        public static void TakeScreenshot()
        {
            SteamScreenshots.TriggerScreenshot();
        }

        public static bool IsOverlayActive()
        {
            return SteamUtils.IsOverlayEnabled;
        }

        /// <summary>
        ///  Triggers the named Steam achievement.
        /// </summary>
        /// <param name="achievementName"></param>
        public static void AchieveAchievement(string achievementName)
        {
            Achievement newAchievement = new Achievement(achievementName);
            newAchievement.Trigger();
        }
    }
}
