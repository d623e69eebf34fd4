/*
 * Exercises pooled particle and mesh effects, the follow camera, mission cutscenes with dialogue,
 * and Lua-spawned tape sets inside a loaded bedroom_1 level. Effects are emitted through
 * ParticlesManager from PoolManager's particle pool, so tests follow one instance from spawn,
 * through despawn back under the pool, to reuse. Timing is checked with waits just before and just
 * after the expected moment, for example 0.9 s and then 0.2 s more around a one-second effect.
 * Camera checks compare the main camera's position or field of view against the rider and the
 * options.
 */
using Cinemachine;
using PathologicalGames;
using PixelCrushers.DialogueSystem;
using Skatebirb.Camera;
using Skatebirb.FX;
using Skatebirb.Gameplay;
using Skatebirb.Managers;
using Skatebirb.Util;
using Skatebirb.VideoTapeScenes;
using UnityEngine;
using UnityEngine.Playables;
using Xunit;

namespace Game.Tests
{
    public class EffectsTests
    {
        /// <summary>
        /// Each call builds its own TestGame, so every test's using block owns and disposes its
        /// game.
        /// </summary>
        static TestGame InLevel()
        {
            var game = new TestGame();
            OptionsManager.HasShownFirstOptions = true;
            game.Run("wait 1", "console LoadLevel bedroom_1", "wait 3");
            return game;
        }

        /// <summary>
        /// Despawned effects are parented back under this transform, which is how the tests tell
        /// pooled instances from live ones.
        /// </summary>
        static Transform ParticlesPool => PoolManager.Pools[SpawnPools.ParticlesPool].transform;

        [Fact]
        public void EmittedEffectGoesBackToItsPoolAfterItsTime()
        {
            using (var game = InLevel())
            {
                // The final argument sets how long the effect lives, as the waits below bear out.
                Transform poof = ParticlesManager.EmitParticles(ParticlesManager.Particles.Feather_Poof, Vector3.one, Quaternion.identity, null, 0f, 1f);
                ParticleSystem particles = poof.GetComponent<ParticleSystem>();
                Assert.True(poof.gameObject.activeInHierarchy);
                Assert.Equal(Vector3.one, poof.position);

                game.Run("wait 0.9");
                Assert.True(poof.gameObject.activeInHierarchy);
                // Just before its time the effect is still active, but it has stopped emitting.
                Assert.False(particles.emission.enabled);

                game.Run("wait 0.2");
                Assert.False(poof.gameObject.activeSelf);
                // After 0.9 + 0.2 = 1.1 s the effect is past its one second: inactive and back
                // under the pool's transform.
                Assert.Same(ParticlesPool, poof.parent);
            }
        }

        [Fact]
        public void TimescaleImmuneEffectKeepsItsTimeBehindThePauseMenu()
        {
            using (var game = InLevel())
            {
                Transform slowed = ParticlesManager.EmitParticles(ParticlesManager.Particles.Feather_Poof, Vector3.zero, Quaternion.identity, null, 0f, 1f);
                Transform immune = ParticlesManager.EmitParticles(ParticlesManager.Particles.Feather_Poof, Vector3.one, Quaternion.identity, null, 0f, 1f);
                immune.GetComponent<AutoDespawnParticle>().timescaleImmune = true;
                // The pause menu drops Time.timeScale below 0.05. Only the immune effect reaches
                // its one second during this wait; the slowed one stays alive.
                game.Run("press Menu", "wait 1.1");
                Assert.True(Time.timeScale < 0.05f);
                Assert.True(slowed.gameObject.activeInHierarchy);
                Assert.False(immune.gameObject.activeSelf);
            }
        }

        [Fact]
        public void ReusedEffectStartsFromItsAuthoredRateAndColour()
        {
            using (var game = InLevel())
            {
                Transform first = ParticlesManager.EmitTintedParticles(ParticlesManager.Particles.Feather_Poof, Color.red, Vector3.zero, Quaternion.identity, null, 0f, 0.5f);
                ParticleSystem particles = first.GetComponent<ParticleSystem>();
                Assert.Equal(Color.red, particles.main.startColor.color);
                Assert.Equal(20f, particles.emission.rateOverTime.constant);
                // The one-second wait outlasts the 0.5 s time, so the instance is back in the pool
                // for reuse.
                game.Run("wait 1");

                OptionsManager.ParticleDensity = 1f;
                Transform second = ParticlesManager.EmitParticles(ParticlesManager.Particles.Feather_Poof, Vector3.zero, Quaternion.identity);
                Assert.Same(first, second);
                Assert.True(particles.emission.enabled);
                Assert.Equal(Color.white, particles.main.startColor.color);
                // The second emission returns the same pooled transform, now white and at 80 per
                // second instead of red and 20. The reused effect drops the earlier tint and rate.
                Assert.Equal(80f, particles.emission.rateOverTime.constant);
            }
        }

        [Fact]
        public void MeshEffectFadesInHoldsFadesOutAndDropsItsTint()
        {
            using (var game = InLevel())
            {
                AutoDespawnMeshFX glow = ParticlesManager.EmitTintedMeshFX(ParticlesManager.MeshFX.SPECIAL_Glow, Vector3.zero, Quaternion.identity, Color.red, null, 1f);
                Material material = glow.GetComponent<MeshRenderer>().material;
                // The red goes to _TintColor, while the alpha of _Color carries the fade and
                // starts at 0.
                Assert.Equal(0f, material.GetColor("_Color").a);
                Assert.Equal(Color.red, material.GetColor("_TintColor"));

                // The fade runs over its one second: alpha reaches 1 by 0.5 s, sits between 0.2
                // and 0.8 at 1.1 s, and by 1.3 s the effect is despawned with its tint reset to
                // white.
                game.Run("wait 0.5");
                Assert.Equal(1f, material.GetColor("_Color").a);
                game.Run("wait 0.6");
                Assert.InRange(material.GetColor("_Color").a, 0.2f, 0.8f);
                game.Run("wait 0.2");
                Assert.False(glow.gameObject.activeSelf);
                Assert.Equal(Color.white, material.GetColor("_TintColor"));
            }
        }

        [Fact]
        public void FollowingEffectStaysWhileItsParentLivesThenDespawns()
        {
            using (var game = InLevel())
            {
                // The level's poof, made a following effect as EmitForeverParticles needs.
                GameObject poof = PoolManager.Pools[SpawnPools.ParticlesPool].prefabs["Feather_Poof"].gameObject;
                // The auto despawn is switched off, so only the following component decides when
                // the instance goes.
                poof.GetComponent<AutoDespawnParticle>().enabled = false;
                poof.AddComponent<FollowingParticle>().particleRef = poof.GetComponent<ParticleSystem>();
                var parent = new GameObject("Follow Me");
                var spawner = parent.AddComponent<FollowingParticleSpawner>();
                spawner.particleType = ParticlesManager.Particles.Feather_Poof;
                spawner.offsetPos = Vector3.up;
                spawner.specificDespawnTime = 0.5f;
                game.Run("wait 0.1");
                // The spawner's parent sits at the origin, so its effect is the one at offsetPos,
                // Vector3.up.
                FollowingParticle effect = System.Array.Find(ParticlesPool.GetComponentsInChildren<FollowingParticle>(), p => p.transform.position == Vector3.up);
                Assert.NotNull(effect);

                parent.transform.position = new Vector3(3f, 0f, 0f);
                // Eight seconds on, the effect still lives and tracks the moved parent: (3, 0, 0)
                // plus the up offset gives (3, 1, 0).
                game.Run("wait 8");
                Assert.True(effect.gameObject.activeInHierarchy);
                Assert.Equal(new Vector3(3f, 1f, 0f), effect.transform.position);

                parent.SetActive(false);
                // With the parent inactive, the effect outlasts 0.4 s and is gone by 0.6 s,
                // bracketing the 0.5 s despawn time.
                game.Run("wait 0.4");
                Assert.True(effect.gameObject.activeInHierarchy);
                game.Run("wait 0.2");
                Assert.False(effect.gameObject.activeSelf);

                parent.SetActive(true);
                game.Run("wait 0.1");
                // Reactivating the parent spawns again, and the pool hands back this same
                // instance.
                Assert.True(effect.gameObject.activeInHierarchy);
            }
        }

        static bool CameraIsBehindTheRider()
        {
            Transform look = Object.FindObjectOfType<FollowSkaterLookAt>().transform;
            // The expected spot is two units back along the look target's forward and half a unit
            // up. For example, a target at the origin facing +z gives (0, 0.5, -2). Within 0.1 of
            // it counts as behind.
            Vector3 behind = look.position - look.forward * 2f + Vector3.up * 0.5f;
            return Vector3.Distance(behind, Camera.main.transform.position) < 0.1f;
        }

        [Fact]
        public void LookedAwayCameraRecentersOnlyOnceTheRiderMoves()
        {
            using (var game = InLevel())
            {
                Assert.True(CameraIsBehindTheRider());
                // Looking sideways for 0.3 s and then waiting 3 s leaves the camera off-centre
                // while the rider stands still.
                game.Run("axis LookHoriz 1 0.3", "wait 3");
                Assert.False(CameraIsBehindTheRider());

                // Half a second of pushing and steering gets the rider moving, and the camera is
                // back behind within 4 s.
                game.Run("hold Pushing 0.5", "axis Steering 1 0.5", "wait 4");
                Assert.True(CameraIsBehindTheRider());
            }
        }

        [Fact]
        public void DropCameraPansOnlyWhenTheOptionAllowsItAndZoomsOnlyWhilePanning()
        {
            using (var game = InLevel())
            {
                var cameraBrain = ImportantStuff.PlayerSkateboard.SkateCamera;
                CinemachineStateDrivenCamera rig = ImportantStuff.MainStateCamera;
                Assert.True(cameraBrain.IsUnified);
                Assert.Equal(60f, Camera.main.fieldOfView);

                // With the DropCamera option off, the button leaves the unified camera in place.
                game.Run("press DropCamera", "wait 0.1");
                Assert.True(cameraBrain.IsUnified);
                Assert.False(cameraBrain.IsPanning);

                OptionsManager.DropCamera = true;
                // These are set before the press, so the panning camera opens at 80 degrees.
                OptionsManager.FieldOfView = 80f;
                game.Run("press DropCamera", "wait 0.1");
                Assert.True(cameraBrain.IsPanning);
                Assert.False(cameraBrain.IsUnified);
                Assert.Equal("Panning Camera", rig.LiveChild.Name);
                Assert.Equal(80f, Camera.main.fieldOfView);
                // Screm while panning zooms to 30 degrees; the 80 after the next press shows the
                // zoom ends when panning does.
                game.Run("press Screm", "wait 0.2");
                Assert.Equal(30f, Camera.main.fieldOfView);

                game.Run("press DropCamera", "wait 0.1");
                Assert.True(cameraBrain.IsUnified);
                Assert.Equal("Unified Camera", rig.LiveChild.Name);
                Assert.Equal(80f, Camera.main.fieldOfView);

                game.Run("press DropCamera", "wait 0.1");
                // Turning the option off while panning returns to the unified camera within 0.1 s,
                // with no further press.
                OptionsManager.DropCamera = false;
                game.Run("wait 0.1");
                Assert.True(cameraBrain.IsUnified);
                Assert.False(cameraBrain.IsPanning);
            }
        }

        /// <summary>
        /// Rides up to the giver whose intro cutscene holds the dialog clip and accepts its offer.
        /// </summary>
        static PlayableDirector AcceptCutsceneMission(TestGame game)
        {
            // This takes the first giver with a MissionCutscene. Array.Find returns null if there
            // is none, and the next line then throws.
            MissionGiver giver = System.Array.Find(Object.FindObjectsOfType<MissionGiver>(), g => g.MissionCutscene != null);
            // The rider is placed three units along -z from the giver and faces +z through the
            // identity rotation. That puts it close before Screm accepts the offer.
            ImportantStuff.PlayerSkateboard.Teleport(giver.transform.position + new Vector3(0f, 0f, -3f), Quaternion.identity);
            game.Run("wait 0.5", "press Screm", "wait 1");
            Assert.True(MissionManager.MissionCutsceneActive);
            return giver.MissionCutscene;
        }

        [Fact]
        public void CutsceneWaitsForItsConversationThenGoesOn()
        {
            using (var game = InLevel())
            {
                PlayableDirector cutscene = AcceptCutsceneMission(game);
                // Accepting starts the cutscene's conversation straight away.
                Assert.Equal(Host.Scenes.CutsceneDialog, DialogueManager.LastConversationStarted);
                Assert.True(DialogueManager.IsConversationActive);

                game.Run("wait 3");
                // Three seconds on, the director is paused and held while the conversation runs.
                Assert.Equal(PlayState.Paused, cutscene.state);
                Assert.True(MissionManager.MissionCutsceneActive);

                // Ending the conversation with UISubmit resumes the director; a second later the
                // mission cutscene is over.
                game.Run("press UISubmit", "wait 0.2");
                Assert.False(DialogueManager.IsConversationActive);
                Assert.Equal(PlayState.Playing, cutscene.state);
                game.Run("wait 1");
                Assert.False(MissionManager.MissionCutsceneActive);
                Assert.False(DialogueManager.IsConversationActive);
            }
        }

        [Fact]
        public void ConversationEndedDuringItsClipIsNotRerunAndDoesNotPause()
        {
            using (var game = InLevel())
            {
                PlayableDirector cutscene = AcceptCutsceneMission(game);
                // Here the conversation ends 0.2 s after acceptance, while its clip is still
                // playing.
                game.Run("press UISubmit", "wait 0.2");
                Assert.False(DialogueManager.IsConversationActive);

                game.Run("wait 0.5");
                // The director does not pause afterwards and the conversation is not started
                // again, so the cutscene finishes within 1.5 s.
                Assert.Equal(PlayState.Playing, cutscene.state);
                game.Run("wait 1");
                Assert.False(MissionManager.MissionCutsceneActive);
                Assert.False(DialogueManager.IsConversationActive);
            }
        }

        [Fact]
        public void LuaSpawnsTapeSetsWhileTheFactoryIsEnabled()
        {
            using (InLevel())
            {
                const string spawn = "SpawnVideoTapeSet(\"" + Host.Scenes.VideoTapeSetName + "\")";
                var kept = (VideoTapeSet)Lua.Run(spawn).value;
                Assert.True(kept.gameObject.activeInHierarchy);
                // Spawned sets sit under the Video Tape Sets pool; an unknown set name returns
                // nil.
                Assert.Same(PoolManager.Pools["Video Tape Sets"].transform, kept.transform.parent);
                Assert.True(Lua.Run("SpawnVideoTapeSet(\"No Such Set\")").isNil);

                VideoTapeSceneFactory.StartTemporaryScene();
                var temporary = (VideoTapeSet)Lua.Run(spawn).value;
                VideoTapeSceneFactory.EndTemporaryScene();
                // A set spawned between StartTemporaryScene and EndTemporaryScene is despawned at
                // the end, while the set spawned earlier stays active.
                Assert.False(temporary.gameObject.activeSelf);
                Assert.True(kept.gameObject.activeSelf);

                Object.FindObjectOfType<VideoTapeSceneFactory>().enabled = false;
                // With the factory component disabled, the Lua call returns nil even for a known
                // set name.
                Assert.True(Lua.Run(spawn).isNil);
            }
        }
    }
}
