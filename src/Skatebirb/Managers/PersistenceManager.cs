/*
 * Holds named bool, int, float and string values in four in-memory dictionaries on a single
 * persistent instance. Every change is handed to the SaveToDiskManager component on the same
 * GameObject through SaveWhenConvenient. Awake claims the instance, indexes the
 * inspector-configured defaults, and then calls SaveToDiskManager.LoadPersistenceManagerFromDisk.
 * Keys are lowercased on both save and load. A scene-relative mode wraps a key as "__scene__name",
 * so one name can hold a separate value per scene. A load returns the stored value if there is
 * one, otherwise a predefined default, otherwise a per-type fallback.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Skatebirb.Managers;
using Skatebirb.Util;
using ReflexCLI.Attributes;

namespace Skatebirb.Managers
{
    //Keeps track of values across game sessions, including saving to disk.
    //Mostly usable as a static class, but be aware that if you set a value when the manager isn-t present it doesnt save. Think niche console commands here!

    [ConsoleCommandClassCustomizer("Persistence")]
    public class PersistenceManager : MonoBehaviour
    {

        protected class LoadedValue<T>
        {
            public string saveName;

            public T cachedValue;


            public LoadedValue(string defName, T defVal)
            {
                saveName = defName;
                cachedValue = defVal;
            }
        }



        /// <summary>
        /// The single live instance, set by the first Awake and read by every static method. The
        /// Load methods and ClearAllSavedData use it without a null check, so an instance must
        /// exist before they are called.
        /// </summary>
        private static PersistenceManager singleton;
        /// <summary>
        /// Fetched from the same GameObject in Awake; each save and clear ends with a call to its
        /// SaveWhenConvenient.
        /// </summary>
        private SaveToDiskManager ourSaveToDiskManager;

        /// <summary>
        /// Inspector-set defaults. Entries in defaultOptions are indexed under "__options_" plus
        /// their lowercased name, so an option and a plain def can share a saveName without
        /// clashing.
        /// </summary>
        [SerializeField] protected PredefinedPersistence[] defaultDefs;
        [SerializeField] protected PredefinedPersistence[] defaultOptions;

        /// <summary>
        /// Keyed by lowercased saveName, with the options prefix where it applies. The Load methods
        /// read it to pick a default and to check the requested type.
        /// </summary>
        protected Dictionary<string, PredefinedPersistence> predefinedDefaults = new Dictionary<string, PredefinedPersistence>();

        /// <summary>
        /// Live values keyed by the lowercased name, or by "__scene__name" for scene-relative
        /// entries. ClearValuesOfType replaces these dictionaries rather than editing them, so a
        /// reference taken earlier from the static properties below no longer sees changes after
        /// that call.
        /// </summary>
        protected Dictionary<string, bool> loadedBools = new Dictionary<string, bool>();
        protected Dictionary<string, int> loadedInts = new Dictionary<string, int>();
        protected Dictionary<string, float> loadedFloats = new Dictionary<string, float>();
        protected Dictionary<string, string> loadedStrings = new Dictionary<string, string>();


        /// <summary>
        /// Exposes the live dictionary, or null when no instance exists.
        /// </summary>
        public static Dictionary<string, bool> LoadedBools
        {
            get
            {
                return singleton?.loadedBools;
            }
        }

        public static Dictionary<string, int> LoadedInts
        {
            get
            {
                return singleton?.loadedInts;
            }
        }

        public static Dictionary<string, float> LoadedFloats
        {
            get
            {
                return singleton?.loadedFloats;
            }
        }

        public static Dictionary <string, string> LoadedStrings
        {
            get
            {
                return singleton?.loadedStrings;
            }
        }



         void Awake()
        {
            // The first instance claims the singleton, and any later copy destroys its own
            // GameObject, so only one set of values exists.
            if(singleton == null)
            {
                singleton = this;

                // DontDestroyOnLoad only works on root objects, so the object is detached from its
                // parent first; this keeps the values alive across scene loads.
                gameObject.transform.parent = null;
                DontDestroyOnLoad(gameObject);

                // Dictionary.Add throws on a duplicate key, so saveNames must be unique ignoring
                // case. A duplicate here stops Awake before the disk load runs.
                for (var i = 0; i < defaultDefs.Length; i++)
                {
                    var saveName = defaultDefs[i].saveName.ToLower();

                    predefinedDefaults.Add(saveName, defaultDefs[i]);
                }

                for (var i = 0; i < defaultOptions.Length; i++)
                {
                    var saveName = defaultOptions[i].saveName.ToLower();
                    saveName = "__options_"+ saveName;

                    predefinedDefaults.Add(saveName, defaultOptions[i]);
                }

                // Must be set before the disk load and before any Save call, because every Save
                // and Clear goes through this reference.
                ourSaveToDiskManager = gameObject.GetComponent<SaveToDiskManager>();

                SaveToDiskManager.LoadPersistenceManagerFromDisk();
            }
            else if (singleton != this)
            {
                Destroy(gameObject);
            }

            // Runs on every Awake, including the duplicate instance that is about to be destroyed.
            OptionsManager.DefaultOptionsLoaded();
        }

        /// <summary>
        /// Lowercases the name, adds the scene prefix when sceneRelative is set, then inserts or
        /// overwrites the value. A null or empty specificSceneName falls back to the active scene.
        /// Example: SaveFloat("Best", 3f, true) in scene "Park" stores 3 under "__park__best".
        /// </summary>
        public static void SaveFloat(string valueName, float value, bool sceneRelative = false, string specificSceneName = null)
        {
            if (singleton == null)
            {
                return;
            }

            valueName = valueName.ToLowerInvariant();

            if (sceneRelative)
            {
                if (String.IsNullOrEmpty(specificSceneName))
                {
                    specificSceneName = SceneManager.GetActiveScene().name;
                }


                // Both the scene name and the key are lowercased, so "Park"/"Best" and
                // "park"/"best" share one entry.
                valueName = "__" + specificSceneName.ToLowerInvariant() + "__" + valueName;
            }


            if (singleton.loadedFloats.ContainsKey(valueName))
            {
                singleton.loadedFloats[valueName] = value;
            }
            else
            {
                singleton.loadedFloats.Add(valueName, value);
            }

            singleton.ourSaveToDiskManager.SaveWhenConvenient();
            return;


        }

        /// <summary>
        /// Uses the same key rules as SaveFloat but writes to loadedInts. An int and a float saved
        /// under the same name are separate entries, because each type has its own dictionary.
        /// </summary>
        public static void SaveInt(string valueName, int value, bool sceneRelative = false, string specificSceneName = null)
        {
            if (singleton == null)
            {
                return;
            }

            valueName = valueName.ToLowerInvariant();

            if (sceneRelative)
            {
                if (String.IsNullOrEmpty(specificSceneName))
                {
                    specificSceneName = SceneManager.GetActiveScene().name;
                }


                valueName = "__" + specificSceneName.ToLowerInvariant() + "__" + valueName;
            }


            if (singleton.loadedInts.ContainsKey(valueName))
            {
                singleton.loadedInts[valueName] = value;
            }
            else
            {
                singleton.loadedInts.Add(valueName, value);
            }

            singleton.ourSaveToDiskManager.SaveWhenConvenient();
            return;
        }


        /// <summary>
        /// Uses the same key rules as SaveFloat, writes to loadedBools, then calls
        /// SaveWhenConvenient.
        /// </summary>
        public static void SaveBool(string valueName, bool value, bool sceneRelative = false, string specificSceneName = null)
        {
            if (singleton == null)
            {
                return;
            }

            valueName = valueName.ToLowerInvariant();

            if (sceneRelative)
            {
                if (String.IsNullOrEmpty(specificSceneName))
                {
                    specificSceneName = SceneManager.GetActiveScene().name;
                }

                valueName = "__" + specificSceneName.ToLowerInvariant() + "__" + valueName;
            }


            if (singleton.loadedBools.ContainsKey(valueName))
            {
                singleton.loadedBools[valueName] = value;
            }
            else
            {
                singleton.loadedBools.Add(valueName, value);
            }

            singleton.ourSaveToDiskManager.SaveWhenConvenient();
            return;
        }

        /// <summary>
        /// Uses the same key rules as SaveFloat. A null value is stored as null, and LoadString
        /// then returns null for that key.
        /// </summary>
        public static void SaveString(string valueName, string value, bool sceneRelative = false, string specificSceneName = null)
        {
            if (singleton == null)
            {
                return;
            }

            valueName = valueName.ToLowerInvariant();

            if (sceneRelative)
            {
                if (String.IsNullOrEmpty(specificSceneName))
                {
                    specificSceneName = SceneManager.GetActiveScene().name;
                }


                valueName = "__" + specificSceneName.ToLowerInvariant() + "__" + valueName;
            }

            if (singleton.loadedStrings.ContainsKey(valueName))
            {
                singleton.loadedStrings[valueName] = value;
            }
            else
            {
                singleton.loadedStrings.Add(valueName, value);
            }

            singleton.ourSaveToDiskManager.SaveWhenConvenient();
            return;
        }

        /// <summary>
        /// Resolves the value in order: a fallback of 0, then the predefined default under the
        /// plain lowercased name, then the stored value under the final key, which wins if present.
        /// The predefined lookup runs before the scene prefix is added, so a scene-relative load
        /// still uses the default of its plain name. Example: with a def "Speed" of 2 and nothing
        /// saved, LoadFloat("speed", true) in scene "Park" misses on "__park__speed" and returns 2.
        /// </summary>
        public static float LoadFloat(string valueName, bool sceneRelative = false, string specificSceneName = null)
        {
            valueName = valueName.ToLowerInvariant();

            float defaultVal = 0f;

            // Option defaults are indexed under "__options_" keys, so a caller must pass that
            // prefix to reach them.
            if (singleton.predefinedDefaults.ContainsKey(valueName))
            {
                var predef = singleton.predefinedDefaults[valueName];
                // A def of another type makes the load return the fallback at once, even if a
                // value is stored under the same key.
                if (predef.saveType != PersistenceTypes.Float)
                {
                    Debug.Log("ERROR: You're trying to load '" + valueName + "' as a different type from what it was predefined as!");
                    return defaultVal;
                }
                defaultVal = predef.defaultFloat;
            }

            // HasCodeDefinedDefault returns false for every name, so this branch leaves defaultVal
            // unchanged.
            if (HasCodeDefinedDefault(valueName))
            {
                GetCodeDefinedDefaultFloat(valueName, out defaultVal);
            }

            if (sceneRelative)
            {
                if (String.IsNullOrEmpty(specificSceneName))
                {
                    specificSceneName = SceneManager.GetActiveScene().name;
                }


                valueName = "__" + specificSceneName.ToLowerInvariant() + "__" + valueName;
            }


            if (singleton.loadedFloats.ContainsKey(valueName))
            {
                return singleton.loadedFloats[valueName];
            }

            return defaultVal;
        }

        /// <summary>
        /// Follows LoadFloat's order with a fallback of 0. The type check runs only when a def
        /// exists, so a name with no def simply loads whatever sits in loadedInts.
        /// </summary>
        public static int LoadInt(string valueName, bool sceneRelative = false, string specificSceneName = null)
        {
            valueName = valueName.ToLowerInvariant();
            int defaultVal = 0;

            if (singleton.predefinedDefaults.ContainsKey(valueName))
            {
                var predef = singleton.predefinedDefaults[valueName];
                if (predef.saveType != PersistenceTypes.Int)
                {
                    Debug.Log("ERROR: You're trying to load '" + valueName + "' as a different type from what it was predefined as!");
                    return defaultVal;
                }
                defaultVal = predef.defaultInt;
            }

            if (HasCodeDefinedDefault(valueName))
            {
                GetCodeDefinedDefaultInt(valueName, out defaultVal);
            }

            if (sceneRelative)
            {
                if (String.IsNullOrEmpty(specificSceneName))
                {
                    specificSceneName = SceneManager.GetActiveScene().name;
                }


                valueName = "__" + specificSceneName.ToLowerInvariant() + "__" + valueName;
            }


            if (singleton.loadedInts.ContainsKey(valueName))
            {
                return singleton.loadedInts[valueName];
            }

            return defaultVal;
        }

        /// <summary>
        /// Follows LoadFloat's order with a fallback of false.
        /// </summary>
        public static bool LoadBool(string valueName, bool sceneRelative = false, string specificSceneName = null)
        {
            valueName = valueName.ToLowerInvariant();

            bool defaultVal = false;

            if (singleton.predefinedDefaults.ContainsKey(valueName))
            {
                var predef = singleton.predefinedDefaults[valueName];
                if (predef.saveType != PersistenceTypes.Bool)
                {
                    Debug.Log("ERROR: You're trying to load '" + valueName + "' as a different type from what it was predefined as!");
                    return defaultVal;
                }
                defaultVal = predef.defaultBool;
            }

            if (HasCodeDefinedDefault(valueName))
            {
                GetCodeDefinedDefaultBool(valueName, out defaultVal);
            }

            if (sceneRelative)
            {
                if (String.IsNullOrEmpty(specificSceneName))
                {
                    specificSceneName = SceneManager.GetActiveScene().name;
                }


                valueName = "__" + specificSceneName.ToLowerInvariant() + "__" + valueName;
            }

            if (singleton.loadedBools.ContainsKey(valueName))
            {
                return singleton.loadedBools[valueName];
            }

            return defaultVal;
        }

        /// <summary>
        /// Follows LoadFloat's order. The fallback is the text "INVALID", not null or empty, and a
        /// type mismatch also returns that text.
        /// </summary>
        public static string LoadString(string valueName, bool sceneRelative = false, string specificSceneName = null)
        {
            
                valueName = valueName.ToLowerInvariant();
            string defaultVal = "INVALID";

            if (singleton.predefinedDefaults.ContainsKey(valueName))
            {
                var predef = singleton.predefinedDefaults[valueName];
                if (predef.saveType != PersistenceTypes.String)
                {
                    Debug.Log("ERROR: You're trying to load '" + valueName + "' as a different type from what it was predefined as!");
                    return defaultVal;
                }
                defaultVal = predef.defaultString;
            }

            if (HasCodeDefinedDefault(valueName))
            {
                GetCodeDefinedDefaultString(valueName, out defaultVal);
            }

            if (sceneRelative)
            {
                if (String.IsNullOrEmpty(specificSceneName))
                {
                    specificSceneName = SceneManager.GetActiveScene().name;
                }


                valueName = "__" + specificSceneName.ToLowerInvariant() + "__" + valueName;
            }


            if (singleton.loadedStrings.ContainsKey(valueName))
            {
                return singleton.loadedStrings[valueName];
            }

            return defaultVal;
        }


        static bool HasCodeDefinedDefault(string valueName)
        {
            return false;
        }


        static void GetCodeDefinedDefaultFloat(string valueName, out float defaultValue)
        {
            defaultValue = 0f;
        }

        static void GetCodeDefinedDefaultInt(string valueName, out int defaultValue)
        {
            defaultValue = 0;
        }

        static void GetCodeDefinedDefaultBool(string valueName, out bool defaultValue)
        {
            defaultValue = false;
        }

        static void GetCodeDefinedDefaultString(string valueName, out string defaultValue)
        {
            defaultValue = null;
        }

        static void GetCodeDefinedDefaultVector3(string valueName, out Vector3 defaultValue)
        {
            defaultValue = Vector3.zero;
        }

        static void GetCodeDefinedDefaultQuaternion(string valueName, out Quaternion defaultValue)
        {
            defaultValue = Quaternion.identity;
        }



        /// <summary>
        /// Rebuilds each of the four dictionaries, keeping only keys that do not contain the
        /// lowercased text anywhere, not just at the start. Example: "__park__" removes
        /// "__park__best" but keeps "best". An empty string matches every key and clears
        /// everything.
        /// </summary>
        [ConsoleCommand()]
        public static void ClearValuesOfType(string typePrefix)
        {

            if (singleton == null)
            {
                return;
            }


            typePrefix = typePrefix.ToLower();

            var newBoolDict = new Dictionary<string, bool>();

            foreach (KeyValuePair<string, bool> entry in singleton.loadedBools)
            {
                if (entry.Key.Contains(typePrefix) == false)
                {
                    newBoolDict.Add(entry.Key, entry.Value);
                }
            }

            // Replaces the field, so the LoadedBools property returns the new dictionary from here
            // on.
            singleton.loadedBools = newBoolDict;


            var newIntDict = new Dictionary<string, int>();

            foreach (KeyValuePair<string, int> entry in singleton.loadedInts)
            {
                if (entry.Key.Contains(typePrefix) == false)
                {
                    newIntDict.Add(entry.Key, entry.Value);
                }
            }

            singleton.loadedInts = newIntDict;

            var newFloatDict = new Dictionary<string, float>();

            foreach (KeyValuePair<string, float> entry in singleton.loadedFloats)
            {
                if (entry.Key.Contains(typePrefix) == false)
                {
                    newFloatDict.Add(entry.Key, entry.Value);
                }
            }

            singleton.loadedFloats = newFloatDict;

            var newStringDict = new Dictionary<string, string>();

            foreach(KeyValuePair<string, string> entry in singleton.loadedStrings)
            {
                if(entry.Key.Contains(typePrefix) == false)
                {
                    newStringDict.Add(entry.Key, entry.Value);
                }
            }

            singleton.loadedStrings = newStringDict;

            singleton.ourSaveToDiskManager.SaveWhenConvenient();
        }


        [ConsoleCommand()]
        public static void ClearValuesForScene(string sceneName = null)
        {
            if(String.IsNullOrEmpty(sceneName))
            {
                sceneName = SceneManager.GetActiveScene().name;
            }

            sceneName = sceneName.ToLower();

            // Passing the wrapped form limits the match to scene-relative keys of that scene. For
            // scene "park", a plain key such as "parking" survives.
            ClearValuesOfType("__"+sceneName+"__");
        }

        /// <summary>
        /// Empties the existing dictionaries in place, unlike ClearValuesOfType, so references
        /// taken from the static properties stay current.
        /// </summary>
        [ConsoleCommand()]
        public static void ClearAllSavedData()
        {
            singleton.loadedBools.Clear();
            singleton.loadedFloats.Clear();
            singleton.loadedInts.Clear();
            singleton.loadedStrings.Clear();

            singleton.ourSaveToDiskManager.SaveWhenConvenient();
        }





    }
    /// <summary>
    /// One inspector entry. saveType decides which of the four default fields the matching Load
    /// method reads; the other three are ignored.
    /// </summary>
    [Serializable]
    public class PredefinedPersistence
    {
        public string saveName;
        public PersistenceTypes saveType;

        public bool defaultBool;
        public int defaultInt;
        public float defaultFloat;
        public string defaultString;
    }
}
