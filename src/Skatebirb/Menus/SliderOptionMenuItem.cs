/*
 * Drives one left/right menu row that either steps a stored setting (an int or float option,
 * screen resolution, quality level or language) or cycles a piece of the player's bird or board
 * customization through its unlocked entries. SetOption reads a MenuItemDef to pick the mode and
 * seed the state. SliderValueUp, SliderValueDown and RandomizeOption then change the value and
 * push it to OptionsManager, Screen, QualitySettings or the player's decorators. Each of them ends
 * in MakeDisplayMatchOption, which rewrites the label. Awake has to resolve the two button
 * components before SetOption or SetOptionTooltip is called, because both call through them
 * without null checks.
 */
using I2.Loc;
using Skatebirb.Birbs;
using Skatebirb.Managers;
using Skatebirb.Util;
using TMPro;
using UnityEngine;

namespace Skatebirb.Menus
{
	public class SliderOptionMenuItem : MonoBehaviour, IOptionMenuItem
	{
		[Header("References")]
		[SerializeField] private TMP_Text textRef = null; 
		/// <summary>
		/// Must carry a component that implements IButtonMenuItem; Awake looks it up and logs an
		/// error if it is missing.
		/// </summary>
		[SerializeField] public GameObject leftButtonMenuItemRef = null;
		[SerializeField] public GameObject rightButtonMenuItemRef = null;

		/// <summary>
		/// Resolved once in Awake from the two serialized GameObjects and used afterwards without
		/// further checks.
		/// </summary>
		private IButtonMenuItem ourLeftButtonMenuItem = null;
		private IButtonMenuItem ourRightButtonMenuItem = null;

		/// <summary>
		/// The NumTypes values act as "not configured yet" until SetOption copies the real types
		/// from the definition.
		/// </summary>
		private MenuItemOptionTypes ourSliderType = MenuItemOptionTypes.NumTypes;
		private MenuItemCustomizationTypes ourCustomizationType = MenuItemCustomizationTypes.NumTypes;
		private MenuItemMixtapeTypes ourMixtapeType = MenuItemMixtapeTypes.NumTypes;

		/// <summary>
		/// Chooses between the Option and Customization branches in every method; any other value
		/// makes the slider methods only refresh the label.
		/// </summary>
		private MenuItemTypes ourOptionType = MenuItemTypes.NumTypes;
		/// <summary>
		/// Key passed to OptionsManager for loads and saves; while it is null or empty,
		/// MakeDisplayMatchOption logs and leaves the label alone.
		/// </summary>
		private string ourOptionName = null;
		/// <summary>
		/// For Int options, SliderValueUp adds the step and clamps at the max, and SliderValueDown
		/// subtracts it and clamps at the offset, so the offset works as the minimum.
		/// </summary>
		private int ourSliderStepInt = 0;
		private int ourSliderMaxInt = 0;
		private int ourSliderOffsetInt = 0;
		/// <summary>
		/// Float counterparts of the int step, max and offset, used the same way.
		/// </summary>
		private float ourSliderStepFloat = 0.0f;
		private float ourSliderMaxFloat = 0.0f;
		private float ourSliderOffsetFloat = 0.0f;
		/// <summary>
		/// Number of decimals for the float label, built into a format string: 2 gives "N2", which
		/// shows 0.5 as "0.50".
		/// </summary>
		private float ourSliderDigitsFloat = 0.0f;
		/// <summary>
		/// Position in the current customization list. Species, decks and wheel sets index their
		/// def arrays directly. Clothing uses 0 for "nothing" and i + 1 for clothesArray[i], so its
		/// range is 0 to clothesArray.Length inclusive.
		/// </summary>
		private int ourSliderCachedIndex = 0;
		/// <summary>
		/// Localization key shown when the clothing slot is empty (cached index 0).
		/// </summary>
		private const string SelectionEmpty = "selection_empty";


		private const string CustomizationLocked = "bird__LOCKED";

		/// <summary>
		/// These start at -1, meaning "not yet read from the engine"; the resolution and quality
		/// methods fill them the first time they run.
		/// </summary>
		protected int curResIndex = -1;
		protected Resolution curRes;
		protected int curQuality = -1;


		/// <summary>
		/// Turns the serialized button objects into their IButtonMenuItem components so later calls
		/// can forward string keys and tooltips.
		/// </summary>
		private void Awake()
		{
			ourLeftButtonMenuItem = leftButtonMenuItemRef.GetComponent<IButtonMenuItem>();
			ourRightButtonMenuItem = rightButtonMenuItemRef.GetComponent<IButtonMenuItem>();

			if ((ourLeftButtonMenuItem == null) || (ourRightButtonMenuItem == null))
			{
				Debug.LogError("ToggleOptionMenuItem ERROR: You put a non-IButtonMenuItem object into '" + gameObject.name + "' as its menu item ref. FIX IT YOU FUCKER.");
			}
		}

		/// <summary>
		/// The first MakeDisplayMatchOption call runs after the name is stored but before the type
		/// fields are copied, so it uses whatever types were there before. The call at the end of
		/// the method is the one that matches the new definition.
		/// </summary>
		public void SetOption(MenuItemDef optionDef)
		{
			ourOptionName = optionDef.stringKey;
			MakeDisplayMatchOption();

			ourOptionType = optionDef.itemType;
			ourSliderType = optionDef.optionType;
			ourCustomizationType = optionDef.customizationType;
			ourMixtapeType = optionDef.mixtapeType;

			// Customization items are only seeded from the player while a player skateboard
			// exists. Otherwise they fall through to the else branch, which copies the numeric
			// slider fields and leaves the cached index unchanged.
			if ((ourOptionType == MenuItemTypes.Customization) && (ImportantStuff.PlayerSkateboard != null))
			{
				BirbDecorator playerDecorator = ImportantStuff.PlayerSkateboard.Rider.OurDecorator;
				BoardDecorator playerBoardDecorator = ImportantStuff.PlayerSkateboard.OurDecorator;

				if (ourCustomizationType == MenuItemCustomizationTypes.BirdSpecies)
				{
					BirbFactory.BirbDef[] skinDefs = BirbFactory.BirbDefs;
					string defaultSkin = playerDecorator.DefaultSkin;

					// -1 marks "nothing found". The first def named "Pink" is kept as a fallback,
					// and the scan stops there if the player has no default skin. An exact name
					// match overrides it. Example with defs [Blue, Pink, Red]: default "Red" ends
					// at 2, an empty default ends at 1, and an unknown name also ends at 1.
					ourSliderCachedIndex = -1;
					for (int i = 0; i < skinDefs.Length; i++)
					{
						if ((skinDefs[i].name == "Pink") && (ourSliderCachedIndex == -1))
						{
							ourSliderCachedIndex = i;
							if (string.IsNullOrEmpty(defaultSkin))
							{
								break;
							}
						}

						if (defaultSkin == skinDefs[i].name)
						{
							ourSliderCachedIndex = i;
							break;
						}
					}

					// Reached only when the list has no "Pink" and no match, for example an empty
					// default with no Pink entry; index 0 is used then.
					if (ourSliderCachedIndex == -1)
					{
						Debug.LogError("WTF, somehow your Create-A-Birb couldn't even find pink! This is probably a huge issue!");
						ourSliderCachedIndex = 0;
					}
				}
				else if (ourCustomizationType == MenuItemCustomizationTypes.Deck)
				{
					BirbFactory.BoardMainDef[] deckDefs = BirbFactory.BoardMains;
					string defaultDeck = playerBoardDecorator.DefaultDeck;
                    
					ourSliderCachedIndex = -1;
					for (int i = 0; i < deckDefs.Length; i++)
					{
						// An empty default deck selects entry 0 right away. A name that matches
						// nothing leaves -1, which logs an error and falls back to 0.
						if ((i == 0) && string.IsNullOrEmpty(defaultDeck))
						{
							ourSliderCachedIndex = 0;
							break;
						}

						if (defaultDeck == deckDefs[i].name)
						{
							ourSliderCachedIndex = i;
							break;
						}
					}

					if (ourSliderCachedIndex == -1)
					{
						Debug.LogError("WTF, somehow your Create-A-Birb couldn't find the deck you'd set! This is probably an issue!");
						ourSliderCachedIndex = 0;
					}
				}
				else if (ourCustomizationType == MenuItemCustomizationTypes.WheelSet)
				{
					BirbFactory.BoardWheelDef[] wheelDefs = BirbFactory.BoardWheels;
					string defaultWheels = playerBoardDecorator.DefaultWheelSet;
                    
					ourSliderCachedIndex = -1;
					for (int i = 0; i < wheelDefs.Length; i++)
					{
						// Same rule as decks: an empty default picks entry 0, and an unmatched
						// name logs an error and picks 0.
						if ((i == 0) && string.IsNullOrEmpty(defaultWheels))
						{
							ourSliderCachedIndex = 0;
							break;
						}

						if (defaultWheels == wheelDefs[i].name)
						{
							ourSliderCachedIndex = i;
							break;
						}
					}

					if (ourSliderCachedIndex == -1)
					{
						Debug.LogError("WTF, somehow your Create-A-Birb couldn't find the wheels you'd set! This is probably an issue!");
						ourSliderCachedIndex = 0;
					}
				}
				else
				{
					// Clothing starts at 0, the empty slot. A default found at clothesArray[i]
					// gives cached index i + 1, so a null or unknown default stays at "nothing".
					string[] clothesArray = null;
					string defaultClothes = null;

					switch (ourCustomizationType)
					{
					case MenuItemCustomizationTypes.BirdHat:
						clothesArray = BirbFactory.HatsClothes;
						defaultClothes = playerDecorator.DefaultHat;
						break;
					case MenuItemCustomizationTypes.BirdGlasses:
						clothesArray = BirbFactory.GlassesClothes;
						defaultClothes = playerDecorator.DefaultGlasses;
						break;
					case MenuItemCustomizationTypes.BirdNeck:
						clothesArray = BirbFactory.NecksClothes;
						defaultClothes = playerDecorator.DefaultNeck;
						break;
					case MenuItemCustomizationTypes.BirdBelt:
						clothesArray = BirbFactory.BeltsClothes;
						defaultClothes = playerDecorator.DefaultBelt;
						break;
					case MenuItemCustomizationTypes.BirdBack:
						clothesArray = BirbFactory.BacksClothes;
						defaultClothes = playerDecorator.DefaultBack;
						break;
					}

					ourSliderCachedIndex = 0;
					for (int i = 0; i < clothesArray.Length; i++)
					{
						if (defaultClothes == clothesArray[i])
						{
							ourSliderCachedIndex = i + 1;
							break;
						}
					}
				}
			}
			else
			{
				// Only Int copies the int fields; every other option type, including Resolution,
				// Quality and Language, copies the float fields.
				if (optionDef.optionType == MenuItemOptionTypes.Int)
				{
					ourSliderStepInt = optionDef.stepInt;
					ourSliderMaxInt = optionDef.maxInt;
					ourSliderOffsetInt = optionDef.offsetInt;
				}
				else
				{
					ourSliderStepFloat = optionDef.stepFloat;
					ourSliderMaxFloat = optionDef.maxFloat;
					ourSliderOffsetFloat = optionDef.offsetFloat;
					ourSliderDigitsFloat = optionDef.digitsFloat;
				}
			}
            
            

			// Both arrows get the same key with an "option_" prefix, so a definition key "speed"
			// becomes "option_speed" on each button.
			ourLeftButtonMenuItem.SetStringKey("option_" + optionDef.stringKey);
			ourRightButtonMenuItem.SetStringKey("option_" + optionDef.stringKey);

			MakeDisplayMatchOption();
		}

		/// <summary>
		/// Both arrows point at the same tooltip target, so either one shows the same text.
		/// </summary>
		public void SetOptionTooltip(ITextMenuItem newTooltipTarget)
		{
			ourLeftButtonMenuItem.SetButtonTooltip(newTooltipTarget);
			ourRightButtonMenuItem.SetButtonTooltip(newTooltipTarget);
		}

		/// <summary>
		/// Raises the value one step, applies it, and refreshes the label. Int example with step 5
		/// and max 100: a stored 98 becomes 103, is clamped to 100, and is saved.
		/// </summary>
		public void SliderValueUp()
		{
			if (ourOptionType == MenuItemTypes.Option)
			{
				if (ourSliderType == MenuItemOptionTypes.Int)
				{
					int currentValue = OptionsManager.LoadIntOption(ourOptionName);

					currentValue += ourSliderStepInt;
					if (currentValue >= ourSliderMaxInt)
					{
						currentValue = ourSliderMaxInt;
					}

					OptionsManager.SaveIntOption(ourOptionName, currentValue);
				}
				else if (ourSliderType == MenuItemOptionTypes.Float)
				{
					float currentValue = OptionsManager.LoadFloatOption(ourOptionName);

					currentValue += ourSliderStepFloat;
					if (currentValue >= ourSliderMaxFloat)
					{
						currentValue = ourSliderMaxFloat;
					}

					OptionsManager.SaveFloatOption(ourOptionName, currentValue);
				}
				else if (ourSliderType == MenuItemOptionTypes.Resolution)
				{
					ResolutionUp();
				} 
				else if (ourSliderType == MenuItemOptionTypes.Quality)
				{
					QualityUp();
				}
				else if (ourSliderType == MenuItemOptionTypes.Language)
				{
					NextLanguage();
				}
			}
			else if (ourOptionType == MenuItemTypes.Customization)
			{
				// Moves forward with wrap-around, then skips locked species. If skipping runs past
				// the end, it lands on 0 and stops without checking whether entry 0 is unlocked.
				// Example with 4 defs where 2 is locked: from 1 the result is 3.
				if (ourCustomizationType == MenuItemCustomizationTypes.BirdSpecies)
				{
					BirbFactory.BirbDef[] speciesDefs = BirbFactory.BirbDefs;

					ourSliderCachedIndex++;
					if (ourSliderCachedIndex >= speciesDefs.Length)
					{
						ourSliderCachedIndex = 0;
					}

					while (!UnlocksManager.IsSpeciesUnlocked(speciesDefs[ourSliderCachedIndex].name))
					{
						ourSliderCachedIndex++;
						if (ourSliderCachedIndex >= speciesDefs.Length)
						{
							ourSliderCachedIndex = 0;
							break;
						}
					}
				}
				else if (ourCustomizationType == MenuItemCustomizationTypes.Deck)
				{
					// Same forward walk as species, checked against deck unlocks.
					BirbFactory.BoardMainDef[] deckDefs = BirbFactory.BoardMains;

					ourSliderCachedIndex++;
					if (ourSliderCachedIndex >= deckDefs.Length)
					{
						ourSliderCachedIndex = 0;
					}

					while (!UnlocksManager.IsDeckUnlocked(deckDefs[ourSliderCachedIndex].name))
					{
						ourSliderCachedIndex++;
						if (ourSliderCachedIndex >= deckDefs.Length)
						{
							ourSliderCachedIndex = 0;
							break;
						}
					}
				}
				else if (ourCustomizationType == MenuItemCustomizationTypes.WheelSet)
				{
					// Same forward walk, checked against wheel-set unlocks.
					BirbFactory.BoardWheelDef[] wheelDefs = BirbFactory.BoardWheels;

					ourSliderCachedIndex++;
					if (ourSliderCachedIndex >= wheelDefs.Length)
					{
						ourSliderCachedIndex = 0;
					}

					while (!UnlocksManager.IsWheelSetUnlocked(wheelDefs[ourSliderCachedIndex].name))
					{
						ourSliderCachedIndex++;
						if (ourSliderCachedIndex >= wheelDefs.Length)
						{
							ourSliderCachedIndex = 0;
							break;
						}
					}
				}
				else
				{
					string[] clothesArray = null;

					switch (ourCustomizationType)
					{
					case MenuItemCustomizationTypes.BirdHat:
						clothesArray = BirbFactory.HatsClothes;
						break;
					case MenuItemCustomizationTypes.BirdGlasses:
						clothesArray = BirbFactory.GlassesClothes;
						break;
					case MenuItemCustomizationTypes.BirdNeck:
						clothesArray = BirbFactory.NecksClothes;
						break;
					case MenuItemCustomizationTypes.BirdBelt:
						clothesArray = BirbFactory.BeltsClothes;
						break;
					case MenuItemCustomizationTypes.BirdBack:
						clothesArray = BirbFactory.BacksClothes;
						break;
					}

					// Clothing cycles over 0 to Length, and Length + 1 wraps to 0. The loop skips
					// locked items and always accepts 0 (nothing). Example with 3 items: from 3
					// the index goes to 4, wraps, and ends at 0.
					ourSliderCachedIndex++;
					if (ourSliderCachedIndex > clothesArray.Length)
					{
						ourSliderCachedIndex = 0;
					}

					while (ourSliderCachedIndex != 0)
					{
						if (ourSliderCachedIndex < 0)
						{
							ourSliderCachedIndex = 0;
							break;
						}

						if (UnlocksManager.IsClothingUnlocked(clothesArray[ourSliderCachedIndex - 1]))
						{
							break;
						}

						ourSliderCachedIndex++;
						if (ourSliderCachedIndex > clothesArray.Length)
						{
							ourSliderCachedIndex = 0;
							break;
						}
					}
				}

				// The new index is written to the player's decorator before the label is refreshed
				// from the same index.
				ApplyCustomizationSetting();
			}

			MakeDisplayMatchOption();
		}

		/// <summary>
		/// Mirror of SliderValueUp. Int example with step 5 and offset 0: a stored 3 becomes -2, is
		/// clamped to 0, and is saved.
		/// </summary>
		public void SliderValueDown()
		{
			if (ourOptionType == MenuItemTypes.Option)
			{
				if (ourSliderType == MenuItemOptionTypes.Int)
				{
					int currentValue = OptionsManager.LoadIntOption(ourOptionName);

					currentValue -= ourSliderStepInt;
					if (currentValue <= ourSliderOffsetInt)
					{
						currentValue = ourSliderOffsetInt;
					}

					OptionsManager.SaveIntOption(ourOptionName, currentValue);
				}
				else if (ourSliderType == MenuItemOptionTypes.Float)
				{
					float currentValue = OptionsManager.LoadFloatOption(ourOptionName);

					currentValue -= ourSliderStepFloat;
					if (currentValue <= ourSliderOffsetFloat)
					{
						currentValue = ourSliderOffsetFloat;
					}

					OptionsManager.SaveFloatOption(ourOptionName, currentValue);
				}
				else if (ourSliderType == MenuItemOptionTypes.Resolution)
				{
					ResolutionDown();
				}
				else if (ourSliderType == MenuItemOptionTypes.Quality)
				{
					QualityDown();
				}
				else if (ourSliderType == MenuItemOptionTypes.Language)
				{
					PrevLanguage();
				}
			}
			else if (ourOptionType == MenuItemTypes.Customization)
			{
				if (ourCustomizationType == MenuItemCustomizationTypes.BirdSpecies)
				{
					BirbFactory.BirbDef[] speciesDefs = BirbFactory.BirbDefs;
					
					// Stepping below 0 wraps to the last species. Skipping locked entries then
					// walks downward only, and on reaching 0 it stops there without checking the
					// unlock state of entry 0.
					ourSliderCachedIndex--;
					if (ourSliderCachedIndex < 0)
					{
						ourSliderCachedIndex = speciesDefs.Length - 1;
					}

					while (!UnlocksManager.IsSpeciesUnlocked(speciesDefs[ourSliderCachedIndex].name))
					{
						ourSliderCachedIndex--;
						if (ourSliderCachedIndex <= 0)
						{
							ourSliderCachedIndex = 0;
							break;
						}
					}
				}
				else if (ourCustomizationType == MenuItemCustomizationTypes.Deck)
				{
					BirbFactory.BoardMainDef[] deckDefs = BirbFactory.BoardMains;
					
					// Same downward walk as species, checked against deck unlocks.
					ourSliderCachedIndex--;
					if (ourSliderCachedIndex < 0)
					{
						ourSliderCachedIndex = deckDefs.Length - 1;
					}
                    
					while (!UnlocksManager.IsDeckUnlocked(deckDefs[ourSliderCachedIndex].name))
					{
						ourSliderCachedIndex--;
						if (ourSliderCachedIndex <= 0)
						{
							ourSliderCachedIndex = 0;
							break;
						}
					}
				}
				else if (ourCustomizationType == MenuItemCustomizationTypes.WheelSet)
				{
					BirbFactory.BoardWheelDef[] wheelDefs = BirbFactory.BoardWheels;
					
					// Same downward walk, checked against wheel-set unlocks.
					ourSliderCachedIndex--;
					if (ourSliderCachedIndex < 0)
					{
						ourSliderCachedIndex = wheelDefs.Length - 1;
					}

					while (!UnlocksManager.IsWheelSetUnlocked(wheelDefs[ourSliderCachedIndex].name))
					{
						ourSliderCachedIndex--;
						if (ourSliderCachedIndex <= 0)
						{
							ourSliderCachedIndex = 0;
							break;
						}
					}
				}
				else
				{
					string[] clothesArray = null;

					switch (ourCustomizationType)
					{
					case MenuItemCustomizationTypes.BirdHat:
						clothesArray = BirbFactory.HatsClothes;
						break;
					case MenuItemCustomizationTypes.BirdGlasses:
						clothesArray = BirbFactory.GlassesClothes;
						break;
					case MenuItemCustomizationTypes.BirdNeck:
						clothesArray = BirbFactory.NecksClothes;
						break;
					case MenuItemCustomizationTypes.BirdBelt:
						clothesArray = BirbFactory.BeltsClothes;
						break;
					case MenuItemCustomizationTypes.BirdBack:
						clothesArray = BirbFactory.BacksClothes;
						break;
					}

					// Going below 0 wraps to Length, the last clothing item. The loop then walks
					// down past locked items until it finds an unlocked one or reaches 0
					// (nothing).
					ourSliderCachedIndex--;
					if (ourSliderCachedIndex < 0)
					{
						ourSliderCachedIndex = clothesArray.Length;
					}

					while (ourSliderCachedIndex != 0)
					{
						if (ourSliderCachedIndex > clothesArray.Length)
						{
							ourSliderCachedIndex = 0;
							break;
						}

						if (UnlocksManager.IsClothingUnlocked(clothesArray[ourSliderCachedIndex - 1]))
						{
							break;
						}

						ourSliderCachedIndex--;
						if (ourSliderCachedIndex <= 0)
						{
							ourSliderCachedIndex = 0;
							break;
						}
					}
				}

				ApplyCustomizationSetting();
			}

			MakeDisplayMatchOption();
		}

		/// <summary>
		/// Rebuilds the label from the stored option or the cached index, so the cached index must
		/// be valid for the current customization array.
		/// </summary>
		private void MakeDisplayMatchOption()
		{
			if (string.IsNullOrEmpty(ourOptionName))
			{
				Debug.Log("Nobody gave us an option name, so we can't update the toggle.");
				return;
			}

			if (ourOptionType == MenuItemTypes.Option)
			{
				if (ourSliderType == MenuItemOptionTypes.Int)
				{
					textRef.text = OptionsManager.LoadIntOption(ourOptionName).ToString();
				}
				else if (ourSliderType == MenuItemOptionTypes.Float)
				{
					// The float digits are appended to "N" to form the numeric format string.
					textRef.text = OptionsManager.LoadFloatOption(ourOptionName).ToString("N" + ourSliderDigitsFloat);
				}
				else if (ourSliderType == MenuItemOptionTypes.Resolution)
				{
					RefreshResolution();
				}
				else if (ourSliderType == MenuItemOptionTypes.Quality)
				{
					RefreshQuality();
				}
				else if (ourSliderType == MenuItemOptionTypes.Language)
				{
					// Shows the localized name of the language currently chosen in OptionsManager.
					textRef.text = LocalizationManager.GetTranslation(OptionsManager.GetLanguageLocID());
				}
			}
			else if (ourOptionType == MenuItemTypes.Customization)
			{
				if (ourCustomizationType == MenuItemCustomizationTypes.BirdSpecies)
				{
					BirbFactory.BirbDef[] speciesDefs = BirbFactory.BirbDefs;

					// Indexes the def array directly with the cached index, then shows the
					// localized species name.
					textRef.text = BirbFactory.GetLocalizedSpeciesName(speciesDefs[ourSliderCachedIndex].name);
				}
				else if (ourCustomizationType == MenuItemCustomizationTypes.Deck)
				{
					BirbFactory.BoardMainDef[] deckDefs = BirbFactory.BoardMains;
					
					textRef.text = BirbFactory.GetLocalizedDeckName(deckDefs[ourSliderCachedIndex].name);
				}
				else if (ourCustomizationType == MenuItemCustomizationTypes.WheelSet)
				{
					BirbFactory.BoardWheelDef[] wheelDefs = BirbFactory.BoardWheels;
					
					textRef.text = BirbFactory.GetLocalizedWheelSetName(wheelDefs[ourSliderCachedIndex].name); 
				}
				else
				{
					string[] clothesArray = null;

					switch (ourCustomizationType)
					{
					case MenuItemCustomizationTypes.BirdHat:
						clothesArray = BirbFactory.HatsClothes;
						break;
					case MenuItemCustomizationTypes.BirdGlasses:
						clothesArray = BirbFactory.GlassesClothes;
						break;
					case MenuItemCustomizationTypes.BirdNeck:
						clothesArray = BirbFactory.NecksClothes;
						break;
					case MenuItemCustomizationTypes.BirdBelt:
						clothesArray = BirbFactory.BeltsClothes;
						break;
					case MenuItemCustomizationTypes.BirdBack:
						clothesArray = BirbFactory.BacksClothes;
						break;
					}

					string clothingDef = null;
					// An index of 0 or less shows the empty-selection text and returns before the
					// clothing array is read.
					if (ourSliderCachedIndex <= 0)
					{
						textRef.text = LocalizationManager.GetTranslation(SelectionEmpty);
						return;
					}
					else
					{
						clothingDef = clothesArray[ourSliderCachedIndex - 1];
					}

					textRef.text = BirbFactory.GetLocalizedClothingName(clothingDef);

				}
			}
		}

		/// <summary>
		/// Sets curRes and curResIndex from the engine's resolution list. In windowed mode it first
		/// looks for the window size, then falls back to the desktop resolution. If neither is
		/// found it picks the middle entry, for example index 2 of 4. It returns false when the
		/// list has fewer than 2 entries, which leaves curResIndex unchanged.
		/// </summary>
		protected bool GetCurRes()
		{
			curRes = Screen.currentResolution;

			Resolution[] resArray = Screen.resolutions;
			if (OptionsManager.Windowed)
			{
				curRes.width = Screen.width;
				curRes.height = Screen.height;
				
				for (int i = 0; i < resArray.Length; i++)
				{
					if ((resArray[i].width == curRes.width) && (resArray[i].height == curRes.height))
					{
						curResIndex = i;
						return true;
					}
				}
				
				curRes = Screen.currentResolution;
			}

			for (int i = 0; i < resArray.Length; i++)
			{
				if ((resArray[i].width == curRes.width) && (resArray[i].height == curRes.height))
				{
					curResIndex = i;
					return true;
				}
			}

			Debug.LogWarning("Warning: Can't find resolution equal to current resolution, so defaulting to something in the middle");

			if (resArray.Length < 2)
			{
				return false;
			}

			curResIndex = Mathf.RoundToInt(resArray.Length / 2.0f);
			return true;
		}

		/// <summary>
		/// Moves up the resolution list, skipping entries with the same width and height as the
		/// current one, such as the same size at another refresh rate. The first different size is
		/// applied, and the loop stops after that change or at the end of the list. Example
		/// [1280x720, 1920x1080@60, 1920x1080@144] at index 1: index 2 is skipped and nothing
		/// changes.
		/// </summary>
		public void ResolutionUp()
		{
			if ((curResIndex < 0) && !GetCurRes())
			{
				return;
			}
			
			bool findNewRes = true;
			while ((curResIndex < (Screen.resolutions.Length - 1)) && findNewRes)
			{
				findNewRes = false;

				curResIndex++;
				Resolution potentialRes = Screen.resolutions[curResIndex];
				if ((potentialRes.width == curRes.width) && (potentialRes.height == curRes.height))
				{
					findNewRes = true;
					continue;
				}
				else
				{
					curRes = potentialRes;
					ApplyResolution();
				}
			}
						  
			RefreshResolution();
		}

		/// <summary>
		/// Mirror of ResolutionUp toward index 0, with the same skipping of equal sizes.
		/// </summary>
		public void ResolutionDown()
		{
			if ((curResIndex < 0) && !GetCurRes())
			{
				return;
			}
			
			bool findNewRes = true;
			while ((curResIndex > 0) && findNewRes)
			{
				findNewRes = false;

				curResIndex--;
				Resolution potentialRes = Screen.resolutions[curResIndex];
				if ((potentialRes.width == curRes.width) && (potentialRes.height == curRes.height))
				{
					findNewRes = true;
					continue;
				}
				else
				{
					curRes = potentialRes;
					ApplyResolution();
				}
			}
						  
			RefreshResolution();
		}

		/// <summary>
		/// Shows the cached curRes rather than reading the screen again, reading it from the engine
		/// only on first use.
		/// </summary>
		protected void RefreshResolution()
		{
			if ((curResIndex < 0) && !GetCurRes())
			{
				return;
			}
			textRef.text = curRes.width + "x" + curRes.height;
		}

		/// <summary>
		/// Uses fullscreen when OptionsManager is not windowed, and keeps the refresh rate of the
		/// chosen entry.
		/// </summary>
		public void ApplyResolution()
		{
			if (curResIndex >= 0)
			{
				Screen.SetResolution(curRes.width, curRes.height, !OptionsManager.Windowed, curRes.refreshRate);
			}
		}

		/// <summary>
		/// Reads the engine's quality level on first use, then steps up one level without wrapping.
		/// It applies and refreshes only when the level actually changes.
		/// </summary>
		public void QualityUp()
		{

			if (curQuality < 0)
			{
				curQuality = QualitySettings.GetQualityLevel();
			}
			if (curQuality < (QualitySettings.names.Length - 1))
			{
				curQuality++;

				ApplyQuality();
				RefreshQuality();
			}
		}

		/// <summary>
		/// Steps down one level and stops at level 0, without wrapping.
		/// </summary>
		public void QualityDown()
		{
			if (curQuality < 0)
			{
				curQuality = QualitySettings.GetQualityLevel();
			}
			if (curQuality > 0)
			{
				curQuality--;

				ApplyQuality();
				RefreshQuality();
			}
		}

		/// <summary>
		/// Shows the engine's name for the cached level, reading the level first if it has not been
		/// read yet.
		/// </summary>
		protected void RefreshQuality()
		{
			if (curQuality < 0)
			{
				curQuality = QualitySettings.GetQualityLevel();
			}
			textRef.text = QualitySettings.names[curQuality];
		}

		public void ApplyQuality()
		{
			if (curQuality >= 0)
			{
				QualitySettings.SetQualityLevel(curQuality);
			}
		}

		/// <summary>
		/// Advances the language enum and wraps to English after the last value before
		/// NumLanguages. The label is refreshed by the caller, SliderValueUp.
		/// </summary>
		public void NextLanguage()
		{
			if ((int)OptionsManager.LanguageChosen+1 < (int)OptionsManager.LocalizedLanguages.NumLanguages)
			{
				OptionsManager.LanguageChosen++;
			}
			else
			{
				OptionsManager.LanguageChosen = OptionsManager.LocalizedLanguages.English;
			}
		}

		/// <summary>
		/// Steps back through the language enum and wraps from index 0 to Russian.
		/// </summary>
		public void PrevLanguage()
		{
			if ((int)OptionsManager.LanguageChosen > 0)
			{
				OptionsManager.LanguageChosen--;
			}
			else
			{
				OptionsManager.LanguageChosen = OptionsManager.LocalizedLanguages.Russian;
			}
		}

		/// <summary>
		/// Does something only for customization items. For species, decks and wheel sets it picks
		/// a random index with Random.Range, whose int upper bound is exclusive. If that entry is
		/// locked it walks downward to the nearest unlocked one, stopping at 0.
		/// </summary>
		public void RandomizeOption()
		{
			if (ourOptionType != MenuItemTypes.Customization)
			{
				return;
			}
			
			if (ourCustomizationType == MenuItemCustomizationTypes.BirdSpecies)
			{
				BirbFactory.BirbDef[] speciesDefs = BirbFactory.BirbDefs;

				ourSliderCachedIndex = UnityEngine.Random.Range(0, speciesDefs.Length);

				while (!UnlocksManager.IsSpeciesUnlocked(speciesDefs[ourSliderCachedIndex].name))
				{
					ourSliderCachedIndex--;
					if (ourSliderCachedIndex <= 0)
					{
						ourSliderCachedIndex = 0;
						break;
					}
				}
			}
			else if (ourCustomizationType == MenuItemCustomizationTypes.Deck)
			{
				BirbFactory.BoardMainDef[] deckDefs = BirbFactory.BoardMains;

				ourSliderCachedIndex = UnityEngine.Random.Range(0, deckDefs.Length);

				while (!UnlocksManager.IsDeckUnlocked(deckDefs[ourSliderCachedIndex].name))
				{
					ourSliderCachedIndex--;
					if (ourSliderCachedIndex <= 0)
					{
						ourSliderCachedIndex = 0;
						break;
					}
				}
			}
			else if (ourCustomizationType == MenuItemCustomizationTypes.WheelSet)
			{
            
				BirbFactory.BoardWheelDef[] wheelDefs = BirbFactory.BoardWheels;

				ourSliderCachedIndex = UnityEngine.Random.Range(0, wheelDefs.Length);

				while (!UnlocksManager.IsWheelSetUnlocked(wheelDefs[ourSliderCachedIndex].name))
				{
					ourSliderCachedIndex--;
					if (ourSliderCachedIndex <= 0)
					{
						ourSliderCachedIndex = 0;
						break;
					}
				}
			}
			else
			{
				BirbDecorator player = ImportantStuff.PlayerSkateboard.Rider.OurDecorator;
				string[] clothesArray = null;
				// Chance in percent that the slot ends up empty; for hats it rises from 10 to 50
				// when the player's bird has a crest.
				float nothingProbability = 0.0f;
				switch (ourCustomizationType)
				{
				case MenuItemCustomizationTypes.BirdHat:
					clothesArray = BirbFactory.HatsClothes;
					nothingProbability = 10.0f; // percent
					if (player.HasCrest)
					{
						nothingProbability = 50.0f;
					}
					break;
				case MenuItemCustomizationTypes.BirdGlasses:
					clothesArray = BirbFactory.GlassesClothes;
					nothingProbability = 30.0f; // percent
					break;
				case MenuItemCustomizationTypes.BirdNeck:
					clothesArray = BirbFactory.NecksClothes;
					nothingProbability = 50.0f; // percent
					break;
				case MenuItemCustomizationTypes.BirdBelt:
					clothesArray = BirbFactory.BeltsClothes;
					nothingProbability = 60.0f; // percent
					break;
				case MenuItemCustomizationTypes.BirdBack:
					clothesArray = BirbFactory.BacksClothes;
					nothingProbability = 70.0f; // percent
					break;
				}

				// A roll of 0 to 100 at or under the chance gives "nothing". Otherwise a slot from
				// 1 to Length is picked and walked down past locked items. Example with glasses at
				// 30 and 4 items: a roll of 25 gives nothing, while a roll of 80 that picks a
				// locked 3 next to an unlocked 2 ends at 2, which is clothesArray[1].
				if (UnityEngine.Random.Range(0.0f, 100.0f) <= nothingProbability)
				{
					ourSliderCachedIndex = 0;
				}
				else
				{
					ourSliderCachedIndex = UnityEngine.Random.Range(1, clothesArray.Length + 1);

					while (ourSliderCachedIndex != 0)
					{
						if (UnlocksManager.IsClothingUnlocked(clothesArray[ourSliderCachedIndex - 1]))
						{
							break;
						}

						ourSliderCachedIndex--;
						if (ourSliderCachedIndex <= 0)
						{
							ourSliderCachedIndex = 0;
							break;
						}
					}
				}
			}

			ApplyCustomizationSetting();

			MakeDisplayMatchOption();
		}

		/// <summary>
		/// Turns the cached index into a def name and passes it to the matching setter on the
		/// player's bird or board decorator. For clothing, index 0 passes null, which clears that
		/// slot.
		/// </summary>
		protected void ApplyCustomizationSetting()
		{
			if (ourOptionType != MenuItemTypes.Customization)
			{
				return;
			}
			
			BirbDecorator playerDecorator = ImportantStuff.PlayerSkateboard.Rider.OurDecorator;
			BoardDecorator playerBoardDecorator = ImportantStuff.PlayerSkateboard.OurDecorator;

			if (ourCustomizationType == MenuItemCustomizationTypes.BirdSpecies)
			{
				BirbFactory.BirbDef[] skinDefs = BirbFactory.BirbDefs;
				playerDecorator.SetDefaultSkin(skinDefs[ourSliderCachedIndex].name);
			}
			else if (ourCustomizationType == MenuItemCustomizationTypes.Deck)
			{
				BirbFactory.BoardMainDef[] boardMains = BirbFactory.BoardMains;
				playerBoardDecorator.SetDefaultDeck(boardMains[ourSliderCachedIndex].name);
			}
			else if (ourCustomizationType == MenuItemCustomizationTypes.WheelSet)
			{
				BirbFactory.BoardWheelDef[] boardWheels = BirbFactory.BoardWheels;
				playerBoardDecorator.SetDefaultWheelSet(boardWheels[ourSliderCachedIndex].name);
			}
			else
			{
				string[] clothesArray = null;
				
				switch (ourCustomizationType)
				{
				case MenuItemCustomizationTypes.BirdHat:
					clothesArray = BirbFactory.HatsClothes;
					break;
				case MenuItemCustomizationTypes.BirdGlasses:
					clothesArray = BirbFactory.GlassesClothes;
					break;
				case MenuItemCustomizationTypes.BirdNeck:
					clothesArray = BirbFactory.NecksClothes;
					break;
				case MenuItemCustomizationTypes.BirdBelt:
					clothesArray = BirbFactory.BeltsClothes;
					break;
				case MenuItemCustomizationTypes.BirdBack:
					clothesArray = BirbFactory.BacksClothes;
					break;
				}

				// Stays null for index 0, so the setter below receives the empty selection.
				string newDef = null;
				if (ourSliderCachedIndex > 0)
				{
					newDef = clothesArray[ourSliderCachedIndex - 1];
				}

				switch (ourCustomizationType)
				{
				case MenuItemCustomizationTypes.BirdHat:
					playerDecorator.SetDefaultHat(newDef);
					break;
				case MenuItemCustomizationTypes.BirdGlasses:
					playerDecorator.SetDefaultGlasses(newDef);
					break;
				case MenuItemCustomizationTypes.BirdNeck:
					playerDecorator.SetDefaultNeck(newDef);
					break;
				case MenuItemCustomizationTypes.BirdBelt:
					playerDecorator.SetDefaultBelt(newDef);
					break;
				case MenuItemCustomizationTypes.BirdBack:
					playerDecorator.SetDefaultBack(newDef);
					break;
				}
			}
		}

		/// <summary>
		/// Explicit interface implementation that exposes this component's GameObject through
		/// IOptionMenuItem.
		/// </summary>
		GameObject IOptionMenuItem.gameObject
		{
			get
			{
				return this.gameObject;
			}
		}
	}
}
