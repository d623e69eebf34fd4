/*
 * Builds the two manager objects each scene starts with. AddManagers clears the shared scene
 * references, then creates a persistence object holding the save-slot and option defaults plus a
 * disk saver, and a second object holding the options, physics and ImportantStuff managers. That
 * second object is kept in ManagersObject, where LevelMissions later adds the MissionManager.
 * Float and Bool make the option default entries.
 */
using Skatebirb.Managers;
using Skatebirb.Util;
using UnityEngine;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>
        /// The manager objects every scene holds. The first PersistenceManager keeps itself across
        /// loads and reads the save files; later copies remove themselves.
        /// </summary>
        static void AddManagers()
        {
            // These references are nulled first, so each one starts empty for the scene being
            // built.
            UICanvas = null;
            UI = null;
            Board = null;
            GameObject persistence = Build.Object("Persistence");
            // The defaults are chained onto the new component: Set returns it, so both arrays land
            // on the same PersistenceManager.
            persistence.AddComponent<PersistenceManager>()
                .Set("defaultDefs", BirbSlotDefaults())
                .Set("defaultOptions", OptionDefaults());
            persistence.AddComponent<SaveToDiskManager>();

            GameObject managers = Build.Object("Managers");
            managers.AddComponent<OptionsManager>();
            managers.AddComponent<PhysicsManager>();
            managers.AddComponent<ImportantStuff>();
            // Missions.cs adds the MissionManager to this object, so AddManagers must run before
            // LevelMissions.
            ManagersObject = managers;
        }

        /// <summary>
        /// Predefined option defaults (scene data): the plainest values that make each option
        /// sensible. Options not listed start at zero, false or "INVALID".
        /// </summary>
        static PredefinedPersistence[] OptionDefaults()
        {
            // A new array is built on each call, so no two callers share it.
            return new[]
            {
                Float("master_volume", 1f), Float("music_volume", 0.8f), Float("sounds_volume", 1f),
                Float("interactions_volume", 1f), Float("skateboards_volume", 1f), Float("birds_volume", 1f),
                Float("environmental_volume", 1f), Float("ui_volume", 1f),
                Float("field_of_view", 60f), Float("particle_density", 0.5f), Float("camera_shake", 1f),
                Float("look_sensitivity", 1f), Float("steering_boost", 1f), Float("steering_boost_mid_push", 1f),
                Float("deadzone_pushing", 0.2f), Float("deadzone_braking", 0.2f),
                Float("deadzone_steering", 0.2f), Float("deadzone_twisting", 0.2f),
                Float("base_game_speed", 1f), Float("balance_difficulty", 0.5f), Float("bail_difficulty", 0.5f),
                Bool("balance_enabled", true), Bool("enable_mission_music", true), Bool("vertical_sync", true),
            };
        }

        static PredefinedPersistence Float(string name, float value)
        {
            // Only the float default is filled in. For example, Float("music_volume", 0.8f) gives
            // a Float entry named music_volume with a default of 0.8.
            return new PredefinedPersistence { saveName = name, saveType = PersistenceTypes.Float, defaultFloat = value };
        }

        static PredefinedPersistence Bool(string name, bool value)
        {
            return new PredefinedPersistence { saveName = name, saveType = PersistenceTypes.Bool, defaultBool = value };
        }
    }
}
