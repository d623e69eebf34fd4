using I2.Loc;
using Skatebirb;
using Skatebirb.Managers;
using Skatebirb.Menus;
using Skatebirb.Util;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// The input glyph sprites UIManager looks up by name, the level's HUD glyphs (Ollie's key,
    /// Steering's keys, the menu's submit and cancel, shown in or out of menus) and one object of
    /// each condition-driven component with its conditions set.
    /// </summary>
    public static partial class Scenes
    {
        /// <summary>
        /// Where the sign that shows near the rider stands, how near is near, and the slosh before
        /// it hides again.
        /// </summary>
        public static readonly Vector3 NearbySignPosition = new Vector3(0f, 0f, 6f);
        public const float NearbySignDistance = 3f, NearbySignSlosh = 0.5f;

        /// <summary>
        /// The keyboard and mouse glyphs: blank key caps the label is written on, and the mouse's.
        /// </summary>
        static Sprite[] KeyboardGlyphs()
        {
            return new[]
            {
                Glyph("Blank Square Key", 32), Glyph("Blank Wide Key", 64), Glyph("Blank Super Wide Key", 96),
                Glyph("Blank Mouse", 32), Glyph("Left Mouse Button", 32), Glyph("Right Mouse Button", 32),
                Glyph("Middle Mouse Button", 32), Glyph("Mouse X", 32), Glyph("Mouse Y", 32),
                Glyph("Unknown Axis", 32), Glyph("Unknown Button", 32),
            };
        }

        /// <summary>
        /// One gamepad's glyphs, named by the gamepad template's elements.
        /// </summary>
        static Sprite[] GamepadGlyphs()
        {
            string[] names =
            {
                "A", "B", "X", "Y", "Start", "Back", "Left Shoulder", "Right Shoulder", "Left Trigger", "Right Trigger",
                "Left Stick X", "Left Stick Y", "Right Stick X", "Right Stick Y", "Left Stick Button", "Right Stick Button",
                "D-Pad Up", "D-Pad Down", "D-Pad Left", "D-Pad Right",
            };
            var sprites = new Sprite[names.Length];
            for (int i = 0; i < names.Length; i++)
            {
                sprites[i] = Glyph(names[i], 32);
            }
            return sprites;
        }

        static Sprite Glyph(string name, int width)
        {
            return Sprite.Create(new Texture2D(width, 32) { name = name }, new Rect(0f, 0f, width, 32f), new Vector2(0.5f, 0.5f));
        }

        static partial void LevelGlyphs(string scene)
        {
            if (UICanvas == null)
            {
                return;
            }
            GameObject hud = Ui("HUD Glyphs", UICanvas.gameObject);
            GameObject controls = Ui("Controls", hud);
            ButtonGlyph(controls, "Ollie");
            MultiGlyph(controls, "Steering", 2);
            // the look hint: the right stick's glyph on a pad, the mouse's on the keyboard
            GameObject lookHint = Ui("Look Hint", controls);
            Label(lookHint, "Caption", "hint_look");
            GameObject stickGlyph = Ui("Stick Glyph", lookHint);
            stickGlyph.AddComponent<Image>().sprite = NamedSprite("Right Stick");
            GameObject mouseGlyph = Ui("Mouse Glyph", lookHint);
            mouseGlyph.AddComponent<Image>().sprite = NamedSprite("Mouse");
            lookHint.AddComponent<EnableForGamepadOrKeyboard>()
                .Set("enableForGamepad", stickGlyph)
                .Set("enableForKB", mouseGlyph);
            GameObject menuControls = Ui("Menu Controls", hud);
            ButtonGlyph(menuControls, "UISubmit");
            ButtonGlyph(menuControls, "UICancel");
            hud.AddComponent<EnableBasedOnMenuState>()
                .Set("enableInMenu", new[] { menuControls })
                .Set("enableOutOfMenu", new[] { controls })
                .Set("enableIfVisible", new GameObject[0]);

            GameObject signs = Build.Object("Signs");
            GameObject objects = Build.Object("Conditional Objects");

            // a hint on the HUD while the rider is near the sign
            GameObject nearbyHint = Ui("Nearby Hint", UICanvas.gameObject);
            Label(nearbyHint, "Label", "hint_nearby_sign");
            EnableBasedOnDistanceToPlayer nearby = Build.Component<EnableBasedOnDistanceToPlayer>("Nearby Sign", signs);
            nearby.transform.position = NearbySignPosition;
            nearby.closeEnough = NearbySignDistance;
            nearby.betweenSlosh = NearbySignSlosh;
            nearby.enableIfCloseEnough = nearbyHint;

            // a "keep off" sign beside the run-up that hides while the rider is near
            EnableBasedOnDistanceToPlayer keepOff = Build.Component<EnableBasedOnDistanceToPlayer>("Keep Off Sign", signs);
            keepOff.transform.position = new Vector3(-1.5f, 0f, 4f);
            keepOff.closeEnough = 2f;
            keepOff.betweenSlosh = 0.5f;
            keepOff.disableIfCloseEnough = Build.Object("Keep Off", keepOff.gameObject);

            // holiday dressing: a banner on the HUD and a tree in the room, or the plain tree
            GameObject banner = Ui("Holiday Banner", UICanvas.gameObject);
            Label(banner, "Label", "holiday_banner_christmas");
            GameObject tree = Build.Object("Holiday Tree", objects);
            GameObject plainTree = Build.Object("Plain Tree", objects);
            Build.Object("Holiday", objects).AddComponent<EnableBasedOnHoliday>()
                .Set("enableIfMonth", new[] { banner, tree })
                .Set("disableIfMonth", new[] { plainTree })
                .Set("targetHoliday", UnlocksManager.HolidayUnlocks.Christmas);
            GameObject snow = Build.Object("Snow", objects);
            Build.Object("Snow Follows Tree", objects).AddComponent<ActivateOnOtherActivated>()
                .Set("objectToActivate", snow)
                .Set("objectToCheck", tree);

            GameObject keyboardPoster = Build.Object("Keyboard Controls Poster", objects);
            Build.Object("Platform", objects).AddComponent<EnableBasedOnPlatform>()
                .Set("enableForPlatform", new[] { keyboardPoster })
                .Set("onDesktop", true);

            GameObject doorOpen = Build.Object("Rooftop Door Open", objects);
            GameObject doorShut = Build.Object("Rooftop Door Shut", objects);
            Build.Object("Rooftop Door", objects).AddComponent<EnableBasedOnAchievement>()
                .Set("enableIfAchieved", new[] { doorOpen })
                .Set("disableIfAchieved", new[] { doorShut })
                .Set("achievementToWatch", UnlocksManager.BirbAchievements.ReachedRooftop);

            GameObject kiosk = Build.Object("Kiosk", objects);
            GameObject kioskLocked = Build.Object("Kiosk Locked Sign", kiosk);
            kiosk.AddComponent<Button>().interactable = false;
            kiosk.AddComponent<ActivateWhenButtonIsInteractable>().Set("element", kioskLocked).Set("deactivate", true);

            Build.Object("Photo", objects).AddComponent<ActivateIfBirbOrDude>()
                .Set("activateOnBirb", Build.Object("Birb Photo", objects))
                .Set("activateOnDude", Build.Object("Dude Photo", objects));

            GameObject[] snacks = { Build.Object("Snack Pizza", objects), Build.Object("Snack Chips", objects), Build.Object("Snack Seeds", objects) };
            Build.Object("Snacks", objects).AddComponent<EnableOneAtRandom>().Set("enableSet", snacks);
            // EnableForSpecificLevel is the loading screen's (it follows the scene being loaded).
        }

        /// <summary>
        /// A caption, then the key cap with the bound key's name written on it.
        /// </summary>
        static BindingToButtonGraphic ButtonGlyph(GameObject parent, string action)
        {
            GameObject item = Ui(action + " Glyph", parent);
            Label(item, "Caption", RewiredManager.GetInputLocIDByName(action));
            Image image = Ui("Key", item).AddComponent<Image>();
            image.rectTransform.sizeDelta = new Vector2(32f, 32f);
            BindingToButtonGraphic glyph = item.AddComponent<BindingToButtonGraphic>();
            glyph.buttonImage = image;
            glyph.buttonLabel = (TextMeshProUGUI)Text(item, "Label", "");
            glyph.inputName = action;
            return glyph;
        }

        /// <summary>
        /// The action's name, then one key cap a binding (label written on it), a separator
        /// between each two, in a surround sized to fit.
        /// </summary>
        static BindingToMultiButtonGraphic MultiGlyph(GameObject parent, string action, int slots)
        {
            GameObject item = Ui(action + " Glyphs", parent);
            Localize caption = Label(item, "Caption", null);
            GameObject surround = Ui("Surround", item);
            var images = new Image[slots];
            var labels = new TextMeshProUGUI[slots];
            var separators = new Image[slots - 1];
            for (int i = 0; i < slots; i++)
            {
                if (i > 0)
                {
                    separators[i - 1] = Ui("Separator " + i, surround).AddComponent<Image>();
                    separators[i - 1].sprite = NamedSprite("/");
                    separators[i - 1].rectTransform.sizeDelta = new Vector2(8f, 32f);
                }
                images[i] = Ui("Key " + (i + 1), surround).AddComponent<Image>();
                images[i].rectTransform.sizeDelta = new Vector2(32f, 32f);
                labels[i] = (TextMeshProUGUI)Text(images[i].gameObject, "Label", "");
            }
            BindingToMultiButtonGraphic glyphs = item.AddComponent<BindingToMultiButtonGraphic>();
            glyphs.buttonImages = images;
            glyphs.buttonLabels = labels;
            glyphs.buttonSeparators = separators;
            glyphs.bindingLabel = caption;
            glyphs.buttonSurround = (RectTransform)surround.transform;
            glyphs.inputName = action;
            return glyphs;
        }
    }
}
