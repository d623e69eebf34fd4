using Cinemachine;
using PathologicalGames;
using PixelCrushers.DialogueSystem;
using Skatebirb.Camera;
using Skatebirb.FX;
using Skatebirb.Gameplay;
using Skatebirb.Managers;
using Skatebirb.Menus;
using Skatebirb.Timeline;
using Skatebirb.VideoTapeScenes;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.Timeline;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// A level's effects: the "Particles", "Mesh FX" and "Video Tape Sets" pools with their
    /// prefabs, ParticlesManager, the video tape factory, a feather spawner, the pieces of the
    /// rider's camera rig no other part built, and a dialog clip on the mission giver's cutscene.
    /// </summary>
    public static partial class Scenes
    {
        public const string VideoTapeSetName = "Bedroom Tapes";
        public const string CutsceneDialog = "Mission Intro";

        static partial void LevelEffects(string scene)
        {
            // Pools first: their Awake registers them before the factory's Awake looks its pool up.
            EffectPool("Particles", FeatherPoofPrefab());
            EffectPool("Mesh FX", GlowPrefab());
            EffectPool("Video Tape Sets", TapeSetPrefab());
            ManagersObject.AddComponent<ParticlesManager>()
                .Set("partyColors", new[] { Color.red, Color.yellow, Color.cyan, Color.magenta });
            Build.Component<VideoTapeSceneFactory>("Video Tape Scene Factory");
            Build.Component<ParticleSpawner>("Feather Spawner").particleType = ParticlesManager.Particles.Feather_Poof;
            AddCameraRigExtras();
            AddCutsceneDialog();
        }

        static void EffectPool(string name, params GameObject[] prefabs)
        {
            SpawnPool pool = Build.Component<SpawnPool>(name);
            foreach (GameObject prefab in prefabs)
            {
                pool.prefabList.Add(prefab.transform);
            }
        }

        /// <summary>
        /// The feather poof: a particle system that emits for its time and goes back to its pool,
        /// tinted and scaled by the particle density option on each spawn; its feathers land on
        /// floors, a dust cloud also follows the density option, and a ring of feathers starts
        /// full and widens while the poof lives.
        /// </summary>
        static GameObject FeatherPoofPrefab()
        {
            GameObject prefab = Engine.NewPrefab("Feather_Poof");
            ParticleSystem particles = prefab.AddComponent<ParticleSystem>();
            ParticleSystem.EmissionModule emission = particles.emission;
            emission.rateOverTime = new ParticleSystem.MinMaxCurve(20f);
            prefab.AddComponent<AutoDespawnParticle>().particleRef = particles;
            prefab.AddComponent<TintableParticlePerformance>().Set("particleRef", particles);
            prefab.AddComponent<SurfaceInteractiveParticles>().Set("mainParticles", particles)
                .Set("floorParticles", PoofPart(prefab, "Feather Landing"));
            prefab.AddComponent<ParticlePerformance>().Set("particleRef", PoofPart(prefab, "Feather Dust"));
            ParticleSystem ring = PoofPart(prefab, "Feather Ring");
            ring.gameObject.AddComponent<ExpandingParticleRing>().Set("particleRing", ring);
            SimpleColdStart coldStart = ring.gameObject.AddComponent<SimpleColdStart>();
            coldStart.systemToStart = ring;
            coldStart.coldCount = 10;
            ring.gameObject.AddComponent<ParticleMaker>();
            return prefab;
        }

        /// <summary>
        /// A particle system under the poof.
        /// </summary>
        static ParticleSystem PoofPart(GameObject poof, string name)
        {
            GameObject part = Engine.NewPrefab(name);
            part.transform.SetParent(poof.transform, false);
            return part.AddComponent<ParticleSystem>();
        }

        static GameObject GlowPrefab()
        {
            GameObject prefab = Engine.NewPrefab("SPECIAL_Glow");
            MeshRenderer mesh = prefab.AddComponent<MeshRenderer>();
            mesh.material = new Material { name = "Glow" };
            AutoDespawnMeshFX fx = prefab.AddComponent<AutoDespawnMeshFX>()
                .Set("meshRef", mesh).Set("fadeColorName", "_Color").Set("tintColorName", "_TintColor");
            fx.fadeInTime = 0.1f;
            fx.fadeOutTime = 0.2f;
            return prefab;
        }

        static GameObject TapeSetPrefab()
        {
            GameObject prefab = Engine.NewPrefab(VideoTapeSetName);
            prefab.AddComponent<VideoTapeSet>();
            GameObject tape = Engine.NewPrefab("Tape");
            tape.transform.SetParent(prefab.transform, false);
            return prefab;
        }

        /// <summary>
        /// The components of that type in the scene being built, inactive ones included.
        /// </summary>
        static T[] AllInScene<T>() where T : Component
        {
            var found = new System.Collections.Generic.List<T>();
            foreach (GameObject root in ManagersObject.scene.GetRootGameObjects())
            {
                found.AddRange(root.GetComponentsInChildren<T>(true));
            }
            return found.ToArray();
        }

        static T FirstInScene<T>() where T : Component
        {
            T[] found = AllInScene<T>();
            return found.Length > 0 ? found[0] : null;
        }

        /// <summary>
        /// What the rider's camera rig lacks: the main camera with its brain, the look-at target
        /// that follows the rider, and the vcams' transposer and composer.
        /// </summary>
        static void AddCameraRigExtras()
        {
            CinemachineStateDrivenCamera rig = FirstInScene<CinemachineStateDrivenCamera>();
            if (rig == null || Board == null)
            {
                return;
            }
            if (FirstInScene<CinemachineBrain>() == null)
            {
                GameObject main = Build.Object("Main Camera");
                main.tag = "MainCamera";
                main.AddComponent<Camera>();
                main.AddComponent<CinemachineBrain>();
            }
            FollowSkaterLookAt follower = FirstInScene<FollowSkaterLookAt>();
            if (follower == null)
            {
                GameObject lookAt = Build.Object("Skater Look At");
                lookAt.transform.position = Board.transform.position;
                Rigidbody body = lookAt.AddComponent<Rigidbody>();
                body.isKinematic = true;
                body.useGravity = false;
                follower = lookAt.AddComponent<FollowSkaterLookAt>();
                rig.m_LookAt = rig.m_Follow = follower.transform;
            }
            foreach (CinemachineStateDrivenCamera.Instruction instruction in rig.m_Instructions)
            {
                CinemachineVirtualCamera vcam = instruction.m_VirtualCamera as CinemachineVirtualCamera;
                if (vcam == null || vcam.GetCinemachineComponent<CinemachineComposer>() != null)
                {
                    continue;
                }
                if (vcam.GetComponent<CinemachineUnifiedCamLogic>() != null)
                {
                    // The orbit the unified logic steers: behind and above the look-at target.
                    vcam.gameObject.AddComponent<CinemachineOrbitalTransposer>().m_FollowOffset = new Vector3(0f, 0.5f, -2f);
                    vcam.m_Follow = rig.m_Follow;
                    vcam.m_LookAt = rig.m_LookAt;
                }
                vcam.gameObject.AddComponent<CinemachineComposer>();
            }
        }

        /// <summary>
        /// One dialog clip on the mission giver's intro cutscene (unless it has one), and the
        /// dialogue UI whose continue button ends a conversation on submit or cancel, with the
        /// intro conversation's record, whose start script spawns the level's tape set.
        /// </summary>
        static void AddCutsceneDialog()
        {
            if (FirstInScene<AbstractDialogueUI>() == null)
            {
                GameObject dialogue = Build.Object("Dialogue Manager");
                dialogue.AddComponent<Canvas>();
                StandardDialogueUI ui = dialogue.AddComponent<StandardDialogueUI>();
                ui.subtitlePanel = SubtitlePanel(dialogue);
                dialogue.AddComponent<DialogSubtitleContinueButton>().dialogueUI = ui;
                dialogue.AddComponent<DialogueSystemController>().conversations.Add(new Conversation
                {
                    Title = CutsceneDialog,
                    startScript = "SpawnVideoTapeSet(\"" + VideoTapeSetName + "\")",
                });
            }
            MissionGiver giver = System.Array.Find(AllInScene<MissionGiver>(), g => g.MissionCutscene != null);
            TimelineAsset timeline = giver == null ? null : giver.MissionCutscene.playableAsset as TimelineAsset;
            if (timeline == null)
            {
                return;
            }
            foreach (TrackAsset track in timeline.GetOutputTracks())
            {
                if (track is DialogTrack)
                {
                    return;
                }
            }
            DialogTrack dialogTrack = timeline.CreateTrack<DialogTrack>("Dialog");
            TimelineClip clip = dialogTrack.CreateClip<DialogAsset>();
            clip.start = 0.5;
            clip.duration = 1.0;
            ((DialogAsset)clip.asset).dialogName = CutsceneDialog;
            giver.MissionCutscene.SetGenericBinding(dialogTrack, giver);
        }

        /// <summary>
        /// The subtitle panel, shown while a conversation runs: the speaker's name and line on a
        /// background that the big dialog text and high contrast dialog options set as it comes on.
        /// </summary>
        static GameObject SubtitlePanel(GameObject dialogue)
        {
            GameObject panel = Ui("Subtitle Panel", dialogue);
            panel.SetActive(false);
            Image background = panel.AddComponent<Image>();
            background.sprite = NamedSprite("dialog_background");
            panel.AddComponent<DialogSubtitleAccessibility>()
                .Set("portraitName", Text(panel, "Portrait Name", ""))
                .Set("subtitleText", Text(panel, "Subtitle Text", ""))
                .Set("subtitleBackground", background);
            return panel;
        }
    }
}
