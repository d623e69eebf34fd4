using Skatebirb.Managers;
using UnityEngine;
using UnityEngine.StandIn;

namespace Host
{
    /// <summary>
    /// Registers a builder for each scene the game loads. A builder creates the objects,
    /// components and serialized values that scene would hold, only as much as the game's code
    /// reads; art is blank. Each part of a scene is built by its own method (one file a part).
    /// </summary>
    public static partial class Scenes
    {
        /// <summary>
        /// The scene the game boots into; it hands on to the title screen at once.
        /// </summary>
        public const string Boot = "boot";
        public const string Title = "title screen";
        public const string Loading = "loading";
        public const string Credits = "credits";
        public static readonly string[] Levels = { "bedroom 1", "rooftop", "office", "server room", "bedroom 2" };

        /// <summary>
        /// What the parts of the scene being built share.
        /// </summary>
        public static GameObject ManagersObject;
        public static Canvas UICanvas;
        public static UIManager UI;
        public static Skatebirb.SkateboardGateway Board;

        public static void RegisterAll()
        {
            Engine.RegisterScene(Boot, () => Build.Component<Skatebirb.Util.LoadSceneImmediately>("Load Title").Set("sceneToLoad", Title));
            Engine.RegisterScene(Title, BuildTitle);
            Engine.RegisterScene(Loading, BuildLoading);
            Engine.RegisterScene(Credits, BuildCredits);
            foreach (string level in Levels)
            {
                string scene = level;
                Engine.RegisterScene(scene, () => BuildLevel(scene));
            }
            RegisterAdditiveScenes();
        }

        static void BuildTitle()
        {
            AddManagers();
            TitleUI();
            TitleUnlocks();
            TitleMusic();
            TitleMissions();
            FinishUI();
        }

        static void BuildLevel(string scene)
        {
            AddManagers();
            LevelWorld(scene);
            LevelUI(scene);
            LevelHud(scene);
            LevelMissions(scene);
            LevelMachinery(scene);
            LevelMotion(scene);
            LevelEffects(scene);
            LevelBirb(scene);
            LevelGlyphs(scene);
            LevelUnlocks(scene);
            LevelMusic(scene);
            FinishUI();
        }

        static void BuildLoading()
        {
            LoadingScreen();
        }

        static void BuildCredits()
        {
            AddManagers();
            CreditsScreen();
            CreditsMusic();
            CreditsMotion();
            FinishUI();
        }

        static partial void RegisterAdditiveScenes();
        static partial void TitleUI();
        static partial void TitleUnlocks();
        static partial void TitleMusic();
        static partial void TitleMissions();
        static partial void FinishUI();
        static partial void LevelWorld(string scene);
        static partial void LevelUI(string scene);
        static partial void LevelHud(string scene);
        static partial void LevelMissions(string scene);
        static partial void LevelMachinery(string scene);
        static partial void LevelMotion(string scene);
        static partial void LevelEffects(string scene);
        static partial void LevelBirb(string scene);
        static partial void LevelGlyphs(string scene);
        static partial void LevelUnlocks(string scene);
        static partial void LevelMusic(string scene);
        static partial void LoadingScreen();
        static partial void CreditsScreen();
        static partial void CreditsMusic();
        static partial void CreditsMotion();
    }
}
