/*
 * Scene singleton that turns names into birb and skateboard assets. Awake indexes the inspector
 * definitions into name-keyed dictionaries and looks up three SpawnPools. The static methods then
 * answer material, beak, crest and body-type queries from those dictionaries and spawn or despawn
 * pooled clothing, beaks and crests as BirbClothing components. Every static member goes through
 * the singleton field, so each needs a factory whose Awake has run. It also builds localization
 * keys for clothing, species, deck and wheel-set names.
 */
using System.Collections.Generic;
using UnityEngine;
using PathologicalGames;
using Skatebirb.Util;

namespace Skatebirb.Birbs
{
	public class BirbFactory : MonoBehaviour
	{
		/// <summary>
		/// These read straight from singleton with no null check, so callers need a factory that
		/// has already run Awake.
		/// </summary>
		public static BirbDef[]           BirbDefs       { get { return singleton.birbDefs; } }
		public static string[]            BeaksClothes   { get { return singleton.beaksClothes; } }
		public static string[]            CrestsClothes  { get { return singleton.crestsClothes; } }
		public static string[]            HatsClothes    { get { return singleton.hatsClothes; } }
		public static string[]            GlassesClothes { get { return singleton.glassesClothes; } }
		public static string[]            InBeaksClothes { get { return singleton.inBeaksClothes; } }
		public static string[]            NecksClothes   { get { return singleton.necksClothes; } }
		public static string[]            BacksClothes   { get { return singleton.backsClothes; } }
		public static string[]            BeltsClothes   { get { return singleton.beltsClothes; } }
		public static string[]            FeetsClothes   { get { return singleton.feetsClothes; } }
		public static BoardMainDef[]      BoardMains     { get { return singleton.boardMainDefs; } }
		public static BoardWheelDef[]     BoardWheels    { get { return singleton.boardWheelDefs; } }
		/// <summary>
		/// Keys are built as header, name, footer: clothing "Cap" looks up "clothes_Cap_name", and
		/// deck "Cap" looks up "skateboards_Cap" because DeckFooter is empty.
		/// </summary>
		public static string GetLocalizedClothingName(string clothingName)   { return I2.Loc.LocalizationManager.GetTranslation(ClothingHeader + clothingName + ClothingFooter); }
		public static string GetLocalizedSpeciesName(string speciesName)     { return I2.Loc.LocalizationManager.GetTranslation(SpeciesHeader + speciesName + SpeciesFooter); }
		public static string GetLocalizedDeckName(string deckName)           { return I2.Loc.LocalizationManager.GetTranslation(DeckHeader + deckName + DeckFooter); }
		public static string GetLocalizedWheelSetName(string wheelSetName)   { return I2.Loc.LocalizationManager.GetTranslation(WheelSetHeader + wheelSetName + WheelSetFooter); }
		/// <summary>
		/// A second factory logs an error but still replaces singleton, so the last one to wake is
		/// the one used.
		/// </summary>
		private void        Awake()
		{
			if (singleton != null)
				Debug.LogError("You have multiple BirbFactories in the scene. Knock that crap off, or shit gunna get weird.");
			singleton = this;

			// Each def adds one entry per dictionary under its name; Dictionary.Add throws on a
			// repeated key, so def names must be unique, and the same holds for the board defs
			// below.
			for (int i = 0; i < birbDefs.Length; i++)
			{
				birbSkins.Add        (birbDefs[i].name, birbDefs[i].mainMat);
				birbFeets.Add        (birbDefs[i].name, birbDefs[i].feetsMat);
				birbEyeOverrides.Add (birbDefs[i].name, birbDefs[i].eyeOverride);
				birbBeaks.Add        (birbDefs[i].name, birbDefs[i].beakType);
				birbCrests.Add       (birbDefs[i].name, birbDefs[i].crestType);
				birbBodyTypes.Add    (birbDefs[i].name, birbDefs[i].bodyType);
			}

			// Pools are fetched by the fixed names in the three pool-name fields; a null result is
			// only logged and Awake carries on.
			birbClothesPool = PoolManager.Pools[birbClothesPoolName];
			if (birbClothesPool == null)
				Debug.LogError("You're missing your Birb Clothes spawn pool, shit gonna break");

			birbBeaksPool = PoolManager.Pools[birbBeaksPoolName];
			if (birbBeaksPool == null)
				Debug.LogError("You're missing your Birb Beaks spawn pool, shit gonna break");

			birbCrestsPool = PoolManager.Pools[birbCrestsPoolName];
			if (birbCrestsPool == null)
				Debug.LogError("You're missing your Birb Crests spawn pool, shit gonna break");

			for (int i = 0; i < boardMainDefs.Length; i++) { boardMains.Add(boardMainDefs[i].name, boardMainDefs[i].mainMat); }
			for (int i = 0; i < boardWheelDefs.Length; i++) { boardWheels.Add(boardWheelDefs[i].name, boardWheelDefs[i].wheelMat); }
		}


		/// <summary>
		/// Returns null when there is no factory or the pool yields nothing for itemName. A spawned
		/// object without a BirbClothing component goes straight back to the pool and null is
		/// returned, so a caller gets either a usable component or null.
		/// </summary>
		public static BirbClothing SpawnClothes(string itemName)
		{
			if (singleton == null)
				return null;

			Transform clothingTr = singleton.birbClothesPool.Spawn(itemName);

			if (clothingTr == null)
			{
				Debug.Log("Birb Clothing '" + itemName + "' doesn't appear to exist. Sorry!");
				return null;
			}

			BirbClothing clothing = clothingTr.gameObject.GetComponent<BirbClothing>();

			if (clothing == null)
			{
				Debug.Log("Birb Clothing '" + itemName + "' isn't birb clothing! Put the BirbClothing component on it!");

				singleton.birbClothesPool.Despawn(clothingTr);

				return null;
			}


			return clothing;
		}


		/// <summary>
		/// Despawns first, then reparents under the pool's transform, so the item no longer follows
		/// the bone it was mounted on.
		/// </summary>
		public static void  DespawnClothes(BirbClothing clothingToDespawn)
		{
			if (singleton == null)
				return;

			if (clothingToDespawn == null)
			{
				Debug.Log("You can't despawn nothing. Woah. That's pretty deep.");
				return;
			}

			singleton.birbClothesPool.Despawn(clothingToDespawn.transform);

			clothingToDespawn.transform.parent = singleton.birbClothesPool.transform;
		}


		/// <summary>
		/// Spawns two objects named beakName plus " Top" and " Bottom", such as "Foo Top" and "Foo
		/// Bottom". Either half may be missing and its out value stays null. Both outs are null
		/// when there is no factory or neither half exists.
		/// </summary>
		public static void SpawnBeak(string beakName, out BirbClothing topBeak, out BirbClothing bottomBeak)
		{
			if (singleton == null)
			{
				topBeak = bottomBeak = null;
				return;
			}
			
			topBeak    = null;
			bottomBeak = null;


			Transform topTr    = singleton.birbBeaksPool.Spawn(beakName + " Top");
			Transform bottomTr = singleton.birbBeaksPool.Spawn(beakName + " Bottom");

			if (topTr == null && bottomTr == null)
			{
				Debug.Log("Birb Beak '" + beakName + "' doesn't appear to exist. Sorry!");
				return;
			}

			if (topTr != null)
			{
				topBeak = topTr.gameObject.GetComponent<BirbClothing>();

				if (topBeak == null)
				{
					Debug.Log("Birb Beak '" + beakName + " Top' isn't birb clothing! Put the BirbClothing component on it!");

					singleton.birbBeaksPool.Despawn(topTr);

					return;
				}
			}

			if (bottomTr != null)
			{
				bottomBeak = bottomTr.gameObject.GetComponent<BirbClothing>();

				if (bottomBeak == null)
				{
					Debug.Log("Birb Beak '" + beakName + " Bottom' isn't birb clothing! Put the BirbClothing component on it!");

					singleton.birbBeaksPool.Despawn(bottomTr);

					return;
				}
			}
		}


		/// <summary>
		/// Either argument may be null; each non-null half is despawned and reparented under the
		/// beak pool, and a log appears only when both are null.
		/// </summary>
		public static void  DespawnBeak(BirbClothing topBeak, BirbClothing bottomBeak)
		{
			if (singleton == null)
				return;


			if (topBeak == null && bottomBeak == null)
				Debug.Log("You can't despawn nothing. Woah. That's pretty deep.");

			if (topBeak != null)
			{
				singleton.birbBeaksPool.Despawn(topBeak.transform);
				topBeak.transform.parent = singleton.birbBeaksPool.transform;
			}

			if (bottomBeak != null)
			{
				singleton.birbBeaksPool.Despawn(bottomBeak.transform);
				bottomBeak.transform.parent = singleton.birbBeaksPool.transform;
			}
		}


		/// <summary>
		/// Same rules as SpawnClothes, against the crest pool.
		/// </summary>
		public static BirbClothing SpawnCrest(string crestName)
		{
			if (singleton == null)
				return null;

			Transform crestTr = singleton.birbCrestsPool.Spawn(crestName);

			if (crestTr == null)
			{
				Debug.Log("Birb Crest '" + crestName + "' doesn't appear to exist. Sorry!");
				return null;
			}

			BirbClothing crest = crestTr.gameObject.GetComponent<BirbClothing>();

			if (crest == null)
			{
				Debug.Log("Birb Crest '" + crestName + "' isn't birb clothing! Put the BirbClothing component on it!");

				singleton.birbCrestsPool.Despawn(crestTr);

				return null;
			}


			return crest;
		}


		/// <summary>
		/// Mirrors DespawnClothes, using the crest pool.
		/// </summary>
		public static void DespawnCrest(BirbClothing crestToDespawn)
		{
			if (singleton == null)
				return;

			if (crestToDespawn == null)
			{
				Debug.Log("You can't despawn nothing. Woah. That's pretty deep.");
				return;
			}

			singleton.birbCrestsPool.Despawn(crestToDespawn.transform);

			crestToDespawn.transform.parent = singleton.birbCrestsPool.transform;
		}


		/// <summary>
		/// Matches only names from birbDefs indexed in Awake; null or empty gives false.
		/// </summary>
		public static bool HasSkin(string skinName)
		{
			if (string.IsNullOrEmpty(skinName))
				return false;

			if (singleton.birbSkins.ContainsKey(skinName))
				return true;

			return false;
		}

		/// <summary>
		/// Looks in the clothes pool's prefab table, so beak and crest names are not found here.
		/// </summary>
		public static bool HasClothing(string clothingName)
		{
			if (string.IsNullOrEmpty(clothingName))
				return false;

			if (singleton.birbClothesPool.prefabs.ContainsKey(clothingName))
				return true;

			return false;
		}

		/// <summary>
		/// getEyes wins over getBeakFeets. With getEyes set, the eye override is returned; with
		/// getBeakFeets, the feet material; otherwise the main skin material.
		/// </summary>
		public static Material GetSkin(string skinName, bool getBeakFeets = false, bool getEyes = false)
		{
			if (singleton == null)
				return null;


			Material retVal = null;
			if (getEyes)
			{
				// An unknown name, or a def with no eye override, falls back to the default eyes
				// for the skin's body type; Parrot, Mystery and unknown skins get the birb eyes.
				if (!singleton.birbEyeOverrides.TryGetValue(skinName, out retVal) || retVal == null)
				{
					BirbBodyType bodyType = GetBodyTypeForSkin(skinName);
					if (bodyType == BirbBodyType.Birb)
						retVal = singleton.defaultBirbEyes;
					else if (bodyType == BirbBodyType.Owl)
						retVal = singleton.defaultOwlEyes;
					else if (bodyType == BirbBodyType.Hawk)
						retVal = singleton.defaultHawkEyes;
					else
						retVal = singleton.defaultBirbEyes;
				}
			}
			else if (getBeakFeets)
			{
				// An unknown name logs and returns null; a known name whose def has no feet
				// material returns null without a log.
				if (!singleton.birbFeets.TryGetValue(skinName, out retVal))
				{
					Debug.Log("Birb Skin '" + skinName + "' doesn't appear to exist. Sorry!");
				}
			}
			else
			{
				if (!singleton.birbSkins.TryGetValue(skinName, out retVal))
				{
					Debug.Log("Birb Skin '" + skinName + "' doesn't appear to exist. Sorry!");
				}
			}


			return retVal;
		}
	
		/// <summary>
		/// Gives the def's beakType string, or null for an unknown skin; GetCrestNameForSkin below
		/// works the same way with crestType.
		/// </summary>
		public static string  GetBeakNameForSkin(string skinName)
		{
			if (singleton == null)
				return null;


			string retVal = null;
			singleton.birbBeaks.TryGetValue(skinName, out retVal);


			return retVal;
		}

		public static string  GetCrestNameForSkin(string skinName)
		{
			if (singleton == null)
				return null;


			string retVal = null;
			singleton.birbCrests.TryGetValue(skinName, out retVal);


			return retVal;
		}


		/// <summary>
		/// An unknown skin still yields Birb, because TryGetValue sets the out value to its default
		/// on a miss and Birb is 0.
		/// </summary>
		public static BirbBodyType GetBodyTypeForSkin(string skinName)
		{
			if (singleton == null)
				return BirbBodyType.Birb;


			BirbBodyType retVal = BirbBodyType.Birb;
			singleton.birbBodyTypes.TryGetValue(skinName, out retVal);


			return retVal;
		}


		/// <summary>
		/// An unknown name logs and returns null; GetBoardWheel below behaves the same against the
		/// wheel dictionary.
		/// </summary>
		public static Material GetBoardMain(string mainName)
		{
			if (singleton == null)
				return null;


			Material retVal = null;
			if (!singleton.boardMains.TryGetValue(mainName, out retVal))
			{
				Debug.Log("Board Main '" + mainName + "' doesn't appear to exist. Sorry!");
			}


			return retVal;
		}


		public static Material GetBoardWheel(string wheelName)
		{
			if (singleton == null)
				return null;


			Material retVal = null;
			if (!singleton.boardWheels.TryGetValue(wheelName, out retVal))
			{
				Debug.Log("Board Wheel '" + wheelName + "' doesn't appear to exist. Sorry!");
			}


			return retVal;
		}


		private              string birbClothesPoolName       = "Birb Clothes";
		private              string birbBeaksPoolName         = "Birb Beaks";
		private              string birbCrestsPoolName        = "Birb Crests";
		/// <summary>
		/// Filled once in Awake and only read afterward by the static lookups.
		/// </summary>
		private              Dictionary<string, Material>    birbSkins      = new Dictionary<string, Material>();
		private              Dictionary<string, Material>    birbFeets      = new Dictionary<string, Material>();
		private              Dictionary<string, Material>    birbEyeOverrides = new Dictionary<string, Material>();
		private              Dictionary<string, string>      birbBeaks      = new Dictionary<string, string>();
		private              Dictionary<string, string>      birbCrests     = new Dictionary<string, string>();
		private              Dictionary<string, BirbBodyType> birbBodyTypes = new Dictionary<string, BirbBodyType>();
		private              Dictionary<string, Material>    boardMains     = new Dictionary<string, Material>();
		private              Dictionary<string, Material>    boardWheels    = new Dictionary<string, Material>();


		private        const string                          ClothingHeader = "clothes_";
		private        const string                          ClothingFooter = "_name";
		private        const string                          SpeciesHeader  = "species_";
		private        const string                          SpeciesFooter  = "_name";
		private        const string                          DeckHeader     = "skateboards_";
		private        const string                          DeckFooter     = "";
		/// <summary>
		/// The double underscore is part of the key as written.
		/// </summary>
		private        const string                          WheelSetHeader = "skateboards__wheels_";
		private        const string                          WheelSetFooter = "";
		/// <summary>
		/// Assigned in Awake and never cleared by this class.
		/// </summary>
		private static       BirbFactory                     singleton;
		private              SpawnPool                       birbClothesPool;
		private              SpawnPool                       birbBeaksPool;
		private              SpawnPool                       birbCrestsPool;

		[Header("Defaults")]
		[SerializeField] private         Material            defaultBirbEyes;
		[SerializeField] private         Material            defaultOwlEyes;
		[SerializeField] private         Material            defaultHawkEyes;
		[Header("Birb Defs")]
		[SerializeField] private         BirbDef[]           birbDefs;
		[Header("Birb Pieces")]
		[SerializeField] private         string[]            beaksClothes;
		[SerializeField] private         string[]            crestsClothes;
		[Header("Birb Clothes")]
		[SerializeField] private         string[]            hatsClothes;
		[SerializeField] private         string[]            glassesClothes;
		[SerializeField] private         string[]            inBeaksClothes;
		[SerializeField] private         string[]            necksClothes;
		[SerializeField] private         string[]            backsClothes;
		[SerializeField] private         string[]            beltsClothes;
		[SerializeField] private         string[]            feetsClothes;
		[Header("Skateboards")]
		[SerializeField] private         BoardMainDef[]      boardMainDefs;
		[SerializeField] private         BoardWheelDef[]     boardWheelDefs;

		#region Birb Def Class
		/// <summary>
		/// One BirbDef holds everything a single skin supplies; unset material fields end up as
		/// null dictionary values.
		/// </summary>
		[System.Serializable]
		public class BirbDef
		{
			public string       name;
			public Material     mainMat;
			public Material     feetsMat;
			public Material     eyeOverride;
			public string       beakType;
			public string       crestType;
			public BirbBodyType bodyType;
		}

		[System.Serializable]
		public class BoardMainDef
		{
			public string       name;
			public Material     mainMat;
		}

		[System.Serializable]
		public class BoardWheelDef
		{
			public string       name;
			public Material     wheelMat;
		}

		/// <summary>
		/// NumTypes comes last, so its value, 5, equals the number of entries before it.
		/// </summary>
		public enum BirbBodyType
		{
			Birb = 0,
			Owl,
			Hawk,
			Parrot,
			Mystery,
			NumTypes,
		}
		#endregion
	}
}
