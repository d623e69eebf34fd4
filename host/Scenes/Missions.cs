using System;
using System.Collections.Generic;
using System.Reflection;
using I2.Loc;
using PixelCrushers.DialogueSystem;
using Skatebirb.Gameplay;
using Skatebirb.Managers;
using Skatebirb.Menus;
using Skatebirb.Util;
using TMPro;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// The level's missions: two givers ahead of the rider's start, the first ("ollie lesson",
    /// an ollie, with a short intro and success cutscene) opening the second ("tape run", pick up
    /// a tape, its case and a sticker, then reach a zone against the clock, its music started as
    /// it runs); the objects they switch, the objective arrow, and the offer, active mission and
    /// celebration windows (the mission music plays on while the celebration shows).
    /// </summary>
    public static partial class Scenes
    {
        public const string OllieLesson = "ollie lesson", TapeRun = "tape run";
        public static readonly Vector3 GiverSpot = new Vector3(0f, 0f, 9f);
        public static readonly Vector3 TapeSpot = new Vector3(6f, 0f, 16f), CaseSpot = new Vector3(6f, 0f, 22f),
            StickerSpot = new Vector3(-6f, 0f, 22f), DropSpot = new Vector3(-6f, 0f, 16f);
        public const float TapeRunTime = 20f;

        static partial void LevelMissions(string scene)
        {
            MissionManager manager = Missions;
            if (manager == null)
            {
                manager = Missions = ManagersObject.AddComponent<MissionManager>()
                    .Set("namedGaps", new MissionManager.GapGateSequence[0]);
            }
            GameObject root = Build.Object("Mission Things");

            // the givers stand either side of the run-up; the rider is put between them for cutscenes
            Transform riderSpot = Build.Object("Rider Cutscene Spot", root).transform;
            riderSpot.position = GiverSpot;
            riderSpot.gameObject.AddComponent<DialogueActor>().actor = "Player";
            Giver(OllieLesson, root, GiverSpot + new Vector3(-2.5f, 0f, 0f), riderSpot, true);
            MissionGiver tapeRunGiver = Giver(TapeRun, root, GiverSpot + new Vector3(2.5f, 0f, 0f), riderSpot, false);
            // the tape run's quest trigger comes and goes with its giver
            Build.Component<TriggeredQuestGiver>("Triggered Quest Giver", tapeRunGiver.gameObject);

            GameObject sign = Build.Object("Lesson Sign", root);
            sign.transform.position = GiverSpot + new Vector3(0f, 0f, 2f);

            // the tape is picked up by its own trigger; the case waits for the player in its zone;
            // the sticker is given by a separate trigger
            SkateCollectible tape = Collectible<SkateCollectible>("Tape", root, TapeSpot, true);
            SkateCollectibleExtendable tapeCase = Collectible<SkateCollectibleExtendable>("Tape Case", root, CaseSpot, false);
            tapeCase.Set("ourTrigger", Zone("Case Pickup", tapeCase.gameObject, CaseSpot, 1f));
            SkateCollectible sticker = Collectible<SkateCollectible>("Sticker", root, StickerSpot, false);
            Build.Component<TriggeredSkateCollectible>("Sticker Giver", sticker.gameObject)
                .Set("ourTrigger", Zone("Sticker Pickup", sticker.gameObject, StickerSpot, 1f))
                .Set("ourCollectible", sticker);
            PlayerTrigger dropZone = Zone("Tape Drop Zone", root, DropSpot, 3f);

            // the tape run has no cutscene: its music starts late on the first frame it runs
            GameObject tapeRunMusic = Build.Object("Tape Run Music", root);
            tapeRunMusic.SetActive(false);
            tapeRunMusic.AddComponent<PlayMissionMusicOnEnable>().Set("musicName", MissionMusicName).Set("startPlayingLate", true);

            Toggled("Lesson Cones", root, OllieLesson, false, false, true, false);
            Toggled("Tape Shelf", root, TapeRun, true, true, true, true);

            GameObject arrow = Build.Object("Objective Arrow", Board.Rider.gameObject);
            arrow.transform.localPosition = new Vector3(0f, 1.2f, 0f);
            arrow.AddComponent<MissionObjectiveArrow>();

            manager.Set("missionDefs", new[]
            {
                new MissionDef
                {
                    missionName = OllieLesson, timeLimit = 0f, enabledDuringMission = new[] { sign },
                    goals = new[] { new MissionGoalDef { goalType = MissionGoalTypes.DoTrick, targetTrickName = "Ollie", numTricksNeeded = 1 } },
                },
                new MissionDef
                {
                    missionName = TapeRun, timeLimit = TapeRunTime, doInOrder = true, enabledDuringMission = new[] { tapeRunMusic },
                    goals = new[]
                    {
                        new MissionGoalDef { goalType = MissionGoalTypes.CollectItem, collectionItems = new[] { tape, tapeCase, sticker } },
                        new MissionGoalDef { goalType = MissionGoalTypes.TouchThis, playerDetector = new[] { dropZone } },
                    },
                },
            });
            // the lesson is open from the start and is the level's story; the tape run needs it
            manager.Set("missionPreReqs", PreReqs(
                PreReq(new string[0], OllieLesson),
                PreReq(new[] { OllieLesson }, TapeRun),
                PreReq(new[] { OllieLesson })));

            MissionWindows(UICanvas.gameObject);
            MissionTerms();
        }

        /// <summary>
        /// The title's level select reads the mission counts' lines too.
        /// </summary>
        static partial void TitleMissions()
        {
            MissionTerms();
        }

        /// <summary>
        /// A giver with its markers (story or side mission) and, for the lesson, a short intro
        /// and success cutscene. Its actor names the mission music.
        /// </summary>
        static MissionGiver Giver(string mission, GameObject root, Vector3 position, Transform riderSpot, bool cutscenes)
        {
            GameObject made = Build.Object("Giver " + mission, root);
            made.transform.position = position;
            made.AddComponent<DialogueActor>().actor = MissionMusicName;
            MissionGiver giver = made.AddComponent<MissionGiver>();
            giver.MissionName = mission;
            giver.PlayerCutscenePos = riderSpot;
            if (cutscenes)
            {
                giver.MissionCutscene = Cutscene(mission + " intro", made, 2f);
                giver.SuccessCutscene = Cutscene(mission + " success", made, 1f);
            }
            GameObject primary = Build.Object("Story Marker", made);
            GameObject side = Build.Object("Side Marker", made);
            Build.Component<ToggleBasedOnMissionImportance>("Importance", made)
                .Set("primaryMissionObj", primary)
                .Set("sideMissionObj", side);
            return giver;
        }

        static PlayableDirector Cutscene(string name, GameObject giver, float seconds)
        {
            TimelineAsset timeline = ScriptableObject.CreateInstance<TimelineAsset>();
            timeline.name = name;
            timeline.durationMode = TimelineAsset.DurationMode.FixedLength;
            timeline.fixedDuration = seconds;
            PlayableDirector director = Build.Component<PlayableDirector>(name, giver);
            director.playableAsset = timeline;
            return director;
        }

        static T Collectible<T>(string name, GameObject root, Vector3 position, bool ownTrigger) where T : SkateCollectible
        {
            GameObject made = Build.Object(name, root);
            made.transform.position = position + new Vector3(0f, 0.5f, 0f);
            T collectible = made.AddComponent<T>();
            if (ownTrigger)
            {
                BoxCollider box = made.AddComponent<BoxCollider>();
                box.isTrigger = true;
                box.size = new Vector3(1f, 0.9f, 1f);
                collectible.Set("ourCollider", box);
            }
            return collectible
                .Set("ourUIRepresentation", new Sprite { name = name.ToLowerInvariant() + "_icon" })
                .Set("showIfCollected", Build.Object("Collected", made))
                .Set("showIfNotCollected", Build.Object("Not Collected", made))
                .Set("showIfLocked", Build.Object("Locked", made));
        }

        /// <summary>
        /// A zone that reports the player while the player is inside it.
        /// </summary>
        static PlayerTrigger Zone(string name, GameObject parent, Vector3 position, float size)
        {
            GameObject made = Build.Object(name, parent);
            made.transform.position = position + new Vector3(0f, 0.5f, 0f);
            BoxCollider box = made.AddComponent<BoxCollider>();
            box.isTrigger = true;
            box.size = new Vector3(size, 0.9f, size);
            return made.AddComponent<PlayerTrigger>();
        }

        static void Toggled(string name, GameObject root, string mission, bool whenCompleted, bool inCutscene, bool inMission, bool outside)
        {
            MissionToggled toggled = Build.Component<MissionToggled>(name, root);
            toggled.MissionName = mission;
            toggled.ThingToToggle = Build.Object("Shown", toggled.gameObject);
            toggled.EnabledWhenCompleted = whenCompleted;
            toggled.EnabledDuringCutscene = inCutscene;
            toggled.EnabledDuringMission = inMission;
            toggled.EnabledOutsideMission = outside;
        }

        // MissionPreReq is the manager's own serialized type, filled in as the scene file would.
        static readonly Type PreReqType = typeof(MissionManager).GetNestedType("MissionPreReq", BindingFlags.NonPublic);

        static object PreReq(string[] primary, params string[] enables)
        {
            object made = Activator.CreateInstance(PreReqType);
            PreReqType.GetField("primaryReqs").SetValue(made, primary);
            PreReqType.GetField("secondaryReqs").SetValue(made, new string[0]);
            PreReqType.GetField("missionToEnable").SetValue(made, enables);
            return made;
        }

        static Array PreReqs(params object[] preReqs)
        {
            Array made = Array.CreateInstance(PreReqType, preReqs.Length);
            Array.Copy(preReqs, made, preReqs.Length);
            return made;
        }

        /// <summary>
        /// The offer (Screm accepts), the goals and timer of the running mission (a gameplay
        /// window) and the celebration, with their goal row templates.
        /// </summary>
        static void MissionWindows(GameObject canvas)
        {
            GameObject offer = Ui("Mission Offer", canvas);
            Localize offerName = Label(offer, "Mission Name", null);
            GameObject offerGoals = Ui("Goals", offer);
            Label(offer, "Accept", "mission_offer_accept");
            Window<MissionOfferWindow>(offer, false)
                .Set("windowGroup", "mission offer")
                .Set("missionGoal", GoalRow())
                .Set("collectionGoal", CollectionRow())
                .Set("missionGoalsParent", offerGoals.GetComponent<RectTransform>())
                .Set("missionName", offerName);

            GameObject active = Ui("Active Mission", canvas);
            GameObject activeGoals = Ui("Goals", active);
            TMP_Text timer = Text(active, "Timer", "");
            timer.gameObject.SetActive(false);
            Window<ActiveMissionWindow>(active, false)
                .Set("defaultToActive", true)
                .Set("windowGroup", "gameplay")
                .Set("missionGoal", GoalRow(true))
                .Set("collectionGoal", CollectionRow())
                .Set("missionGoalsParent", activeGoals.GetComponent<RectTransform>())
                .Set("missionTimer", timer);

            GameObject celebration = Ui("Celebration", canvas);
            TMP_Text header = Text(celebration, "Header", "");
            var texts = new List<TMP_Text>();
            var toggles = new List<Toggle>();
            for (int i = 0; i < 3; i++)
            {
                GameObject row = Ui("Row " + i, celebration);
                toggles.Add(row.AddComponent<Toggle>());
                texts.Add(Text(row, "Text", ""));
                row.SetActive(false);
            }
            // the mission music plays on while the celebration shows
            celebration.AddComponent<KeepMissionMusicPlaying>();
            Window<CelebrationWindow>(celebration, false)
                .Set("celebrationHeader", header)
                .Set("celebrationTexts", texts.ToArray())
                .Set("celebrationToggles", toggles.ToArray());
        }

        /// <summary>
        /// A goal row: its text and a check; a running mission's row also has an X, shown once a
        /// goal that was done is undone.
        /// </summary>
        static ToggleAndString GoalRow(bool withX = false)
        {
            GameObject row = Node("Goal", null);
            Toggle toggle = row.AddComponent<Toggle>();
            TMP_Text text = Text(row, "Text", "");
            ToggleAndString goal = withX
                ? row.AddComponent<ToggleAndStringWithX>().Set("antiToggleRef", Node("X", row).AddComponent<Toggle>())
                : row.AddComponent<ToggleAndString>();
            return goal.Set("toggleRef", toggle).Set("textRef", text);
        }

        static ToggleAndCollectibles CollectionRow()
        {
            GameObject row = Node("Collection Goal", null);
            Toggle toggle = row.AddComponent<Toggle>();
            GameObject icons = Node("Icons", row);
            GameObject icon = Node("Collectible Icon", null);
            GameObject check = Node("Checkmark", icon);
            Text(check, "Mark", "(got it)");
            CollectibleIconWithCheckmark iconPrefab = icon.AddComponent<CollectibleIconWithCheckmark>()
                .Set("checkmarkRef", check)
                .Set("iconRef", icon.AddComponent<Image>());
            return row.AddComponent<ToggleAndCollectibles>()
                .Set("toggleRef", toggle)
                .Set("textRef", Text(row, "Text", ""))
                .Set("collectibleIcon", iconPrefab)
                .Set("collectibleIconsParent", icons.GetComponent<RectTransform>());
        }

        /// <summary>
        /// The English lines of the missions' texts (the level's localization data for them), so
        /// goals read with their numbers; other terms still show themselves.
        /// </summary>
        static void MissionTerms()
        {
            if (LocalizationManager.GetTranslation("missions_goals_do a thing") != "missions_goals_do a thing")
            {
                return;
            }
            LocalizationManager.AddSource(new Dictionary<string, Dictionary<string, string>>
            {
                ["English"] = new Dictionary<string, string>
                {
                    ["mission_" + OllieLesson + "_name"] = "Ollie Lesson",
                    ["mission_" + TapeRun + "_name"] = "Tape Run",
                    ["mission_offer_accept"] = "Screm to accept",
                    ["missions_goals_do a thing"] = "Do a {0}",
                    ["missions_goals_do a thing plural"] = "Do {1} {0}s",
                    ["missions_goals_collect"] = "Collect {0} item(s)",
                    ["missions_goals_touch this"] = "Reach the spot",
                    ["score_mission_do_a_trick"] = "{0} / {1}",
                    ["score_mission_collect"] = "{0} / {1}",
                    ["menu_name_mission complete"] = "Mission complete!",
                    ["menu_name_retry_mission"] = "Mission failed",
                    ["menu_body_retry_mission"] = "Try again?",
                    ["menu_button_retry_mission"] = "Retry",
                },
            });
        }
    }
}
