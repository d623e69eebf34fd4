using SimpleJSON;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;
using UnityEngine;

namespace Skatebirb.Managers
{
  // Essentially: PersistenceManager doesn't know about files on disk. SaveToDiskManager doesn't know about saveable data.
  // If you want both things to happen (save-data is saved, and read from disk at game bootup) then SaveToDiskManager literally just does
  // the following: create JSON files from PersistenceManager Dictionaries, populate PersistenceManager Dictionaries from JSON files.
  //
  // We do a Time to Write and Time to Read message to Debug.Log to keep an eye onACTUAL read/write performance.
  // But apparently everything here is essentially instant. Which is incredible! Thanks Unity!
  // Never noticed a single hitch.
  public class SaveToDiskManager : MonoBehaviour
  {
    /// <summary>
    /// Both values are seconds. The cooldown counts down in unscaled time, so pausing with
    /// timeScale 0 does not delay saves.
    /// </summary>
    const float CooldownBetweenSaves = 15f;
    const float SaveIndicatorLength = 3f;

    bool saveNeeded = false;
    /// <summary>
    /// Requests made during the cooldown only set saveNeeded, so several requests collapse into a
    /// single write once the cooldown ends.
    /// </summary>
    float remainingSaveCooldown = 0f; // can't save after every single SaveWhenConvenient() - really, need to not fill the disk

    // json files have this internal field, just so they aren't empty and break my assumptions about a save file always being valid.
    const string json_contents = "contents";

    //puts saved_bools.sav / saved_ints.sav / etc on disk.
    const string file_header = "saved_";
    const string file_extension = ".sav";

    public void SaveWhenConvenient()
    {
      saveNeeded = true;
    }

    // I'm not currently using Unity's built-in json helpers, due to complexity
    // I DO need to make sure I'm not using culture-variant .ToString() or I write "thirty_five,5" to float strings on a PC configured by some jabroni
    // (and then I can't read it back.)
    void Awake()
    {
      // Sets the invariant culture so numbers are written and parsed with "." in every locale. For
      // example, 35.5 stays "35.5" and never becomes "35,5", which could not be read back.
      Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
      Thread.CurrentThread.CurrentUICulture = CultureInfo.InvariantCulture;
      CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
      CultureInfo.DefaultThreadCurrentUICulture = CultureInfo.InvariantCulture;
    }

    // Serialize the various dictionaries to disk when saveNeeded = true
    void Update()
    {
      // no constant disk thrashing
      if (remainingSaveCooldown > 0f)
      {
        // Any leftover below zero is clamped, and the save check continues in the same frame.
        remainingSaveCooldown -= Time.unscaledDeltaTime;
        if (remainingSaveCooldown <= 0f)
        {
          remainingSaveCooldown = 0f;
        }
        else
        {
          return;
        }
      }

      // Don't flash busy indicator while UI obstructed
      if (UIManager.IsGameplayObstructed())
      {
        // A pending save waits while gameplay is obstructed. saveNeeded stays true, so the save is
        // not lost.
        return;
      }

      if (saveNeeded)
      {
        // The cooldown starts only after a real save, so a request with nothing pending never
        // delays the next one.
        SavePersistenceManagerToDisk();
        UIManager.IndicateBusy(SaveIndicatorLength);
        remainingSaveCooldown = CooldownBetweenSaves;
        saveNeeded = false;
      }
    }

    public static void SavePersistenceManagerToDisk()
    {
      Dictionary<string, string> stringSet = new Dictionary<string, string>();

      // === make bools a json file ===
      JSONObject stringsBools = new JSONObject();
      // Indexing a missing key and taking AsObject gives the nested "contents" object, so every
      // file holds at least that field, even when the dictionary is empty.
      JSONObject objectBools = stringsBools[json_contents].AsObject;
      foreach (KeyValuePair<string, bool> pair in PersistenceManager.LoadedBools)
      {
        objectBools[pair.Key] = pair.Value;
      }
      // The enum name is the key, and it becomes the file name through DictionaryFilePath. For
      // example, Bools becomes saved_bools.sav.
      stringSet.Add(DictionaryTypes.Bools.ToString(), stringsBools.ToString(3));


      // === make ints a json file ===
      stringsBools = new JSONObject();
      objectBools = stringsBools[json_contents].AsObject;
      foreach (KeyValuePair<string, int> pair in PersistenceManager.LoadedInts)
      {
        objectBools[pair.Key] = pair.Value;
      }
      stringSet.Add(DictionaryTypes.Ints.ToString(), stringsBools.ToString(3));


      // === make floats a json file ===
      stringsBools = new JSONObject();
      objectBools = stringsBools[json_contents].AsObject;
      foreach (KeyValuePair<string, float> pair in PersistenceManager.LoadedFloats)
      {
        objectBools[pair.Key] = pair.Value;
      }
      stringSet.Add(DictionaryTypes.Floats.ToString(), stringsBools.ToString(3));


      // === make strings a json file ===
      stringsBools = new JSONObject();
      objectBools = stringsBools[json_contents].AsObject;
      foreach (KeyValuePair<string, string> pair in PersistenceManager.LoadedStrings)
      {
        // Null strings are skipped, so those keys are absent from the next load.
        if (pair.Value != null)
        {
          objectBools[pair.Key] = pair.Value;
        }
      }

      stringSet.Add(DictionaryTypes.Strings.ToString(), stringsBools.ToString(3));

      SaveStringsToDisk(stringSet);
    }

    public static void LoadPersistenceManagerFromDisk()
    {
			// Settings can read to string etc
			Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
			Thread.CurrentThread.CurrentUICulture = CultureInfo.InvariantCulture;
			CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
			CultureInfo.DefaultThreadCurrentUICulture = CultureInfo.InvariantCulture;

			// Load jsons from disk
			Dictionary<string, string> stringSet = new Dictionary<string, string>();
      LoadStringsFromDisk(stringSet);

      // === copy from jsons to dictionaries ===
      string loadedString = null;
      // A missing file leaves that dictionary as it is. Loaded keys overwrite existing entries,
      // and any other keys are kept.
      if (stringSet.TryGetValue(DictionaryTypes.Bools.ToString(), out loadedString))
      {
        JSONNode loadedBools = JSON.Parse(loadedString);
        // now assumes somewhere up-chain will use default Dictionaries if the file's key isn't present
        foreach (KeyValuePair<string, JSONNode> pair in loadedBools[json_contents])
        {
          //copy jsonstring to loaded dictionary[key] = value
          if (PersistenceManager.LoadedBools.ContainsKey(pair.Key))
          {
            // Converted through SimpleJSON's implicit casts from JSONNode to the dictionary's
            // value type.
            PersistenceManager.LoadedBools[pair.Key] = pair.Value;
          }
          else
          {
            PersistenceManager.LoadedBools.Add(pair.Key, pair.Value);
          }        
        }
      }
    
      if (stringSet.TryGetValue(DictionaryTypes.Ints.ToString(), out loadedString))
      {
        JSONNode loadedBools = JSON.Parse(loadedString);
        foreach (KeyValuePair<string, JSONNode> pair in loadedBools[json_contents])
        {
          //copy jsonstring to loaded dictionary[key] = value
          if (PersistenceManager.LoadedInts.ContainsKey(pair.Key))
          {
            PersistenceManager.LoadedInts[pair.Key] = pair.Value;
          }
          else
          {
            PersistenceManager.LoadedInts.Add(pair.Key, pair.Value);
          }
        }
      }

      if (stringSet.TryGetValue(DictionaryTypes.Floats.ToString(), out loadedString))
      {
        JSONNode loadedBools = JSON.Parse(loadedString);
        foreach (KeyValuePair<string, JSONNode> pair in loadedBools[json_contents])
        {
          //copy jsonstring to loaded dictionary[key] = value
          if (PersistenceManager.LoadedFloats.ContainsKey(pair.Key))
          {
            PersistenceManager.LoadedFloats[pair.Key] = pair.Value;
          }
          else
          {
            PersistenceManager.LoadedFloats.Add(pair.Key, pair.Value);
          }
        }
      }
      
      if (stringSet.TryGetValue(DictionaryTypes.Strings.ToString(), out loadedString))
      {
        JSONNode loadedBools = JSON.Parse(loadedString);
        foreach (KeyValuePair<string, JSONNode> pair in loadedBools[json_contents])
        {
          //copy jsonstring to loaded dictionary[key] = value
          if (PersistenceManager.LoadedStrings.ContainsKey(pair.Key))
          {
            PersistenceManager.LoadedStrings[pair.Key] = pair.Value;
          }
          else
          {
            PersistenceManager.LoadedStrings.Add(pair.Key, pair.Value);
          }
        }        
      }
    }

    // === plain old disk methods ===================================================================================================

    enum DictionaryTypes
    {
      Bools,
      Ints,
      Floats,
      Strings,
      NumTypes
    }

    protected static void SaveStringsToDisk(Dictionary<string, string> stringSet)
    {
      foreach (KeyValuePair<string, string> pair in stringSet)
      {

        // The false argument overwrites the whole file. Files are written one at a time, so a
        // failure partway can leave some files newer than others.
        StreamWriter writer = new StreamWriter(DictionaryFilePath(pair.Key), false);
        writer.Write(pair.Value);
        writer.Close();
      }

      Debug.Log("Write to disk completed at load-plus " + Time.realtimeSinceStartup + "");
    }

    protected static void LoadStringsFromDisk(Dictionary<string, string> stringSet)
    {

      // NumTypes is a count sentinel, not a file. Any new type must be added before it so it gets
      // loaded.
      for (int i = 0; i < (int)DictionaryTypes.NumTypes; i++)
      {
        DictionaryTypes type = (DictionaryTypes)i;
        string fileName = DictionaryFilePath(type.ToString());

        if (File.Exists(fileName))
        {
          StreamReader reader = new StreamReader(fileName);
          string serializedFile = reader.ReadToEnd();
          reader.Close();

          stringSet.Add(type.ToString(), serializedFile);

        }
        else
        {
          Debug.Log("Persistence system unable to locate '" + type.ToString() + "' file, starting fresh.");
        }
      }

      Debug.Log("Load from disk completed at load-plus " + Time.realtimeSinceStartup + "");
    }

    protected static string DictionaryFilePath(string dictType)
    {
      // The type name is lowercased with ToLowerInvariant, so the path does not depend on the
      // culture. For example, "Ints" becomes <persistentDataPath>/saved_ints.sav.
      return Application.persistentDataPath + Path.DirectorySeparatorChar + file_header + dictType.ToLowerInvariant() + file_extension;
    }
  }
}
