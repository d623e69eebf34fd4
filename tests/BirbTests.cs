/*
 * Drives a running game through TestGame scripts to check the rider's customisation and the
 * petting window. Each test loads bedroom_1 through the console, then sends input lines or calls
 * menu items directly, and reads the results back from the rider's decorator. Private decorator
 * fields are read by reflection through Field, so renaming skinName, curClothing or clothingNames
 * breaks these tests at run time rather than at compile time. One test restarts the game to show
 * the choices survive, and another seeds its own save folder before start.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Skatebirb.Birbs;
using Skatebirb.Managers;
using Skatebirb.Menus;
using Skatebirb.Util;
using TMPro;
using UnityEngine;
using Xunit;
using Slots = Skatebirb.Birbs.BirbDecorator.ClothingSlots;

namespace Game.Tests
{
    public class BirbTests
    {
        /// <summary>
        /// Loads the first level through the console, the first-time options popup already seen.
        /// </summary>
        static TestGame InLevel(TestGame game)
        {
            // Set before the level loads, so no first-time options popup opens over the level.
            OptionsManager.HasShownFirstOptions = true;
            game.Run("wait 1", "console LoadLevel bedroom_1", "wait 3");
            return game;
        }

        /// <summary>
        /// Opens the pause menu and clicks the item that many rows down (2 Customize, 3 Pet the Birb).
        /// </summary>
        static string[] FromPause(int row)
        {
            // Rows count down from the first item. For example, FromPause(2) yields eight lines:
            // the Menu press and its wait, two UIVertical -1 steps each with a 0.1 s wait, then
            // UISubmit and a 0.5 s wait.
            var lines = new List<string> { "press Menu", "wait 0.3" };
            for (int i = 0; i < row; i++)
            {
                lines.AddRange(new[] { "axis UIVertical -1", "wait 0.1" });
            }
            lines.AddRange(new[] { "press UISubmit", "wait 0.5" });
            return lines.ToArray();
        }

        /// <summary>
        /// This is an expression body, so it is read afresh on each use and names the restarted
        /// game's rider after Restart.
        /// </summary>
        static BirbDecorator Rider => ImportantStuff.PlayerSkateboard.Rider.OurDecorator;

        static T Field<T>(object target, string name)
        {
            // Only fields declared on the runtime type itself are found, because GetField does not
            // return private fields of base classes. A wrong name gives a null FieldInfo and a
            // NullReferenceException; a wrong T gives an InvalidCastException.
            return (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
        }

        static string Skin => Field<string>(Rider, "skinName");

        /// <summary>
        /// The piece worn in the slot: its name, and the bone it hangs from.
        /// </summary>
        static (string name, string bone) Worn(Slots slot)
        {
            // The slot's enum value indexes both curClothing and clothingNames, so both arrays
            // must follow the enum's order.
            BirbClothing piece = Field<BirbClothing[]>(Rider, "curClothing")[(int)slot];
            // The bone is the parent transform's name, so an unworn piece always gives a null
            // bone.
            return (Field<string[]>(Rider, "clothingNames")[(int)slot], piece == null ? null : piece.transform.parent.name);
        }

        static SliderOptionMenuItem Slider(string key)
        {
            // Single throws unless exactly one slider is named key plus _TEXTSLIDER, so the window
            // must be open with one copy of each slider.
            return Object.FindObjectsOfType<SliderOptionMenuItem>().Single(s => s.name == key + "_TEXTSLIDER");
        }

        static string Shows(SliderOptionMenuItem slider)
        {
            return slider.transform.Find("Value").GetComponent<TMP_Text>().text;
        }

        [Fact]
        public void AStepOfTheSpeciesAndTheHatIsWornAgainAtTheNextStart()
        {
            using (var game = InLevel(new TestGame()))
            {
                Assert.Equal("Pink", Skin);
                Assert.Equal((null, null), Worn(Slots.Hat));

                // Row 2 of the pause menu is Customize. It is opened here by real input rather
                // than by ShowCreateABirbWindow.
                game.Run(FromPause(2));
                Assert.True(UIManager.IsShowingCreateABirb());
                // species: Pink > (cockatiel is locked) barn owl; then three rows down to the hat
                game.Run("axis UIHorizontal 1", "wait 0.1", "press UISubmit", "wait 0.1");
                // Submitting on the hat row puts on the beanie, as the Worn check below shows.
                game.Run("axis UIVertical -1", "wait 0.1", "axis UIVertical -1", "wait 0.1", "axis UIVertical -1", "wait 0.1", "press UISubmit", "wait 0.1");
                Assert.Contains("option_bird_species < species_barn owl_name >", game.Run("screen"));
                Assert.Equal("barn owl", Skin);
                Assert.Equal(BirbFactory.BirbBodyType.Owl, Rider.CurBodyType);
                Assert.Equal(("beanie", "head"), Worn(Slots.Hat));
                // Same checks identity: the beanie's parent must be the head bone inside the
                // current animator, not just some transform named head.
                Assert.Same(Rider.CurAnimator.transform.FindChildRecursive("head"), Field<BirbClothing[]>(Rider, "curClothing")[(int)Slots.Hat].transform.parent);

                // back out to the game and let the save be written
                game.Run("press UICancel", "wait 0.5", "press UICancel", "wait 16");
                // This shows the two UICancel presses closed both Customize and the pause menu.
                Assert.False(UIManager.IsGameplayObstructed());

                // The checks below pass only if the skin and hat were read back from what the
                // first session stored.
                using (var again = InLevel(game.Restart()))
                {
                    Assert.Equal("barn owl", Skin);
                    Assert.Equal(("beanie", "head"), Worn(Slots.Hat));
                    Assert.Equal("Owl Body", Rider.CurAnimator.name);
                    Assert.Equal("plain deck", ImportantStuff.PlayerSkateboard.OurDecorator.DefaultDeck);
                }
            }
        }

        [Fact]
        public void SlidersWrapAroundOverUnlockedItemsOnly()
        {
            using (var game = InLevel(new TestGame()))
            {
                UIManager.ShowCreateABirbWindow();
                game.Run("wait 1");
                SliderOptionMenuItem hat = Slider("bird_hat");
                var shown = new List<string>();
                // Three hat choices make a ring, so four steps up show beanie, top hat, empty,
                // then beanie again.
                for (int i = 0; i < 4; i++)
                {
                    hat.SliderValueUp();
                    shown.Add(Shows(hat));
                }
                Assert.Equal(new[] { "clothes_beanie_name", "clothes_top hat_name", "selection_empty", "clothes_beanie_name" }, shown);
                // Moving the slider changes the rider at once: stopping on beanie wears it.
                Assert.Equal("beanie", Worn(Slots.Hat).name);
                shown.Clear();
                for (int i = 0; i < 3; i++)
                {
                    hat.SliderValueDown();
                    shown.Add(Shows(hat));
                }
                Assert.Equal(new[] { "selection_empty", "clothes_top hat_name", "clothes_beanie_name" }, shown);

                // down from the first species wraps to the last; up from the last back to Pink
                SliderOptionMenuItem species = Slider("bird_species");
                // With cockatiel locked, only Pink and barn owl are in the species ring, so one
                // step either way swaps them.
                species.SliderValueDown();
                Assert.Equal("barn owl", Skin);
                species.SliderValueUp();
                Assert.Equal("Pink", Skin);

                // the locked deck is stepped over; once unlocked it is stepped on
                SliderOptionMenuItem deck = Slider("bird_skateboard");
                deck.SliderValueUp();
                Assert.Equal("skateboards_maple deck", Shows(deck));
                // Unlocking takes effect at once: the next step down from maple stops on checkered
                // deck instead of passing over it.
                UnlocksManager.UnlockGroup("Bedroom Deck", false);
                deck.SliderValueDown();
                Assert.Equal("skateboards_checkered deck", Shows(deck));
                // The choice is saved straight away under skateboard_slots__Deck and applied as
                // the board's first material. Both use the name without the skateboards_ label
                // prefix.
                Assert.Equal("checkered deck", PersistenceManager.LoadString("skateboard_slots__Deck"));
                Assert.Equal("checkered deck", ((Component)ImportantStuff.PlayerSkateboard).GetComponent<MeshRenderer>().sharedMaterials[0].name);
            }
        }

        [Fact]
        public void ASavedPieceThatNoPoolHoldsIsLeftOffWithoutAThrow()
        {
            // A new Guid in the folder name keeps this save apart from other runs.
            string dataPath = Path.Combine(Path.GetTempPath(), "game-tests-birb-" + System.Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dataPath);
            // The seeded save asks for a wizard hat, which no pool holds here, and a bandana,
            // which one does.
            File.WriteAllText(Path.Combine(dataPath, "saved_strings.sav"),
                "{\"contents\": {\"clothing_slots__hat\": \"wizard hat\", \"clothing_slots__neck\": \"bandana\"}}");
            var thrown = new List<string>();
            using (var game = new TestGame(dataPath))
            {
                // Exceptions the game logs are collected here, so the final check can fail on them
                // even though none reaches the test.
                Application.logMessageReceived += (message, trace, type) =>
                {
                    if (type == LogType.Exception)
                    {
                        thrown.Add(message);
                    }
                };
                InLevel(game);
                Assert.Equal((null, null), Worn(Slots.Hat));
                Assert.Equal(("bandana", "neck"), Worn(Slots.Neck));

                // the window shows the missing hat as nothing; a piece asked for by name is not worn either
                UIManager.ShowCreateABirbWindow();
                game.Run("wait 1");
                Assert.Equal("selection_empty", Shows(Slider("bird_hat")));
                // A piece requested by name after loading follows the same rule: it is not worn.
                Rider.SetDefaultGlasses("x-ray specs");
                Assert.Equal((null, null), Worn(Slots.Glasses));
                game.Run("wait 0.5");
            }
            // This runs after the using block, so anything logged while the game shut down is
            // included too.
            Assert.Empty(thrown);
        }

        [Fact]
        public void PettingIsRefusedInTheAirAndOpensWhenStoppedOnTheFloor()
        {
            using (var game = InLevel(new TestGame()))
            {
                PetTheBirbWindow pet = Object.FindObjectsOfType<PetTheBirbWindow>(true).Single();
                game.Run("press Ollie", "wait 0.2");
                Assert.True(ImportantStuff.PlayerSkateboard.IsOnAir);
                game.Run(FromPause(3));
                // Row 3, Pet the Birb, is refused in the air: the window stays Hidden and a
                // tutorial popup is shown instead.
                Assert.Equal(BasicWindow.WindowState.Hidden, pet.CurWindowState);
                Assert.Contains("[TutorialWindow] Popup\n    tutorials_cant_pet_the_bird", game.Run("screen"));

                // Three seconds let the board land and stop on the floor, which petting requires.
                game.Run("wait 3");
                game.Run(FromPause(3));
                Assert.True(UIManager.IsShowingPetTheBirb());
                Animator hand = Field<Animator>(pet, "handAnimator");
                game.Run("press Ollie", "wait 0.1");
                Assert.True(hand.GetBool("TriggerScritch"));
                game.Run("press Grind", "wait 0.1");
                Assert.True(hand.GetBool("IsPointing"));
                // The first Grind only switches the hand to pointing; a second Grind is needed for
                // the boop.
                Assert.False(hand.GetBool("TriggerBoop"));
                game.Run("press Grind", "wait 0.1");
                Assert.True(hand.GetBool("TriggerBoop"));

                game.Run("press UICancel", "wait 0.5");
                Assert.False(UIManager.IsShowingPetTheBirb());
            }
        }
    }
}
