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
using UnityEngine.Playables;
using UnityEngine.StandIn;
using UnityEngine.Timeline;

namespace Host
{
    /// <summary>
    /// A level's effects: the "Particles", "Mesh FX" and "Video Tape Sets" pools with their
    /// prefabs, ParticlesManager, the video tape factory, a feather spawner, the pieces of the
    /// rider's camera rig no other part built, and a dialog clip on the mission giver's cutscene.
    /// </summary>
    public static partial class Scenes
    {
        public const string FeatherSpawnerName = "Feather Spawner";
        public const string VideoTapeSetName = "Bedroom Tapes";
        public const string CutsceneDialog = "Mission Intro";

        static partial void LevelEffects(string scene)
        {
            // Pools first: their Awake registers them before the factory's Awake looks its pool up.
            Pool("Particles", FeatherPoof());
            Pool("Mesh FX", SpecialGlow());
            Pool("Video Tape Sets", TapeSet());
            ManagersObject.AddComponent<ParticlesManager>()
                .Set("partyColors", new[] { Color.red, Color.yellow, Color.cyan, Color.magenta });
            Build.Component<VideoTapeSceneFactory>("Video Tape Scene Factory");
            Build.Component<ParticleSpawner>(FeatherSpawnerName).particleType = ParticlesManager.Particles.Feather_Poof;
            CameraRig();
            CutsceneDialogClip();
        }

        static void Pool(string name, params GameObject[] prefabs)
        {
            SpawnPool pool = Build.Component<SpawnPool>(name);
            foreach (GameObject prefab in prefabs)
            {
                pool.prefabList.Add(prefab.transform);
            }
        }

        /// <summary>
        /// The feather poof: a particle system that follows its parent while it lives, tinted and
        /// scaled by the particle density option on each spawn.
        /// </summary>
        static GameObject FeatherPoof()
        {
            GameObject prefab = Engine.NewPrefab("Feather_Poof");
            ParticleSystem particles = prefab.AddComponent<ParticleSystem>();
            ParticleSystem.EmissionModule emission = particles.emission;
            emission.rateOverTime = new ParticleSystem.MinMaxCurve(20f);
            prefab.AddComponent<FollowingParticle>().particleRef = particles;
            prefab.AddComponent<TintableParticlePerformance>().Set("particleRef", particles);
            return prefab;
        }

        static GameObject SpecialGlow()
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

        static GameObject TapeSet()
        {
            GameObject prefab = Engine.NewPrefab(VideoTapeSetName);
            prefab.AddComponent<VideoTapeSet>();
            GameObject tape = Engine.NewPrefab("Tape");
            tape.transform.SetParent(prefab.transform, false);
            return prefab;
        }

        /// <summary>
        /// The first component of that type in the scene being built, inactive ones included.
        /// </summary>
        static T InScene<T>() where T : Component
        {
            foreach (GameObject root in ManagersObject.scene.GetRootGameObjects())
            {
                T found = root.GetComponentInChildren<T>(true);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        /// <summary>
        /// What the rider's camera rig lacks: the main camera with its brain, the look-at target
        /// that follows the rider, and the vcams' transposer and composer.
        /// </summary>
        static void CameraRig()
        {
            CinemachineStateDrivenCamera rig = InScene<CinemachineStateDrivenCamera>();
            if (rig == null || Board == null)
            {
                return;
            }
            if (InScene<CinemachineBrain>() == null)
            {
                GameObject main = Build.Object("Main Camera");
                main.tag = "MainCamera";
                main.AddComponent<Camera>();
                main.AddComponent<CinemachineBrain>();
            }
            FollowSkaterLookAt follower = InScene<FollowSkaterLookAt>();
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
        /// dialogue UI whose continue button ends a conversation on submit or cancel.
        /// </summary>
        static void CutsceneDialogClip()
        {
            if (InScene<AbstractDialogueUI>() == null)
            {
                GameObject dialogue = Build.Object("Dialogue Manager");
                dialogue.AddComponent<DialogSubtitleContinueButton>().dialogueUI = dialogue.AddComponent<StandardDialogueUI>();
            }
            MissionGiver giver = null;
            foreach (GameObject root in ManagersObject.scene.GetRootGameObjects())
            {
                foreach (MissionGiver candidate in root.GetComponentsInChildren<MissionGiver>(true))
                {
                    giver = giver ?? (candidate.MissionCutscene != null ? candidate : null);
                }
            }
            if (giver == null)
            {
                return;
            }
            PlayableDirector director = giver.MissionCutscene;
            TimelineAsset timeline = director.playableAsset as TimelineAsset;
            if (timeline == null)
            {
                timeline = ScriptableObject.CreateInstance<TimelineAsset>();
                timeline.name = "Mission Cutscene";
                director.playableAsset = timeline;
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
            director.SetGenericBinding(dialogTrack, giver);
        }
    }
}
