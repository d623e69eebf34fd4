using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using Skatebirb.Menus;
using Skatebirb.Util;

namespace Skatebirb.Managers
{
    // Knows what the player has unlocked: groups of clothing, species, music, decks and wheel sets (a collectible names
    // its group), achievements (levels reached, stories beaten, all missions done), music the player switched off, and
    // which holiday is on. Everything it remembers goes through PersistenceManager, so it is saved and loaded with the
    // rest, and is lost (not saved) when no PersistenceManager exists. The group list is scene data on this component.
    // Mostly used as a static class: the newest manager in the loaded scenes answers.
    public class UnlocksManager : MonoBehaviour
    {
        /// <summary>
        /// Each run of five follows the playable levels in ImportantStuff.GameLevels order (bedroom_1 to bedroom_2),
        /// so a level's achievement is the run's first value plus the level's offset from bedroom_1. The names are
        /// also the ids sent to the platform.
        /// </summary>
        public enum BirbAchievements
        {
            ReachedBedroom1,
            ReachedRooftop,
            ReachedOffice,
            ReachedServerRoom,
            ReachedBedroom2,

            BeatBedroom1,
            BeatRooftop,
            BeatOffice,
            BeatServerRoom,
            BeatBedroom2,

            AllMissionsBedroom1,
            AllMissionsRooftop,
            AllMissionsOffice,
            AllMissionsServerRoom,
            AllMissionsBedroom2
        }

        /// <summary>
        /// Forcing Invalid means "no holiday, whatever the date" (the holiday cheat's off state).
        /// </summary>
        public enum HolidayUnlocks
        {
            NotAHoliday,
            Christmas,
            Invalid = 1000
        }

        private static UnlocksManager singleton = null;

        /// <summary>
        /// Every unlockable group of the game; the title and level scenes each hold the full list, so the level
        /// select can count any level's items.
        /// </summary>
        [SerializeField] protected UnlockableGroupDef[] unlockableGroups;

        //--------------------------------------------------
        // SaveKeys (PersistenceManager lowercases them)
        //--------------------------------------------------
        private const string Achievement_SaveHeader = "__achievement_";
        private const string UnlockedGroup_SaveHeader = "__unlocked_group_";
        private const string DisabledMusic_SaveHeader = "__disabled_music_";
        private const string HolidayForced_Save = "__holiday_forced";
        private const string HolidayForcedValue_Save = "__holiday_forced_value";

        /// <summary>
        /// The newest manager; when it goes with its scene, any other one still loaded takes over.
        /// </summary>
        private static UnlocksManager Singleton
        {
            get
            {
                if (singleton == null)
                {
                    singleton = FindObjectOfType<UnlocksManager>();
                }
                return singleton;
            }
        }

        /// <summary>
        /// PersistenceManager's Load methods throw without a manager, so every read checks this first and answers as
        /// for a fresh save.
        /// </summary>
        private static bool HasPersistence
        {
            get { return PersistenceManager.LoadedBools != null; }
        }

        private void Awake()
        {
            singleton = this;
        }

        /// <summary>
        /// Starting in a level is what reaches it.
        /// </summary>
        private void Start()
        {
            string activeScene = SceneManager.GetActiveScene().name;
            for (var level = ImportantStuff.GameLevels.bedroom_1; level <= ImportantStuff.GameLevels.bedroom_2; level++)
            {
                if (activeScene == ImportantStuff.GetLevelScene(level))
                {
                    AwardLocalAchievement(LevelAchievement(BirbAchievements.ReachedBedroom1, level));
                }
            }
        }

        private void OnDestroy()
        {
            if (singleton == this)
            {
                singleton = null;
            }
        }

        //--------------------------------------------------
        // Achievements
        //--------------------------------------------------
        private static BirbAchievements LevelAchievement(BirbAchievements firstOfRun, ImportantStuff.GameLevels level)
        {
            return firstOfRun + (level - ImportantStuff.GameLevels.bedroom_1);
        }

        private static bool IsPlayableLevel(ImportantStuff.GameLevels level)
        {
            return level >= ImportantStuff.GameLevels.bedroom_1 && level <= ImportantStuff.GameLevels.bedroom_2;
        }

        public static bool HasAwardedAchievement(BirbAchievements achievement)
        {
            return HasPersistence && PersistenceManager.LoadBool(Achievement_SaveHeader + achievement);
        }

        /// <summary>
        /// Records the achievement and passes it to the platform store once; awarding it again does nothing.
        /// </summary>
        public static void AwardLocalAchievement(BirbAchievements achievement)
        {
            if (HasAwardedAchievement(achievement))
            {
                return;
            }

            Debug.Log("Achievement awarded: " + achievement);
            PersistenceManager.SaveBool(Achievement_SaveHeader + achievement, true);

            try
            {
                SteamStoreManager.AchieveAchievement(achievement.ToString());
            }
            catch (Exception)
            {
                // Steam is not running; the local record stands.
                Debug.Log("Achievement '" + achievement + "' not sent to the store, it is not running.");
            }
        }

        /// <summary>
        /// Forgets every achievement, levels reached included (reset progress).
        /// </summary>
        public static void ResetAllAchievementTracking()
        {
            PersistenceManager.ClearValuesOfType(Achievement_SaveHeader);
        }

        /// <summary>
        /// Called after a mission's completion is saved: awards the story and all-missions achievements of every
        /// level whose saved progress earns them.
        /// </summary>
        public static void UpdateAchievementCompletion()
        {
            if (!HasPersistence)
            {
                return;
            }

            for (var level = ImportantStuff.GameLevels.bedroom_1; level <= ImportantStuff.GameLevels.bedroom_2; level++)
            {
                // Without a scene name GetLevelProgress would read the active scene's values.
                if (ImportantStuff.GetLevelScene(level) == null)
                {
                    continue;
                }

                bool beatStory; int finishedMissions; int totalMissions;
                MissionManager.GetLevelProgress(level, out beatStory, out finishedMissions, out totalMissions);
                if (beatStory)
                {
                    AwardLocalAchievement(LevelAchievement(BirbAchievements.BeatBedroom1, level));
                }
                if (totalMissions > 0 && finishedMissions >= totalMissions)
                {
                    AwardLocalAchievement(LevelAchievement(BirbAchievements.AllMissionsBedroom1, level));
                }
            }
        }

        /// <summary>
        /// A playable level is reached once its Reached achievement is awarded.
        /// </summary>
        public static bool HasReachedLevel(ImportantStuff.GameLevels level)
        {
            return IsPlayableLevel(level) && HasAwardedAchievement(LevelAchievement(BirbAchievements.ReachedBedroom1, level));
        }

        //--------------------------------------------------
        // Unlockable groups
        //--------------------------------------------------
        private static bool IsGroupUnlocked(string groupName)
        {
            return HasPersistence && PersistenceManager.LoadBool(UnlockedGroup_SaveHeader + groupName);
        }

        /// <summary>
        /// Unlocks every name in the group. With celebrate, each newly unlocked name gets its celebration popup
        /// (celebrations may interrupt any window; a scene without the celebration window shows none). A name no
        /// group defines is still remembered, in case a scene defines it later.
        /// </summary>
        public static void UnlockGroup(string groupName, bool celebrate)
        {
            if (string.IsNullOrEmpty(groupName) || IsGroupUnlocked(groupName))
            {
                return;
            }

            PersistenceManager.SaveBool(UnlockedGroup_SaveHeader + groupName, true);

            UnlockableGroupDef def = FindGroup(groupName);
            if (def == null)
            {
                Debug.Log("UnlocksManager: unlocked '" + groupName + "', which no group in this scene defines.");
                return;
            }

            if (!celebrate || def.unlockedNames == null || FindObjectOfType<UIManager>() == null)
            {
                return;
            }

            foreach (string itemName in def.unlockedNames)
            {
                switch (def.groupType)
                {
                    case UnlockableGroupTypes.Clothing: UIManager.ShowUnlockClothingCelebration(itemName); break;
                    case UnlockableGroupTypes.Species: UIManager.ShowUnlockSpeciesCelebration(itemName); break;
                    case UnlockableGroupTypes.Music: UIManager.ShowUnlockMusicCelebration(itemName); break;
                    case UnlockableGroupTypes.Deck: UIManager.ShowUnlockDeckCelebration(itemName); break;
                    case UnlockableGroupTypes.WheelSet: UIManager.ShowUnlockWheelSetCelebration(itemName); break;
                }
            }
        }

        /// <summary>
        /// Locks every group again (reset progress).
        /// </summary>
        public static void LockEverything()
        {
            PersistenceManager.ClearValuesOfType(UnlockedGroup_SaveHeader);
        }

        private static UnlockableGroupDef FindGroup(string groupName)
        {
            if (Singleton == null || singleton.unlockableGroups == null)
            {
                return null;
            }
            foreach (UnlockableGroupDef def in singleton.unlockableGroups)
            {
                if (def != null && string.Equals(def.groupName, groupName, StringComparison.OrdinalIgnoreCase))
                {
                    return def;
                }
            }
            return null;
        }

        /// <summary>
        /// A name that no group of this type lists is not an unlockable, so it is always available; a listed name
        /// is available once any group listing it is unlocked.
        /// </summary>
        private static bool IsNameUnlocked(UnlockableGroupTypes groupType, string itemName)
        {
            if (Singleton == null || singleton.unlockableGroups == null)
            {
                return true;
            }

            bool isListed = false;
            foreach (UnlockableGroupDef def in singleton.unlockableGroups)
            {
                if (def == null || def.groupType != groupType || def.unlockedNames == null || Array.IndexOf(def.unlockedNames, itemName) < 0)
                {
                    continue;
                }
                if (IsGroupUnlocked(def.groupName))
                {
                    return true;
                }
                isListed = true;
            }
            return !isListed;
        }

        public static bool IsClothingUnlocked(string name)
        {
            return IsNameUnlocked(UnlockableGroupTypes.Clothing, name);
        }

        public static bool IsSpeciesUnlocked(string name)
        {
            return IsNameUnlocked(UnlockableGroupTypes.Species, name);
        }

        public static bool IsDeckUnlocked(string name)
        {
            return IsNameUnlocked(UnlockableGroupTypes.Deck, name);
        }

        public static bool IsWheelSetUnlocked(string name)
        {
            return IsNameUnlocked(UnlockableGroupTypes.WheelSet, name);
        }

        public static bool IsMusicUnlocked(string trackName)
        {
            return IsNameUnlocked(UnlockableGroupTypes.Music, trackName);
        }

        /// <summary>
        /// Counts the groups (one per collectible) that the level holds, by type, and how many are unlocked. Music
        /// groups are tapes and species groups count as "other".
        /// </summary>
        public static void GetUnlockProgress(ImportantStuff.GameLevels level, out int clothesCollected, out int otherCollected, out int tapesCollected, out int decksCollected, out int wheelsCollected, out int totalClothes, out int totalOther, out int totalTapes, out int totalDecks, out int totalWheels)
        {
            int[] collected = new int[(int)UnlockableGroupTypes.NumTypes];
            int[] total = new int[(int)UnlockableGroupTypes.NumTypes];

            if (Singleton != null && singleton.unlockableGroups != null)
            {
                foreach (UnlockableGroupDef def in singleton.unlockableGroups)
                {
                    if (def == null || def.containingLevel != level || def.groupType >= UnlockableGroupTypes.NumTypes)
                    {
                        continue;
                    }
                    total[(int)def.groupType]++;
                    if (IsGroupUnlocked(def.groupName))
                    {
                        collected[(int)def.groupType]++;
                    }
                }
            }

            clothesCollected = collected[(int)UnlockableGroupTypes.Clothing];
            otherCollected = collected[(int)UnlockableGroupTypes.Species];
            tapesCollected = collected[(int)UnlockableGroupTypes.Music];
            decksCollected = collected[(int)UnlockableGroupTypes.Deck];
            wheelsCollected = collected[(int)UnlockableGroupTypes.WheelSet];
            totalClothes = total[(int)UnlockableGroupTypes.Clothing];
            totalOther = total[(int)UnlockableGroupTypes.Species];
            totalTapes = total[(int)UnlockableGroupTypes.Music];
            totalDecks = total[(int)UnlockableGroupTypes.Deck];
            totalWheels = total[(int)UnlockableGroupTypes.WheelSet];
        }

        //--------------------------------------------------
        // Music the player switched off
        //--------------------------------------------------
        public static bool IsMusicEnabled(string trackName)
        {
            return !(HasPersistence && PersistenceManager.LoadBool(DisabledMusic_SaveHeader + trackName));
        }

        public static void DisableMusic(string trackName, bool disable)
        {
            PersistenceManager.SaveBool(DisabledMusic_SaveHeader + trackName, disable);
        }

        /// <summary>
        /// Switches every track back on; with rebuildPlaylist the mixtape playlist picks the change up at once.
        /// </summary>
        public static void ClearDisabledMusic(bool rebuildPlaylist)
        {
            PersistenceManager.ClearValuesOfType(DisabledMusic_SaveHeader);
            if (rebuildPlaylist && SoundManager.MixtapePlaylist != null)
            {
                SoundManager.MixtapePlaylist.RebuildPlaylist();
            }
        }

        /// <summary>
        /// Switches off the third-party artists' tracks of the mixtape playlist; the game's own tracks stay as they are.
        /// </summary>
        public static void DisableAll3rdPartyMusic(bool rebuildPlaylist)
        {
            BuildPlaylistOnEnable playlist = SoundManager.MixtapePlaylist;
            if (playlist != null)
            {
                foreach (AudioClip[] artistTracks in new AudioClip[][] { playlist.tracks_WATU, playlist.tracks_IllicitNature, playlist.tracks_GraveDanger, playlist.tracks_HolyWOW })
                {
                    if (artistTracks == null)
                    {
                        continue;
                    }
                    foreach (AudioClip track in artistTracks)
                    {
                        if (track != null)
                        {
                            DisableMusic(track.name, true);
                        }
                    }
                }
            }

            if (rebuildPlaylist && playlist != null)
            {
                playlist.RebuildPlaylist();
            }
        }

        //--------------------------------------------------
        // Holidays
        //--------------------------------------------------
        /// <summary>
        /// The forced holiday if one is forced, else the one today's date falls in.
        /// </summary>
        public static HolidayUnlocks GetCurActiveHoliday()
        {
            if (HasPersistence && PersistenceManager.LoadBool(HolidayForced_Save))
            {
                HolidayUnlocks forced = (HolidayUnlocks)PersistenceManager.LoadInt(HolidayForcedValue_Save);
                return forced == HolidayUnlocks.Invalid ? HolidayUnlocks.NotAHoliday : forced;
            }
            return GetHolidayForDate(DateTime.Now);
        }

        /// <summary>
        /// Christmas is the whole of December.
        /// </summary>
        public static HolidayUnlocks GetHolidayForDate(DateTime date)
        {
            if (date.Month == 12)
            {
                return HolidayUnlocks.Christmas;
            }
            return HolidayUnlocks.NotAHoliday;
        }

        public static bool IsHolidayActive(HolidayUnlocks holiday)
        {
            return GetCurActiveHoliday() == holiday;
        }

        /// <summary>
        /// Overrides the date until UnforceHoliday; it is saved, so it outlasts a restart.
        /// </summary>
        public static void ForceHoliday(HolidayUnlocks holiday)
        {
            PersistenceManager.SaveInt(HolidayForcedValue_Save, (int)holiday);
            PersistenceManager.SaveBool(HolidayForced_Save, true);
        }

        public static void UnforceHoliday()
        {
            PersistenceManager.SaveBool(HolidayForced_Save, false);
        }
    }
}
