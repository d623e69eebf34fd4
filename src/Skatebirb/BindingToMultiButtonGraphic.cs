/*
 * Shows the bindings of one named Rewired action as a row of glyph slots, each an Image with a
 * paired label, optionally joined by separators, framed by a surround and named by a localized
 * label. Update decides when to rebuild exactly as the single-glyph version does: on first run,
 * after glyphs are re-enabled in OptionsManager, and on a switch between joystick and non-joystick
 * input. SetInput fills slots from index 0 in binding order, then sizes each active glyph to its
 * sprite's aspect ratio and widens the surround to fit. Slots are shown and hidden by activating
 * their GameObjects, and the sizing steps treat the first inactive slot as the end of the row.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using I2.Loc;
using Rewired;
using Skatebirb.Managers;

namespace Skatebirb
{
	// Displays one or more button glyphs, with labels (for things like mixed controller sticks and KBM mouse movement glyphs)
	// Only capable of showing inputs for one action at a time
	public class BindingToMultiButtonGraphic : MonoBehaviour
	{
		/// <summary>
		/// Labels and images pair up by index; Update and SetInput do nothing unless both arrays
		/// exist and have the same length.
		/// </summary>
		public TextMeshProUGUI[] buttonLabels;
		public Image[] buttonImages;

		/// <summary>
		/// Separator i-1 sits between glyph i-1 and glyph i, so a row of n glyphs uses up to n-1
		/// separators.
		/// </summary>
		[Tooltip("(optional) if you put separators between your button glyphs, like axis arrows or slashes, this will enable them as needed")]
		public Image[] buttonSeparators;
		[Tooltip("(optional) if this is non-NULL, we'll use it to display the localized name of this binding")]
		public Localize bindingLabel;
		[Tooltip("(optionall) if non-null, this will be resized width-wise to fit however many glyphs + dividers are shown")]
		public RectTransform buttonSurround;

		[Tooltip("The ReWired Action name to display the bindings for")]
		public string inputName;
		[Tooltip("Only show the first found binding per action")]
		public bool onlyShowOne;

		/// <summary>
		/// Stays true until Update has called SetInput with player 0 and an active controller
		/// present; displayNeedsInit limits the placeholder below to one drawing.
		/// </summary>
		bool displayDirty = true;
		bool displayNeedsInit = true;
		bool gamepadShown = false;

		private Vector3 StickLabelOffset = new Vector3(0, -8, 0);
		private const float StickLabelAlpha = 0.5f;

		private void Start()
		{
			// Hides every slot and separator so nothing shows before the first build.
			ClearInput();
		}

		void Update()
		{
			if (buttonLabels == null || buttonImages == null || buttonLabels.Length != buttonImages.Length)
				return;

			if (OptionsManager.DisableButtonGFX == true)
			{
				ClearInput();
				displayDirty = true;
				return;
			}

			if (gamepadShown != (RewiredManager.LastUsedControllerType == ControllerType.Joystick))
			{
				displayDirty = true;
			}

			if (displayDirty == true && ReInput.players.GetPlayer(0) != null && ReInput.players.GetPlayer(0).controllers.GetLastActiveController() != null)
			{
				SetInput(inputName);
				gamepadShown = (RewiredManager.LastUsedControllerType == ControllerType.Joystick);
				displayDirty = false;
				displayNeedsInit = false;
			}

			if (displayDirty && displayNeedsInit)
			{
				ClearInput();
				
				// This placeholder is drawn before any controller exists: slot 0 shows Enter for
				// submit or ESC for cancel, and other actions stay empty.
				if (inputName == "UISubmit")
				{
					buttonImages[0].gameObject.SetActive(true);

					buttonImages[0].sprite = UIManager.GetInputSpriteByName("Blank Super Wide Key", UIManager.ButtonIconTypes.KBM);

					buttonLabels[0].text = "Enter";

					for (int i = 1; i < buttonImages.Length; ++i)
						buttonImages[i].gameObject.SetActive(false);
				}
				else if (inputName == "UICancel")
				{
					buttonImages[0].gameObject.SetActive(true);

					buttonImages[0].sprite = UIManager.GetInputSpriteByName("Blank Square Key", UIManager.ButtonIconTypes.KBM);

					buttonLabels[0].text = "ESC";

					for (int i = 1; i < buttonImages.Length; ++i)
						buttonImages[i].gameObject.SetActive(false);
				}

				UpdateGlyphSizesToSprites();

				displayNeedsInit = false;
			}
		}

		// Clears out current display back to blank
		public void ClearInput()
		{
			// Walks the image count and indexes labels with it, relying on the equal-length check.
			for (int i = 0; i < buttonImages.Length; ++i)
			{
				buttonLabels[i].alpha = 1f;
				buttonLabels[i].text = null;
				buttonImages[i].sprite = null;
				buttonImages[i].gameObject.SetActive(false);
			}

			for (int i = 0; i < buttonSeparators.Length; ++i)
			{
				buttonSeparators[i].gameObject.SetActive(false);
			}
		}
		
		// Displays the glyph for the currently-mapped action (by the Rewired action name)
		public void SetInput(string newInputName)
		{
			// Has to have a button label for every button image
			if (buttonLabels == null || buttonImages == null || buttonLabels.Length != buttonImages.Length)
			{
				return;
			}

			inputName = newInputName;
			ClearInput();
			
			var player = ReInput.players.GetPlayer(0);
			if (player == null)
			{
				Debug.Log("ERROR: Can't display InputAction without a player 0");
				return;
			}

			var activeController = player.controllers.GetLastActiveController();
			if (activeController == null)
			{
				Debug.Log("ERROR: Can't display InputAction without an active controller");
				return;
			}

			bool typeIsJoystick = (RewiredManager.LastUsedControllerType == ControllerType.Joystick);

			// Unlike the single-glyph version, every matching map is kept, in the order the lookup
			// returned them.
			var ourElementMaps = new List<ActionElementMap>();

			// Find the control, making sure that it's the right type of control for the current controller
			var allMaps = new List<ActionElementMap>();
			RewiredManager.GetElementMapsWithActionOrOverride(player, inputName, true, allMaps);
			foreach (var elMap in allMaps)
			{
				if (typeIsJoystick == (elMap.controllerMap.controllerType == ControllerType.Joystick))
				{
					ourElementMaps.Add(elMap);
				}
			}

			if (ourElementMaps.Count == 0)
			{
				Debug.Log("ERROR: Can't find anything mapped to '" + newInputName + "'");
				return;
			}

			int eleMapIdx = 0;
			foreach (var oneElementMap in ourElementMaps)
			{
				// Bindings beyond the number of slots are dropped.
				if (eleMapIdx >= buttonImages.Length)
					break;

				var curButtonLabel = buttonLabels[eleMapIdx];
				var curButtonImage = buttonImages[eleMapIdx];

				curButtonImage.gameObject.SetActive(true);

				// Enable separators
				if (eleMapIdx > 0 && buttonSeparators != null && buttonSeparators.Length >= eleMapIdx)
				{
					// Needs the separator at eleMapIdx-1 to exist. With three glyphs and two
					// separators, glyph 1 shows separator 0 and glyph 2 shows separator 1; with
					// only one separator, glyph 2 gets none.
					buttonSeparators[eleMapIdx - 1].gameObject.SetActive(true);
				}

				if (typeIsJoystick)
				{
					// Get joystick glyph name
					if (activeController.templateCount > 0)
					{
						var validTemplate = activeController.Templates[0] as IControllerTemplate;

						var templateTargets = new List<ControllerTemplateElementTarget>();
						if (validTemplate.GetElementTargets(oneElementMap, templateTargets) > 0)
						{
							var template = templateTargets[0];

							curButtonImage.sprite = UIManager.GetInputSpriteByName(template.descriptiveName, RewiredManager.GamepadGlyphTypeToUse);
						}
					}

					// Each slot's sprite was nulled by ClearInput, so null here means the template
					// gave no sprite and the element name is used instead: 'Axis 3' gives the
					// unknown axis glyph labelled '3'.
					if (curButtonImage.sprite == null)
					{
						var splits = oneElementMap.elementIdentifierName.Split(' ');

						if (splits[0] == "Axis" && splits.Length > 1)
						{
							curButtonImage.sprite = UIManager.GetInputSpriteByName("Unknown Axis", UIManager.ButtonIconTypes.KBM);
							curButtonLabel.text = splits[1];
						}
						else if (splits[0] == "Button" && splits.Length > 1)
						{
							curButtonImage.sprite = UIManager.GetInputSpriteByName("Unknown Button", UIManager.ButtonIconTypes.KBM);
							curButtonLabel.text = splits[1];
						}
						else
						{
							curButtonImage.sprite = UIManager.GetInputSpriteByName("Unknown Axis", UIManager.ButtonIconTypes.KBM);

							curButtonLabel.text = "?";
						}
					}
				}
				else
				{
					string inputButton = oneElementMap.elementIdentifierName;

					// Mouse Button 3 is caught before the general case and gets the middle button
					// glyph; other numbers show a blank mouse labelled with the number.
					if (inputButton == "Left Mouse Button" || inputButton == "Right Mouse Button")
					{
						curButtonImage.sprite = UIManager.GetInputSpriteByName(inputButton, UIManager.ButtonIconTypes.KBM);
					}
					else if (inputButton == "Mouse Button 3")
					{
						curButtonImage.sprite = UIManager.GetInputSpriteByName("Middle Mouse Button", UIManager.ButtonIconTypes.KBM);
					}
					else if (inputButton.Contains("Mouse Button "))
					{
						var splits = inputButton.Split(' ');
						var mouseButtonNum = int.Parse(splits[splits.Length - 1]);

						curButtonImage.sprite = UIManager.GetInputSpriteByName("Blank Mouse", UIManager.ButtonIconTypes.KBM);

						curButtonLabel.text = mouseButtonNum.ToString("n0");
					}
					else if (inputButton == "Mouse Horizontal")
					{
						curButtonImage.sprite = UIManager.GetInputSpriteByName("Mouse X", UIManager.ButtonIconTypes.KBM);
					}
					else if (inputButton == "Mouse Vertical")
					{
						curButtonImage.sprite = UIManager.GetInputSpriteByName("Mouse Y", UIManager.ButtonIconTypes.KBM);
					}
					else
					{
						// Other names are keys labelled with their own name, with square, wide or
						// super wide caps chosen as in the single-glyph version.
						curButtonLabel.text = inputButton;

						if (inputButton.Length == 1)
						{
							curButtonImage.sprite = UIManager.GetInputSpriteByName("Blank Square Key", UIManager.ButtonIconTypes.KBM);
						}
						else if (inputButton == "Escape" || inputButton == "ESC")
						{
							curButtonImage.sprite = UIManager.GetInputSpriteByName("Blank Square Key", UIManager.ButtonIconTypes.KBM);

							curButtonLabel.text = "ESC";
						}
						else if (inputButton == "Tab")
						{
							curButtonImage.sprite = UIManager.GetInputSpriteByName("Blank Wide Key", UIManager.ButtonIconTypes.KBM);
						}
						else if (inputButton.Contains("Keypad "))
						{
							if (inputButton == "Keypad Enter")
							{
								curButtonImage.sprite = UIManager.GetInputSpriteByName("Blank Wide Key", UIManager.ButtonIconTypes.KBM);
							}
							else
							{
								curButtonImage.sprite = UIManager.GetInputSpriteByName("Blank Square Key", UIManager.ButtonIconTypes.KBM);
							}
						}
						else
						{
							curButtonImage.sprite = UIManager.GetInputSpriteByName("Blank Super Wide Key", UIManager.ButtonIconTypes.KBM);
						}

					}

				}

				++eleMapIdx;

				// With onlyShowOne only slot 0 is filled, and no separator is shown.
				if (onlyShowOne)
					break;
			}

			// Sizing runs before the width sum, which reads the glyph widths it sets.
			UpdateGlyphSizesToSprites();
			UpdateGlyphContainerWidth();

			if (bindingLabel != null)
			{
				// The localized label is set only after a successful build; the early returns
				// above leave its previous term in place.
				bindingLabel.SetTerm(RewiredManager.GetInputLocIDByName(inputName));
			}
		}

		private void UpdateGlyphSizesToSprites()
		{
			foreach (var buttonImage in buttonImages)
			{
				// Stops at the first inactive slot, which assumes active slots run without gaps
				// from index 0, as SetInput and the placeholder arrange.
				if (buttonImage.gameObject.activeSelf == false)
					break;

				var myHeight = buttonImage.rectTransform.rect.height;
				// Height is read before SetNativeSize so the glyph keeps its slot height and takes
				// the sprite's width-to-height ratio.
				buttonImage.SetNativeSize();
				var spriteWidthHeightRatio = buttonImage.rectTransform.sizeDelta.x / buttonImage.rectTransform.sizeDelta.y;

				buttonImage.rectTransform.sizeDelta = new Vector2(myHeight * spriteWidthHeightRatio, myHeight);
			}
		}

		private void UpdateGlyphContainerWidth()
		{
			// Button surround shouldn't resize if there's no target rect transform
			if (buttonSurround == null)
				return;

			var glyphTotalWidth = 0f;
			for (int i = 0; i < buttonImages.Length; ++i)
			{
				var bim = buttonImages[i];
				if (bim.gameObject.activeSelf == false)
					break;

				// Sums each active glyph and the separator before it: glyphs 80 and 40 wide with a
				// 10 wide separator give 130.
				glyphTotalWidth += bim.rectTransform.sizeDelta.x;

				if (i > 0 && buttonSeparators != null && buttonSeparators.Length >= i)
				{
					var sep = buttonSeparators[i - 1];

					glyphTotalWidth += sep.rectTransform.sizeDelta.x;
				}

			}

			// Only the width changes; the surround keeps its height.
			var buttonSkinnerSizeDelta = buttonSurround.sizeDelta;

			buttonSkinnerSizeDelta.x = glyphTotalWidth;

			buttonSurround.sizeDelta = buttonSkinnerSizeDelta;
		}

	}
}
