/*
 * Checks input glyphs, distance-toggled signs, the holiday dressing and input blocking against a
 * running game. Each test gets its game from InLevel, drives it with script commands through Run
 * ("wait", "press", "hold", "axis", "console", "screen"), and then inspects scene objects located
 * with Find. The "screen" command returns text that the tests search for labels and object names.
 */
using System.Linq;
using Rewired;
using Skatebirb;
using Skatebirb.Managers;
using Skatebirb.Menus;
using Skatebirb.Util;
using TMPro;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using Icons = Skatebirb.Managers.UIManager.ButtonIconTypes;

namespace Game.Tests
{
    public class GlyphTests
    {
        /// <summary>
        /// The game started the host's way, with the level loaded through the console and the
        /// first-time options popup already seen.
        /// </summary>
        static TestGame InLevel(System.Action beforeLoad = null)
        {
            var game = new TestGame();
            OptionsManager.HasShownFirstOptions = true;
            game.Run("wait 1");
            // Runs once the game has started but before the level loads, so settings read at level
            // start, such as a forced holiday, are already in place.
            beforeLoad?.Invoke();
            game.Run("console LoadLevel bedroom_1", "wait 3");
            return game;
        }

        static T Find<T>(System.Func<T, bool> which) where T : Object
        {
            // Includes inactive objects, since many of the checked objects start hidden. Single
            // fails the test if no object or more than one object matches.
            return Object.FindObjectsOfType<T>(true).Single(which);
        }

        static BindingToButtonGraphic Glyph(string action)
        {
            return Find<BindingToButtonGraphic>(g => g.inputName == action);
        }

        static GameObject Named(string name)
        {
            return Find<GameObject>(o => o.name == name);
        }

        static Vector3 BoardPosition => ImportantStuff.PlayerSkateboard.Rider.transform.position;

        [Fact]
        public void TheOllieGlyphShowsTheBoundKeyThenThePadButtonOfTheLastUsedController()
        {
            using (var game = InLevel())
            {
                string screen = game.Run("screen");
                // The screen text lists each glyph's blank key art followed by its label, one per
                // indented line.
                Assert.Contains("inputs_ollie\n    (Blank Super Wide Key)\n    Space\n", screen);
                // A two-key binding appears as two square keys with a slash entry between them.
                Assert.Contains("(Blank Square Key)\n    A\n    (/)\n    (Blank Square Key)\n    D\n", screen);

                StandInDevices.LastActive = ControllerType.Joystick;
                // A short wait gives the glyphs a frame to notice the controller change.
                game.Run("wait 0.1");
                BindingToButtonGraphic ollie = Glyph("Ollie");
                // Assert.Same demands the very sprite instance from the pad set, and an empty
                // label shows that no key text is drawn over a pad button.
                Assert.Same(UIManager.GetInputSpriteByName("A", Icons.XboxOne), ollie.buttonImage.sprite);
                Assert.True(string.IsNullOrEmpty(ollie.buttonLabel.text));

                // a Switch pad swaps submit and cancel: the menu's submit glyph shows its B
                StandInDevices.GamepadName = "Nintendo Switch Pro Controller";
                // Opening the pause menu makes the UISubmit glyph active so its sprite can be
                // checked.
                game.Run("wait 1.5", "press Menu", "wait 0.5");
                UnityEngine.UI.Image submit = Glyph("UISubmit").buttonImage;
                Assert.True(submit.gameObject.activeInHierarchy);
                Assert.Same(UIManager.GetInputSpriteByName("B", Icons.NintendoSwitch), submit.sprite);
                // Checks that the two icon sets give different sprites here, so the Assert.Same
                // above cannot pass by accident.
                Assert.NotSame(UIManager.GetInputSpriteByName("B", Icons.XboxOne), submit.sprite);

                StandInDevices.LastActive = ControllerType.Keyboard;
                game.Run("wait 0.1");
                Assert.Equal("Return", Glyph("UISubmit").buttonLabel.text);
            }
        }

        [Fact]
        public void SignsNearTheRiderShowOrHideInsideTheirDistanceAndTurnBackOnlyPastTheSlosh()
        {
            using (var game = InLevel())
            {
                // Exactly one sign has an object to show when near and exactly one does not.
                // Single enforces both counts.
                EnableBasedOnDistanceToPlayer sign = Find<EnableBasedOnDistanceToPlayer>(s => s.enableIfCloseEnough != null);
                EnableBasedOnDistanceToPlayer keepOff = Find<EnableBasedOnDistanceToPlayer>(s => s.enableIfCloseEnough == null);
                // Places the sign along x relative to the rider, lets it update for 0.05 s, and
                // reports whether the object it switches is active.
                bool ActiveAt(EnableBasedOnDistanceToPlayer near, GameObject shown, float distance)
                {
                    near.transform.position = BoardPosition + new Vector3(distance, 0f, 0f);
                    game.Run("wait 0.05");
                    return shown.activeSelf;
                }
                bool ShownAt(float distance) => ActiveAt(sign, sign.enableIfCloseEnough, distance);
                bool StandsAt(float distance) => ActiveAt(keepOff, keepOff.disableIfCloseEnough, distance);
                // 3 metres near, 0.5 of slosh
                Assert.False(ShownAt(3.3f));
                Assert.True(ShownAt(2.9f));
                Assert.True(ShownAt(3.3f));
                Assert.False(ShownAt(3.6f));
                Assert.False(ShownAt(3.3f));
                Assert.True(ShownAt(0f));
                Assert.Contains("hint_nearby_sign", game.Run("screen"));

                // the keep off sign, the other way round: 2 metres near, 0.5 of slosh
                Assert.True(StandsAt(2.3f));
                Assert.False(StandsAt(1.9f));
                Assert.False(StandsAt(2.3f));
                Assert.True(StandsAt(2.6f));
                Assert.True(StandsAt(2.3f));
            }
        }

        [Fact]
        public void TheHolidayDressingFollowsAForcedHolidayOnceTheLevelReloads()
        {
            // Forcing the invalid holiday before the load means the level starts with its plain
            // dressing.
            using (var game = InLevel(() => UnlocksManager.ForceHoliday(UnlocksManager.HolidayUnlocks.Invalid)))
            {
                Assert.False(Named("Holiday Banner").activeSelf);
                Assert.True(Named("Plain Tree").activeSelf);

                // from the pause menu, the four page buttons held together open the cheat window
                game.Run("press Menu", "wait 1", "hold UINextGroup UIPrevGroup UINextPage UIPrevPage 0.2", "wait 1");
                CheatWindow cheats = Object.FindObjectOfType<CheatWindow>();
                // Each key is entered by selecting its keypad button and then submitting, because
                // the submit action acts on the selected object.
                foreach (char key in "12121212")
                {
                    UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(cheats.transform.Find("Keypad/Key " + key).gameObject);
                    game.Run("press UISubmit");
                }
                UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(cheats.transform.Find("Keypad/Key ENTER").gameObject);
                game.Run("press UISubmit");
                Assert.Equal("HOLIDAZE", cheats.transform.Find("Readout").GetComponent<TMP_Text>().text);

                // the dressing is chosen when the level starts, not before
                Assert.False(Named("Holiday Banner").activeSelf);
                // Closes the cheat window and goes through the pause menu steps that reload the
                // level. The final 4 s wait lets the new level start and choose its dressing.
                game.Run("press UICancel", "wait 1", "axis UIVertical -1", "press UISubmit", "wait 1", "press UISubmit", "wait 4");
                Assert.True(Named("Holiday Banner").activeSelf);
                Assert.True(Named("Holiday Tree").activeSelf);
                Assert.False(Named("Plain Tree").activeSelf);
                Assert.True(Named("Snow").activeSelf);
                Assert.Contains("holiday_banner_christmas", game.Run("screen"));
            }
        }

        [Fact]
        public void GameplayInputIsIgnoredWhileTheRemapperOrTheConsoleIsOpen()
        {
            using (var game = InLevel())
            {
                Vector3 start = BoardPosition;
                // as Options > Rebind does
                RewiredManager.ShowRemapper();
                // Both the push and the Menu press arrive while the remapper is open. The pause
                // window must not appear.
                game.Run("axis Pushing 1 1", "press Menu", "wait 0.5");
                Assert.True(RewiredManager.IsControlMapperOpen);
                Assert.DoesNotContain("[PauseWindow]", game.Run("screen"));
                RewiredManager.HideRemapper();
                Assert.False(RewiredManager.IsControlMapperOpen);

                // the console stays open in the level only with its key (the host's -devconsole)
                ReflexCLI.Settings.OpenConsoleKey = KeyCode.BackQuote;
                Assert.Equal("hi\n", game.Run("console Echo hi"));
                game.Run("axis Pushing 1 1", "press Menu", "wait 0.5");
                Assert.True(RewiredManager.IsConsoleOpen);
                Assert.DoesNotContain("[PauseWindow]", game.Run("screen"));
                // The push sent while the console was open moved the board by less than 0.05.
                Assert.True(Vector3.Distance(start, BoardPosition) < 0.05f);

                // Holds Escape for one short wait and then releases it, which closes the console,
                // so the next push moves the board more than 1.
                InputDevice.SetKey(KeyCode.Escape, true);
                game.Run("wait 0.05");
                InputDevice.SetKey(KeyCode.Escape, false);
                game.Run("axis Pushing 1 1");
                Assert.False(RewiredManager.IsConsoleOpen);
                Assert.True(Vector3.Distance(start, BoardPosition) > 1f);
            }
        }
    }
}
