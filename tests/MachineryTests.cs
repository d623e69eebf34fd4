/*
 * Covers switch-driven machinery (the sliding door, twiddlers, the drawbridge's timed reset,
 * switch sequences and initial switch state) plus the word rewriter's levels. Level tests load the
 * level and move the rider with Teleport, then wait. The other tests build GameObjects by hand
 * inside an otherwise empty TestGame and advance time with Engine.Frame or Engine.Run.
 */
using System.Text.RegularExpressions;
using Host;
using MiveNix;
using Skatebirb.Managers;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    public class MachineryTests
    {
        static TestGame InLevel()
        {
            var game = new TestGame();
            OptionsManager.HasShownFirstOptions = true;
            game.Run("console LoadLevel bedroom_1", "wait 3");
            return game;
        }

        static void Teleport(Vector3 position)
        {
            // Only x and z are kept: the rider is always set at height 0 with no rotation.
            Scenes.Board.Teleport(new Vector3(position.x, 0f, position.z), Quaternion.identity);
        }

        [Fact]
        public void RiderOnTheDoorPadSlidesTheDoorOpenAndLeavingClosesIt()
        {
            using (var game = InLevel())
            {
                SlidingDoorLogic door = Object.FindObjectOfType<SlidingDoorLogic>();
                Transform mesh = door.slidingMeshObj.transform;
                Assert.False(door.parentSwitch.SwitchState);

                Teleport(Scenes.DoorPadPosition);
                // After 0.5 s the pad has turned the switch on, the blocker is gone, and the door
                // is partway up, between 0.5 and 2.5.
                game.Run("wait 0.5");
                Assert.True(door.parentSwitch.SwitchState);
                Assert.False(door.hardBlockerObj.activeSelf);
                Assert.InRange(mesh.localPosition.y, 0.5f, 2.5f);
                game.Run("wait 1.5");
                // Another 1.5 s lets the slide finish at the open height, compared to 3 decimal
                // places.
                Assert.Equal(door.openHeightForDoor, mesh.localPosition.y, 3);

                // Leaving the pad turns the switch off, which restores the blocker and lowers the
                // mesh back to 0.
                Teleport(Scenes.LevelStart);
                game.Run("wait 2");
                Assert.False(door.parentSwitch.SwitchState);
                Assert.True(door.hardBlockerObj.activeSelf);
                Assert.Equal(0f, mesh.localPosition.y, 3);
            }
        }

        [Fact]
        public void TwiddleChangesTheSwitchOnlyInTheDirectionsItsFlagsAllow()
        {
            using (new TestGame())
            {
                var holder = new GameObject("Switch");
                Switch sw = holder.AddComponent<Switch>();
                // The twiddler sits on the switch's own GameObject. Each flag gates one direction,
                // and a blocked twiddle leaves the state unchanged.
                TwiddlerRegion twiddler = holder.AddComponent<TwiddlerRegion>();

                twiddler.offToOn = false;
                twiddler.Twiddle(true);
                Assert.False(sw.SwitchState);
                twiddler.offToOn = true;
                twiddler.Twiddle(true);
                Assert.True(sw.SwitchState);

                twiddler.onToOff = false;
                twiddler.Twiddle(false);
                Assert.True(sw.SwitchState);
                twiddler.onToOff = true;
                twiddler.Twiddle(false);
                Assert.False(sw.SwitchState);
            }
        }

        [Fact]
        public void TimedResetTurnsThePadSwitchBackOffAndTheDrawbridgeFollows()
        {
            using (var game = InLevel())
            {
                DrawbridgeLogic bridge = Object.FindObjectOfType<DrawbridgeLogic>();
                Switch sw = bridge.leftSwitch;

                Teleport(Scenes.BridgePadPosition);
                game.Run("wait 0.2");
                Assert.True(sw.SwitchState);
                // the pad may only turn it on: leaving keeps it on until the reset
                Teleport(Scenes.LevelStart);
                game.Run("wait 2");
                Assert.True(sw.SwitchState);
                Assert.All(bridge.bridgePieces, piece => Assert.False(piece.activeSelf));

                // About 3 s after leaving the pad, the timed reset turns the switch off. The
                // further 4 s shows that nothing turns it back on.
                game.Run("wait 1");
                Assert.False(sw.SwitchState);
                // the reset may only turn it off, so it does not bounce back on
                game.Run("wait 4");
                Assert.False(sw.SwitchState);
                Assert.All(bridge.bridgePieces, piece => Assert.True(piece.activeSelf));

                // allowed both ways, the reset still fires once and the switch stays off
                sw.GetComponent<TwiddlerTimedReset>().offToOn = true;
                Teleport(Scenes.BridgePadPosition);
                game.Run("wait 0.2");
                Teleport(Scenes.LevelStart);
                game.Run("wait 3");
                Assert.False(sw.SwitchState);
                game.Run("wait 4");
                Assert.False(sw.SwitchState);
            }
        }

        [Fact]
        public void SequenceLightsOneSwitchAtATimeInOrderFromTheFirst()
        {
            using (new TestGame())
            {
                var switches = new Switch[3];
                for (int i = 0; i < switches.Length; i++)
                {
                    switches[i] = new GameObject("Switch " + i).AddComponent<Switch>();
                }
                // Seeds the first switch on; the sequence then advances from it.
                switches[0].SwitchState = true;
                SequenceLogic sequence = new GameObject("Sequence").AddComponent<SequenceLogic>();
                sequence.switchSet = switches;
                sequence.switchLoopTime = 0.3f;

                // Records each index the lit switch moves to, starting from the seeded 0, so
                // consecutive frames on the same switch add nothing.
                var lit = new System.Collections.Generic.List<int> { 0 };
                for (int frame = 0; frame < 80; frame++)
                {
                    Engine.Frame();
                    int on = System.Array.FindIndex(switches, s => s.SwitchState);
                    // On every frame exactly one switch is on, so the index found above is never
                    // -1.
                    Assert.Single(switches, s => s.SwitchState);
                    if (on != lit[lit.Count - 1])
                    {
                        lit.Add(on);
                    }
                }

                // The first eleven recorded steps must cycle 0, 1, 2 in order. At least ten
                // advances must therefore fit in the 80 frames.
                Assert.Equal(new[] { 0, 1, 2, 0, 1, 2, 0, 1, 2, 0, 1 }, lit.GetRange(0, 11));
            }
        }

        [Fact]
        public void SwitchInitialStateSeedsTheLogicSoAStartingStateIsNoChange()
        {
            using (new TestGame())
            {
                var holder = new GameObject("Switch");
                Switch sw = holder.AddComponent<Switch>();
                // The switch is already on before the logic attaches, so its starting state must
                // not count as a change.
                sw.SwitchState = true;
                var lamp = new GameObject("Lamp");
                lamp.SetActive(false);
                EnableDisableLogic logic = holder.AddComponent<EnableDisableLogic>();
                logic.logicSwitch = sw;
                logic.oneShot = false;
                // A single off-then-on round shows the logic is oneShot-free and reacts to real
                // changes only.
                logic.Set("switchedObj", lamp);

                var doorObject = new GameObject("Door");
                var blocker = new GameObject("Blocker");
                blocker.transform.SetParent(doorObject.transform);
                SlidingDoorLogic door = doorObject.AddComponent<SlidingDoorLogic>();
                door.parentSwitch = sw;
                door.hardBlockerObj = blocker;

                Engine.Run(0.5f);
                Assert.False(lamp.activeSelf);
                // The door opens straight from the switch's initial on state, and its child
                // blocker is deactivated.
                Assert.True(door.IsOpen);
                Assert.False(blocker.activeSelf);

                // A real off-to-on edge over two frames toggles the lamp, which the starting state
                // did not.
                sw.SwitchState = false;
                Engine.Frame();
                sw.SwitchState = true;
                Engine.Frame();
                Assert.True(lamp.activeSelf);
            }
        }

        [Fact]
        public void ToBirbRewritesMoreAtHigherLevels()
        {
            const string sign = "Hey  bird, the big door opens when you roll over the rug";
            // At level 0 the only change is collapsing the double space; at level 11 "bird",
            // "the", "big" and "you" are all rewritten.
            Assert.Equal("Hey bird, the big door opens when you roll over the rug", Birbinator2020.ToBirb(sign, 0));
            Assert.Equal("Hey birb, de birb door opens when u roll over de rug", Birbinator2020.ToBirb(sign, 11));

            // level 8: tier 7 of "I", dictionary words kept from the plural passes, others may
            // gain a plural ending
            string eight = Birbinator2020.ToBirb("I think you roll the big bird", 8);
            // The regex allows an optional plural ending on "roll" and "big", because at this
            // level those words may or may not gain one.
            Assert.Matches(new Regex("^Is tink u roll(s|es)? de big(s|es)? birb$"), eight);
        }
    }
}
