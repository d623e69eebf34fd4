/*
 * Stores the game's settings in PersistenceManager and exposes each one as a static property, so
 * callers can read and write options without a reference to the component. Each accessor passes
 * its save-key constant to the Save/Load helpers at the bottom, which prefix it with
 * Prefs_OptionsHeader and lower-case it before calling PersistenceManager. The one scene instance,
 * registered in Awake, is checked by a few accessors and drives reapplying the language. Its dirty
 * flag makes Update push the stored language into the localization and dialogue managers on the
 * first frame and again after DefaultOptionsLoaded. Console commands at the end tune controls and
 * toggle debug flags, each replying with a status string.
 */
using I2.Loc;
using System;
using UnityEngine;
using ReflexCLI.Attributes;

namespace Skatebirb.Managers
{
    /// <summary>
    /// The ReflexCLI attribute applies the "Options" customization to the console commands declared
    /// in this class.
    /// </summary>
    [ConsoleCommandClassCustomizer("Options")]
    public class OptionsManager : MonoBehaviour
    {
        /// <summary>
        /// Awake sets this to the latest instance. Accessors that check it return a neutral value
        /// while it is null, and only this instance's Update reapplies the language.
        /// </summary>
        private static OptionsManager singleton = null;


        //--------------------------------------------------
        // Kinds of options
        //--------------------------------------------------
        public enum LocalizedLanguages
        {
            /// <summary>
            /// LanguageChosen saves the integer value of each entry, and the options menu lists
            /// languages in this order. Inserting or reordering entries therefore changes which
            /// language an existing save selects. NumLanguages equals the count of real languages
            /// (10), and Invalid sits after it. GetCurLanguageLocalizationName names neither, so
            /// both fall back to English.
            /// </summary>
            English,
            French,
            Italian,
            German,
            Spanish,
            SimplifiedChinese,
            TraditionalChinese,
            Japanese,
            Korean,
            Russian,
            NumLanguages,
            Invalid,
        }


        //--------------------------------------------------
        // Option data
        //--------------------------------------------------
        private bool specialOptionsDirty = true;

        //--------------------------------------------------
        // SaveKeys
        //--------------------------------------------------
        private const string language_chosen            = "language_chosen";
        /// <summary>
        /// The stored key for each of these names is Prefs_OptionsHeader plus the lower-cased name,
        /// e.g. field_of_view is saved as __options_field_of_view. Changing a constant's text
        /// leaves anything saved under the old key unread.
        /// </summary>
        private const string field_of_view              = "field_of_view";
        private const string particle_density           = "particle_density";
        /// <summary>
        /// ParticleDensityScalarForParticles maps the stored 0..1 density onto the span between
        /// these two multipliers, with 1.0 at the midpoint.
        /// </summary>
        private const float minParticleDensityScalar    = 0.25f; // Multiplier to particle emission rates
        private const float maxParticleDensityScalar    = 4.0f;  // ^
        private const string camera_shake               = "camera_shake";
        private const string vertical_sync              = "vertical_sync";
        private const string anti_aliasing              = "anti_aliasing";
        private const string disable_dof                = "disable_dof";
        private const string disable_vignette           = "disable_vignette";
        private const string disable_ui                 = "disable_ui";
        private const string master_volume              = "master_volume";
        private const string music_volume               = "music_volume";
        private const string sounds_volume              = "sounds_volume";
        private const string interactions_volume        = "interactions_volume";
        private const string skateboards_volume         = "skateboards_volume";
        private const string birds_volume               = "birds_volume";
        private const string environmental_volume       = "environmental_volume";
        private const string ui_volume                  = "ui_volume";
        private const string enable_mission_music       = "enable_mission_music";
        private const string invert_look_horiz          = "invert_look_horiz";
        private const string invert_look_vert           = "invert_look_vert";
        private const string look_sensitivity           = "look_sensitivity";
        private const string steering_boost             = "steering_boost";
        private const string steering_boost_mid_push    = "steering_boost_mid_push";
        private const string deadzone_pushing           = "deadzone_pushing";
        private const string deadzone_braking           = "deadzone_braking";
        private const string deadzone_steering          = "deadzone_steering";
        private const string deadzone_twisting          = "deadzone_twisting";
        private const string ollie_also_fliptricks      = "ollie_also_fliptricks";
        private const string ollie_also_grinds          = "ollie_also_grinds";
        private const string holding_ollie_pushes       = "holding_ollie_pushes";
        private const string big_contextual_help        = "big_contextual_help";
        private const string big_dialog_text            = "big_dialog_text";
        private const string high_contrast_dialog       = "high_contrast_dialog";
        private const string base_game_speed            = "base_game_speed";
        private const string balance_enabled            = "balance_enabled";
        private const string balance_difficulty         = "balance_difficulty";
        private const string bail_difficulty            = "bail_difficulty";
        private const string disable_contextual_help    = "disable_contextual_help";
        private const string disable_mission_timers     = "disable_mission_timers";
        private const string borb_mode                  = "borb_mode";
        private const string birb_level                 = "birb_level";

        private const string dude_the_birb              = "dude_the_birb";
        private const string drop_camera                = "drop_camera";
        private const string drop_camera_fixed          = "drop_camera_fixed";
        private const string happy_birds                = "happy_birds";
        private const string disable_button_gfx         = "disable_button_gfx";

        //--------------------
        // Cheat save keys
        //--------------------
        private const string sticky_wheels              = "_cheats_sticky_wheels";
        /// <summary>
        /// Cheat keys begin with the same text as Prefs_CheatsSubHeader, so each full stored key
        /// reads __options__cheats_ followed by the cheat name.
        /// </summary>
        private const string cycling_teleport           = "_cheats_cycling_teleport";
        private const string super_push                 = "_cheats_super_push";

        //--------------------
        // Debug keys
        //--------------------
        private const string debug_sound_id = "debug_sound_id";
        private const string debug_ramp_ollies = "debug_ramp_ollies";
        /// <summary>
        /// These use the same header as the options, so the debug flags and the first-options
        /// marker persist between runs like any other setting.
        /// </summary>
        private const string has_shown_first_options = "has_shown_first_options";

        //--------------------
        // Save key parts
        //--------------------
        public const string Prefs_OptionsHeader  = "__options_";
        /// <summary>
        /// Public so other code can build or match the same stored keys. An option's key is this
        /// header plus its lower-cased name.
        /// </summary>
        public const string Prefs_CheatsSubHeader = "_cheats_";

        //--------------------------------------------------
        // Teeechnical 
        //--------------------------------------------------
        private const string DevConsole_CommandLine = "devconsole";


        //--------------------------------------------------
        // Options accessors
        //--------------------------------------------------
        //--------------------
        // General
        //--------------------
        public static LocalizedLanguages LanguageChosen
        {
            // Getter
            get
            {
                // The stored int is cast straight to the enum. A value outside the declared
                // entries becomes an unnamed enum value rather than throwing, and
                // GetCurLanguageLocalizationName then treats it as English.
                return (LocalizedLanguages)(LoadIntOption(language_chosen));
            }
            // Setter
            set
            {
                // Save it
                SaveIntOption(language_chosen, (int)value);

                // Set it for I2
                LocalizationManager.CurrentLanguage = GetCurLanguageLocalizationName();

                // Set it for Dialogue
                if (LocalizationManager.CurrentLanguage == "English")
                    PixelCrushers.DialogueSystem.DialogueManager.SetLanguage(String.Empty);
                else
                    PixelCrushers.DialogueSystem.DialogueManager.SetLanguage(
                        LocalizationManager.CurrentLanguage);
            }
        }
        /// <summary>
        /// Builds a localization term ID from the enum name, e.g. Japanese gives
        /// "Language_Japanese". An out-of-range stored value prints as its number, e.g.
        /// "Language_42". Returns null while no OptionsManager has registered.
        /// </summary>
        public static string GetLanguageLocID()
        {
            // kinda gross, but we NEED IDs for the different languages, and also the Options Menu 
            // is set up in order of this enum
            if (singleton == null)
                return null;
            return "Language_" + LanguageChosen.ToString();
        }
        /// <summary>
        /// Maps the stored language to the name handed to the localization manager. The two Chinese
        /// entries use parenthesized names, and any unmatched value, including NumLanguages and
        /// Invalid, yields English. Returns null while no instance is registered.
        /// </summary>
        public static string GetCurLanguageLocalizationName()
        {
            // kinda gross :)
            if (singleton == null)
                return null;

            // Each branch reads LanguageChosen again, so every comparison is a separate
            // persistence load.
            if (LanguageChosen == LocalizedLanguages.English)
                return "English";
            else if (LanguageChosen == LocalizedLanguages.French)
                return "French";
            else if (LanguageChosen == LocalizedLanguages.Italian)
                return "Italian";
            else if (LanguageChosen == LocalizedLanguages.German)
                return "German";
            else if (LanguageChosen == LocalizedLanguages.Spanish)
                return "Spanish";
            else if (LanguageChosen == LocalizedLanguages.SimplifiedChinese)
                return "Chinese (Simplified)";
            else if (LanguageChosen == LocalizedLanguages.TraditionalChinese)
                return "Chinese (Traditional)";
            else if (LanguageChosen == LocalizedLanguages.Japanese)
                return "Japanese";
            else if (LanguageChosen == LocalizedLanguages.Korean)
                return "Korean";
            else if (LanguageChosen == LocalizedLanguages.Russian)
                return "Russian";
            else
                return "English";
        }
        /// <summary>
        /// Saved and returned as given, with no clamping in this class.
        /// </summary>
        public static float FieldOfView
        {
            get
            {
                return LoadFloatOption(field_of_view);
            }
            set
            {
                SaveFloatOption(field_of_view, value);
            }
        }
        /// <summary>
        /// This is the raw 0..1 slider value. Particle code should read
        /// ParticleDensityScalarForParticles to get the emission multiplier.
        /// </summary>
        public static float ParticleDensity
        {
            get
            {
                return LoadFloatOption(particle_density);
            }
            set
            {
                SaveFloatOption(particle_density, value);
            }
        }
        public static float ParticleDensityScalarForParticles
        {
            // We use this to adjust emission and use rates on particles, and emission queues.
            // 0 -> mod particle density to 0.25
            // 0.5 -> mod particle density to 1.0
            // 1 -> mod particle density to 4.0
            get
            {
                // With no registered instance the multiplier is a neutral 1.0, so particles keep
                // their authored rates.
                if (singleton == null)
                    return 1.0f;

                // This is one persistence load, reused for both the range test and the
                // interpolation.
                float rawVal = ParticleDensity;

                // The split at 0.5 lets each half interpolate on its own scale. 0.75 gives Lerp(1,
                // 4, 0.5) = 2.5, and 0.25 gives Lerp(0.25, 1, 0.5) = 0.625. Mathf.Lerp clamps t,
                // so stored values above 1 give 4.0 and below 0 give 0.25.
                if (rawVal >= 0.5f) // positive range
                    return Mathf.Lerp(1.0f, maxParticleDensityScalar, (rawVal - 0.5f) * 2.0f);
                else // negative range
                    return Mathf.Lerp(minParticleDensityScalar, 1.0f, rawVal * 2.0f);
            }
        }
        /// <summary>
        /// Saved unclamped, like the other display floats.
        /// </summary>
        public static float CameraShake
        {
            get
            {
                return LoadFloatOption(camera_shake);
            }
            set
            {
                SaveFloatOption(camera_shake, value);
            }
        }
        /// <summary>
        /// Not persisted: it reads and writes Unity's Screen.fullScreen directly, inverted. With no
        /// instance registered, the getter reports false and the setter does nothing.
        /// </summary>
        public static bool Windowed
        {
            get
            {
                if (singleton == null)
                    return false;
                return !Screen.fullScreen;
            }
            set
            {
                if (singleton == null)
                    return;

                Screen.fullScreen = !value;
            }
        }


        public static bool VerticalSync
        {
            get
            {
                return LoadBoolOption(vertical_sync);
            }
            set
            {
                SaveBoolOption(vertical_sync, value);
                // Applies the choice at once as well as saving it. vSyncCount 1 waits for every
                // vertical blank, and 0 turns vsync off.
                QualitySettings.vSyncCount = value ? 1 : 0;
            }
        }
        /// <summary>
        /// This and the display flags that follow only save a value. Nothing in this class applies
        /// them, so the code that uses them has to read them.
        /// </summary>
        public static bool AntiAliasing
        {
            get
            {
                return LoadBoolOption(anti_aliasing);
            }
            set
            {
                SaveBoolOption(anti_aliasing, value);
            }
        }
        public static bool DisableDoF
        {
            get
            {
                return LoadBoolOption(disable_dof);
            }
            set
            {
                SaveBoolOption(disable_dof, value);
            }
        }
        public static bool DisableVignette
        {
            get
            {
                return LoadBoolOption(disable_vignette);
            }
            set
            {
                SaveBoolOption(disable_vignette, value);
            }
        }
        public static bool DisableUI
        {
            get
            {
                return LoadBoolOption(disable_ui);
            }
            set
            {
                SaveBoolOption(disable_ui, value);
            }
        }




        //--------------------
        // Sounds
        //--------------------
        public static float MasterVolume
        {
            // Each volume setter clamps to 0..1 before saving, e.g. 1.3 is stored as 1 and -0.2 as
            // 0. The getters return the stored value without clamping.
            get { return LoadFloatOption(master_volume); }
            set { SaveFloatOption(master_volume, Mathf.Clamp(value, 0, 1)); }
        }
        public static float MusicVolume
        {
            get { return LoadFloatOption(music_volume); }
            set { SaveFloatOption(music_volume, Mathf.Clamp(value, 0, 1)); }
        }
        public static float SoundsVolume
        {
            get { return LoadFloatOption(sounds_volume); }
            set { SaveFloatOption(sounds_volume, Mathf.Clamp(value, 0, 1)); }
        }
        public static float InteractionsVolume
        {
            get { return LoadFloatOption(interactions_volume); }
            set { SaveFloatOption(interactions_volume, Mathf.Clamp(value, 0, 1)); }
        }
        public static float SkateboardsVolume
        {
            get { return LoadFloatOption(skateboards_volume); }
            set { SaveFloatOption(skateboards_volume, Mathf.Clamp(value, 0, 1)); }
        }
        public static float BirdsVolume
        {
            get { return LoadFloatOption(birds_volume); }
            set { SaveFloatOption(birds_volume, Mathf.Clamp(value, 0, 1)); }
        }
        public static float EnvironmentalVolume
        {
            get { return LoadFloatOption(environmental_volume); }
            set { SaveFloatOption(environmental_volume, Mathf.Clamp(value, 0, 1)); }
        }
        public static float UIVolume
        {
            get { return LoadFloatOption(ui_volume); }
            // Same clamp-on-save rule as the other volume channels.
            set { 
                SaveFloatOption(ui_volume, Mathf.Clamp(value, 0, 1)); 
            }
        }
        public static bool EnableMissionMusic
        {
            // A plain saved flag with no side effect in this class.
            get { return LoadBoolOption(enable_mission_music); }
            set { SaveBoolOption(enable_mission_music, value); }
        }

        //--------------------
        // Controls
        //--------------------
        public static bool InvertLookHoriz
        {
            // The look inversion flags are only saved here, and the camera code reads them.
            get { return LoadBoolOption(invert_look_horiz); }
            set { SaveBoolOption(invert_look_horiz, value); }
        }
        public static bool InvertLookVert
        {
            get { return LoadBoolOption(invert_look_vert); }
            set { SaveBoolOption(invert_look_vert, value); }
        }
        public static float LookSensitivity
        {
            // Stored unclamped. The SensitivityOnCamera console command also sets this value and
            // echoes it back.
            get { return LoadFloatOption(look_sensitivity); }
            set { SaveFloatOption(look_sensitivity, value); }
        }
        public static float SteeringBoost
        {
            // Stored unclamped. The BoostSteering console command also sets it.
            get { return LoadFloatOption(steering_boost); }
            set { SaveFloatOption(steering_boost, value); }
        }
        public static float SteeringBoostMidPush
        {
            // Stored unclamped. The BoostPushSteerin console command also sets it.
            get { return LoadFloatOption(steering_boost_mid_push); }
            set { SaveFloatOption(steering_boost_mid_push, value); }
        }
        public static float DeadzonePushing
        {
            // Capped at 0.9 on read but not on write, so the stored value can be larger. Saving
            // 1.5 keeps 1.5 in storage, but reads return 0.9.
            get { return Mathf.Min(LoadFloatOption(deadzone_pushing), 0.9f); }
            set { SaveFloatOption(deadzone_pushing, value); }
        }
        public static float DeadzoneBraking
        {
            // Same 0.9 read cap as DeadzonePushing, and the stored value is likewise left
            // uncapped.
            get { return Mathf.Min(LoadFloatOption(deadzone_braking), 0.9f); }
            set { SaveFloatOption(deadzone_braking, value); }
        }
        public static float DeadzoneSteering
        {
            // Same 0.9 read cap. SteeringDeadzone sets this from the console.
            get { return Mathf.Min(LoadFloatOption(deadzone_steering), 0.9f); }
            set { SaveFloatOption(deadzone_steering, value); }
        }
        public static float DeadzoneTwisting
        {
            // Same 0.9 read cap. TwistingDeadzone sets this from the console.
            get { return Mathf.Min(LoadFloatOption(deadzone_twisting), 0.9f); }
            set { SaveFloatOption(deadzone_twisting, value); }
        }
        public static bool OllieAlsoFliptricks
        {
            // The ollie behaviour flags are saved bools with no side effects here.
            get { return LoadBoolOption(ollie_also_fliptricks); }
            set { SaveBoolOption(ollie_also_fliptricks, value); }
        }
        public static bool OllieAlsoGrinds
        {
            get { return LoadBoolOption(ollie_also_grinds); }
            set { SaveBoolOption(ollie_also_grinds, value); }
        }
        public static bool HoldingOlliePushes
        {
            get { return LoadBoolOption(holding_ollie_pushes); }
            set { SaveBoolOption(holding_ollie_pushes, value); }
        }
        public static bool BigContextualHelp
        {
            // The accessibility flags for help and dialog text are only saved here, and the UI
            // code reads them.
            get { return LoadBoolOption(big_contextual_help); }
            set { SaveBoolOption(big_contextual_help, value); }
        }
        public static bool BigDialogText
        {
            get { return LoadBoolOption(big_dialog_text); }
            set { SaveBoolOption(big_dialog_text, value); }
        }
        public static bool HighContrastDialog
        {
            get { return LoadBoolOption(high_contrast_dialog); }
            set { SaveBoolOption(high_contrast_dialog, value); }
        }


        //--------------------
        // Gameplay!
        //--------------------
        public static float BaseGameSpeed
        {
            // Stored unclamped. This class applies no speed change itself.
            get { return LoadFloatOption(base_game_speed); }
            set { SaveFloatOption(base_game_speed, value); }
        }
        public static bool BalanceEnabled
        {
            get { return LoadBoolOption(balance_enabled); }
            set { SaveBoolOption(balance_enabled, value); }
        }
        public static float BalanceDifficulty // 0.0f - 1.0f
        {
            // The 0..1 range in the comment is not enforced, and the setter saves any float.
            get { return LoadFloatOption(balance_difficulty); }
            set { SaveFloatOption(balance_difficulty, value); }
        }
        public static float BailDifficulty // 0.0 - 1.0
        {
            get { return LoadFloatOption(bail_difficulty); }
            set { SaveFloatOption(bail_difficulty, value); }
        }
        public static bool DisableContextualHelp
        {
            get { return LoadBoolOption(disable_contextual_help); }
            set { SaveBoolOption(disable_contextual_help, value); }
        }
        public static bool DisableMissionTimers
        {
            get { return LoadBoolOption(disable_mission_timers); }
            set { SaveBoolOption(disable_mission_timers, value); }
        }

        public static bool BorbMode
        {
            get { return LoadBoolOption(borb_mode); }
            set { SaveBoolOption(borb_mode, value); }
        }
        /// <summary>
        /// The setter accepts any int. Only the SetBirbLevel console command limits the value to 0
        /// through 11.
        /// </summary>
        public static int BirbLevel
        {
            get { return LoadIntOption(birb_level); }
            set { SaveIntOption(birb_level, value); }
        }

        //--------------------------------------------------
        // Developer tools
        //--------------------------------------------------
        public static bool DudeTheBirb
        {
            // The developer flags below are ordinary saved bools with no side effects in this
            // class.
            get { return LoadBoolOption(dude_the_birb); }
            set { SaveBoolOption(dude_the_birb, value); }
        }
        public static bool DropCamera
        {
            get { return LoadBoolOption(drop_camera); }
            set { SaveBoolOption(drop_camera, value); }
        }
        public static bool DropCameraFixed
        {
            get { return LoadBoolOption(drop_camera_fixed); }
            set { SaveBoolOption(drop_camera_fixed, value); }
        }
        public static bool HappyBirds
        {
            get { return LoadBoolOption(happy_birds); }
            set { SaveBoolOption(happy_birds, value); }
        }
        public static bool DisableButtonGFX
        {
            get { return LoadBoolOption(disable_button_gfx); }
            set { SaveBoolOption(disable_button_gfx, value); }
        }
        






        //--------------------------------------------------
        // Cheats!
        //--------------------------------------------------
        public static bool Cheats_StickyWheels
        {
            // The full stored keys start with __options__cheats_ because the key constant already
            // carries the cheat prefix.
            get { return LoadBoolOption(sticky_wheels); }
            set { SaveBoolOption(sticky_wheels, value); }
        }
        public static bool Cheats_CyclingTeleport
        {
            get { return LoadBoolOption(cycling_teleport); }
            set { SaveBoolOption(cycling_teleport, value); }
        }
        public static bool Cheats_SuperPush
        {
            get { return LoadBoolOption(super_push); }
            set { SaveBoolOption(super_push, value); }
        }



        //--------------------------------------------------
        // Debug settings
        //--------------------------------------------------
        public static bool Debug_SoundID 
        {
            // The DebugSoundID console command toggles this flag.
            get { return LoadBoolOption(debug_sound_id); }
            set { SaveBoolOption(debug_sound_id, value); }
        }
        public static bool Debug_RampOllies
        {
            // The DebugRampOllies console command toggles this flag.
            get { return LoadBoolOption(debug_ramp_ollies); }
            set { SaveBoolOption(debug_ramp_ollies, value); }
        }
        public static bool HasShownFirstOptions 
        {
            // Persisted like an option, so it survives restarts.
            get { return LoadBoolOption(has_shown_first_options); }
            set { SaveBoolOption(has_shown_first_options, value); }
        }

        public static bool DevConsole_Enabled
        {
            get
            {
                // Not saved: the getter rescans the process command line on every read.
                // GetCommandLineArgs includes the program path as its first element.
                string[] Arguments = System.Environment.GetCommandLineArgs();
                foreach (string Argument in Arguments)
                {
                    // A substring match, so arguments such as -devconsole or --devconsole=1 both
                    // enable it, as would a program path containing that text.
                    if (Argument.Contains(DevConsole_CommandLine))
                        return true;
                }
                return false;
            }
        }

        //--------------------------------------------------
        // Cycles!
        //--------------------------------------------------
        public static void DefaultOptionsLoaded()
        {
            // With no instance registered there is nothing to refresh, and the request is dropped.
            if (singleton == null)
                return;

            // Marks the language for reapplying on the next Update. Saving stored values alone
            // does not push them to the localization and dialogue managers.
            singleton.specialOptionsDirty = true;
        }


        //--------------------------------------------------
        // Setup
        //--------------------------------------------------
        private void Awake()
        {
            // A second instance only logs an error. The newest one still replaces the registered
            // instance.
            if (singleton != null)
                Debug.LogError("You have multiple OptionsManagers in the scene. Knock that crap off, or shit gunna get weird.");

            singleton = this;
        }

        private void OnDestroy()
        {
        }


        //--------------------------------------------------
        // Cycles?
        //--------------------------------------------------
        private void Update()
        {
            // This branch runs once after Awake because the flag starts true, and again after each
            // DefaultOptionsLoaded call.
            if (specialOptionsDirty)
            {
                // The self-assignment exists for its side effect. The getter loads the saved
                // language, and the setter saves it back and pushes it to the localization and
                // dialogue managers. English is passed to the dialogue manager as String.Empty.
                LanguageChosen = LanguageChosen;
                // Cleared after applying, so the language is pushed once per request and not every
                // frame.
                specialOptionsDirty = false;
            }
        }


        //--------------------------------------------------
        // Getter & Setter
        //--------------------------------------------------
        public static void SaveFloatOption(string optionName, float value)
        {
            // All eight helpers build the key the same way, header plus lower-cased name.
            // FieldOfView and a direct SaveFloatOption("Field_Of_View", x) therefore share one
            // stored value.
            PersistenceManager.SaveFloat(Prefs_OptionsHeader + optionName.ToLowerInvariant(), value);
        }
        public static void SaveIntOption(string optionName, int value)
        {
            PersistenceManager.SaveInt(Prefs_OptionsHeader + optionName.ToLowerInvariant(), value);
        }
        public static void SaveBoolOption(string optionName, bool value)
        {
            PersistenceManager.SaveBool(Prefs_OptionsHeader + optionName.ToLowerInvariant(), value);
        }
        public static void SaveStringOption(string optionName, string value)
        {
            PersistenceManager.SaveString(Prefs_OptionsHeader + optionName.ToLowerInvariant(), value);
        }
        public static float LoadFloatOption(string optionName)
        {
            // What an unsaved key returns is decided by PersistenceManager, not by this class.
            return PersistenceManager.LoadFloat(Prefs_OptionsHeader + optionName.ToLowerInvariant());
        }
        public static int LoadIntOption(string optionName)
        {
            return PersistenceManager.LoadInt(Prefs_OptionsHeader + optionName.ToLowerInvariant());
        }
        public static bool LoadBoolOption(string optionName)
        {
            return PersistenceManager.LoadBool(Prefs_OptionsHeader + optionName.ToLowerInvariant());
        }
        public static string LoadStringOption(string optionName)
        {
            return PersistenceManager.LoadString(Prefs_OptionsHeader + optionName.ToLowerInvariant());
        }
        //--------------------------------------------------
        // Cycles?
        //--------------------------------------------------
        [ConsoleCommand("")]
        protected static string SetBirbLevel(int newBirbLevel)
        {
            // Accepts 0 through 11 inclusive. Anything else returns an error reply and leaves the
            // saved level unchanged.
            if (newBirbLevel < 0 || newBirbLevel > 11)
                return "Valid birb levels are 0 to 11, AAAAAAAA";

            BirbLevel = newBirbLevel;

            // The reply reads the value back from storage rather than echoing the argument.
            return "Birb level: " + BirbLevel;
        }

        //--------------------------------------------------
        // Cycles?
        //--------------------------------------------------

        [ConsoleCommand("")]
        protected static string DebugSoundID()
        {
            // Reads the saved flag, inverts it and saves it, then reports the new state. Two calls
            // restore the original.
            Debug_SoundID = !Debug_SoundID;
            if (Debug_SoundID)
                return "Debugging sound IDs";
            else
                return "Sound debugging disabled";
        }
        [ConsoleCommand("")]
        protected static string DebugRampOllies()
        {
            // Same read-invert-save toggle as DebugSoundID.
            Debug_RampOllies = !Debug_RampOllies;
            if (Debug_RampOllies)
                return "Debugging ramp ollies";
            else
                return "Ramp ollie debugging disabled";
        }


        [ConsoleCommand("")]
        protected static string SteeringDeadzone(float newVal)
        {
            // Stores the raw value, but the reply reads back through the 0.9 cap. Entering 1.5
            // reports 0.9 while 1.5 stays saved.
            DeadzoneSteering = newVal;

            return "steering deadzone set to: " + DeadzoneSteering;
        }
        [ConsoleCommand("")]
        protected static string PushingDeadzone(float newVal)
        {
            // Same read-back cap as SteeringDeadzone.
            DeadzonePushing = newVal;

            return "pushing deadzone set to: " + DeadzonePushing;
        }
        [ConsoleCommand("")]
        protected static string BrakingDeadzone(float newVal)
        {
            // Same read-back cap as SteeringDeadzone.
            DeadzoneBraking = newVal;

            return "braking deadzone set to: " + DeadzoneBraking;
        }
        [ConsoleCommand("")]
        protected static string TwistingDeadzone(float newVal)
        {
            // Same read-back cap as SteeringDeadzone.
            DeadzoneTwisting = newVal;

            return "twisting deadzone set to: " + DeadzoneTwisting;
        }
        [ConsoleCommand("")]
        protected static string SensitivityOnCamera(float newVal)
        {
            // Stored unclamped and echoed as saved.
            LookSensitivity = newVal;

            return "look sensitivity set to: " + LookSensitivity;
        }
        [ConsoleCommand("")]
        protected static string BoostSteering(float newVal)
        {
            SteeringBoost = newVal;

            return "steering boost set to: " + SteeringBoost;
        }
        [ConsoleCommand("")]
        protected static string BoostPushSteerin(float newVal)
        {
            // Sets the boost used mid-push, separate from the plain SteeringBoost that
            // BoostSteering sets.
            SteeringBoostMidPush = newVal;

            return "steering boost mid-push set to: " + SteeringBoostMidPush;
        }

        //--------------------
        // Others
        //--------------------
        [ConsoleCommand("")]
        protected static string ToggleUI()
        {
            // Inverts the saved DisableUI flag and replies with the new value.
            DisableUI = !DisableUI;

            return "UI disabling toggled to: " + DisableUI;
        }
        [ConsoleCommand("")]
        protected static string ToggleButtonGFX()
        {
            // Inverts the saved DisableButtonGFX flag and replies with the new value.
            DisableButtonGFX = !DisableButtonGFX;

            return "Button GFX disabling toggled to: " + DisableButtonGFX;
        }
    }
}
