/*
 * Shows the key, mouse or gamepad glyph bound to one named Rewired action on a single Image, with
 * a text label where the glyph alone is not enough. Update rebuilds the display through SetInput
 * while it is marked dirty: at start, after button glyphs are switched off in OptionsManager, and
 * when RewiredManager reports a change between joystick and non-joystick input. SetInput picks one
 * element map of the current controller kind and chooses a sprite and label for it. It then
 * resizes the image to the sprite's aspect ratio at its existing height. Until player 0 has an
 * active controller, the submit and cancel actions get a keyboard placeholder once.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using Rewired;

using Skatebirb.Managers;

namespace Skatebirb
{
	// Displays one button glyph and text button label (for things like controller sticks)
	public class BindingToButtonGraphic : MonoBehaviour
	{
		public TextMeshProUGUI buttonLabel;
		public Image buttonImage;

		public string inputName;

		/// <summary>
		/// Stays true until Update has called SetInput with a controller present, so the build is
		/// retried every frame until then.
		/// </summary>
		bool displayDirty = true;
		/// <summary>
		/// Lets the placeholder below be drawn at most once; a real build also clears it.
		/// </summary>
		bool displayNeedsInit = true;
		bool gamepadShown = false;

		private Vector3 StickLabelOffset = new Vector3(0, -8, 0);
		private const float StickLabelAlpha = 0.5f;

		void Update()
		{
			if (OptionsManager.DisableButtonGFX == true)
			{
				// Leaving the flag dirty makes the display rebuild as soon as the option is turned
				// back on.
				ClearInput();
				displayDirty = true;
				return;
			}

			// gamepadShown holds the kind the display was built for, so a switch between gamepad
			// and keyboard forces a rebuild.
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

				// Only submit and cancel get a placeholder; other actions stay blank until a
				// controller is active.
				buttonImage.enabled = (inputName == "UISubmit" || inputName == "UICancel");

				if (inputName == "UISubmit")
				{
					buttonImage.sprite = UIManager.GetInputSpriteByName("Blank Super Wide Key", UIManager.ButtonIconTypes.KBM);

					buttonLabel.text = "Enter";
				} else if (inputName == "UICancel")
				{
					buttonImage.sprite = UIManager.GetInputSpriteByName("Blank Square Key", UIManager.ButtonIconTypes.KBM);

					buttonLabel.text = "ESC";
				}

				UpdateGlyphSizeToSprite();

				displayNeedsInit = false;
			}
		}

		// Clears out current display back to blank
		public void ClearInput()
		{
			if (buttonLabel != null)
			{
				buttonLabel.alpha = 1f;
				buttonLabel.text = null;
			}
			if (buttonImage != null)
			{
				buttonImage.sprite = null;
				buttonImage.enabled = false;
			}
		}
		
		// Displays the glyph for the currently-mapped action (by the Rewired action name)
		public void SetInput(string newInputName)
		{
			if (buttonLabel == null || buttonImage == null)
				return;

			inputName = newInputName;

			ClearInput();

			buttonImage.enabled = true;
			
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

			// Find the control, making sure that it's the right type of control for the current controller
			ActionElementMap ourElementMap = null;
			var allMaps = new List<ActionElementMap>();
			RewiredManager.GetElementMapsWithActionOrOverride(player, inputName, true, allMaps);
			// Keeps maps of the current controller kind, which means joystick maps for a gamepad
			// and keyboard or mouse maps otherwise; if several match, the last one is shown.
			foreach (var elMap in allMaps)
			{
				if (typeIsJoystick == (elMap.controllerMap.controllerType == ControllerType.Joystick))
				{
					if (ourElementMap != null)
					{
						Debug.Log("WARNING: More than one valid element map present");
					}
					ourElementMap = elMap;
				}
			}

			if (ourElementMap == null)
			{
				Debug.Log("ERROR: Can't find anything mapped to '" + newInputName + "'");
				return;
			}

			if (typeIsJoystick)
			{
				// Get joystick glyph name
				if (activeController.templateCount > 0)
				{
					var validTemplate = activeController.Templates[0] as IControllerTemplate;

					var templateTargets = new List<ControllerTemplateElementTarget>();
					if (validTemplate.GetElementTargets(ourElementMap, templateTargets) > 0)
					{
						var template = templateTargets[0];

						buttonImage.sprite = UIManager.GetInputSpriteByName(template.descriptiveName, RewiredManager.GamepadGlyphTypeToUse);
					}
				}

				// The sprite is still null from ClearInput when there is no template, no target or
				// no sprite of that name, so the raw element name is used instead. For example,
				// 'Button 5' gives the unknown button glyph labelled '5', and a one-word name
				// gives '?'.
				if (buttonImage.sprite == null)
				{
					var splits = ourElementMap.elementIdentifierName.Split(' ');

					if (splits[0] == "Axis" && splits.Length > 1)
					{
						buttonImage.sprite = UIManager.GetInputSpriteByName("Unknown Axis", UIManager.ButtonIconTypes.KBM);
						buttonLabel.text = splits[1];
					}
					else if (splits[0] == "Button" && splits.Length > 1)
					{
						buttonImage.sprite = UIManager.GetInputSpriteByName("Unknown Button", UIManager.ButtonIconTypes.KBM);
						buttonLabel.text = splits[1];
					}
					else
					{
						buttonImage.sprite = UIManager.GetInputSpriteByName("Unknown Axis", UIManager.ButtonIconTypes.KBM);

						buttonLabel.text = "?";
					}
				}
			}
			else
			{
				string inputButton = ourElementMap.elementIdentifierName;

				// Mouse names are checked in order, so Mouse Button 3 is caught before the general
				// 'Mouse Button ' case and gets the middle button glyph; 'Mouse Button 4' instead
				// shows a blank mouse labelled '4'.
				if (inputButton == "Left Mouse Button" || inputButton == "Right Mouse Button")
				{
					buttonImage.sprite = UIManager.GetInputSpriteByName(inputButton, UIManager.ButtonIconTypes.KBM);
				}
				else if (inputButton == "Mouse Button 3")
				{
					buttonImage.sprite = UIManager.GetInputSpriteByName("Middle Mouse Button", UIManager.ButtonIconTypes.KBM);
				}
				else if (inputButton.Contains("Mouse Button "))
				{
					var splits = inputButton.Split(' ');
					var mouseButtonNum = int.Parse(splits[splits.Length - 1]);

					buttonImage.sprite = UIManager.GetInputSpriteByName("Blank Mouse", UIManager.ButtonIconTypes.KBM);

					buttonLabel.text = mouseButtonNum.ToString("n0");
				}
				else if (inputButton == "Mouse Horizontal")
				{
					buttonImage.sprite = UIManager.GetInputSpriteByName("Mouse X", UIManager.ButtonIconTypes.KBM);
				}
				else if (inputButton == "Mouse Vertical")
				{
					buttonImage.sprite = UIManager.GetInputSpriteByName("Mouse Y", UIManager.ButtonIconTypes.KBM);
				}
				else
				{
					// Any other name is treated as a key and becomes its own label, and the cap
					// width follows it. One character, Escape or a keypad key gets a square cap,
					// Tab and Keypad Enter a wide one, and longer names such as 'Left Shift' the
					// super wide one.
					buttonLabel.text = inputButton;

					if (inputButton.Length == 1)
					{
						buttonImage.sprite = UIManager.GetInputSpriteByName("Blank Square Key", UIManager.ButtonIconTypes.KBM);
					}
					else if (inputButton == "Escape" || inputButton == "ESC")
					{
						buttonImage.sprite = UIManager.GetInputSpriteByName("Blank Square Key", UIManager.ButtonIconTypes.KBM);

						buttonLabel.text = "ESC";
					}
					else if (inputButton == "Tab")
					{
						buttonImage.sprite = UIManager.GetInputSpriteByName("Blank Wide Key", UIManager.ButtonIconTypes.KBM);
					}
					else if (inputButton.Contains("Keypad "))
					{
						if (inputButton == "Keypad Enter")
						{
							buttonImage.sprite = UIManager.GetInputSpriteByName("Blank Wide Key", UIManager.ButtonIconTypes.KBM);
						}
						else
						{
							buttonImage.sprite = UIManager.GetInputSpriteByName("Blank Square Key", UIManager.ButtonIconTypes.KBM);
						}
					}
					else
					{
						buttonImage.sprite = UIManager.GetInputSpriteByName("Blank Super Wide Key", UIManager.ButtonIconTypes.KBM);
					}

				}

			}

			UpdateGlyphSizeToSprite();
		}

		private void UpdateGlyphSizeToSprite()
		{
			// Keep sprite scale to have width  relative to height
			var myHeight = buttonImage.rectTransform.rect.height;
			// The height is read before SetNativeSize replaces the size with the sprite's pixel
			// size, whose width over height then sets the new width: a 128 by 64 sprite in a 40
			// high slot becomes 80 by 40.
			buttonImage.SetNativeSize();
			var spriteWidthHeightRatio = buttonImage.rectTransform.sizeDelta.x / buttonImage.rectTransform.sizeDelta.y;

			buttonImage.rectTransform.sizeDelta = new Vector2(myHeight * spriteWidthHeightRatio, myHeight);
		}

	}
}
