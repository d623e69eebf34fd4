using Skatebirb.Managers;
using Skatebirb.Util;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using Xunit.Abstractions;

namespace Game.Tests
{
    public class ZzSkateScratch
    {
        private readonly ITestOutputHelper log;
        public ZzSkateScratch(ITestOutputHelper log) { this.log = log; }
        string State()
        {
            var b = ImportantStuff.PlayerSkateboard;
            return $"t={Time.timeSinceLevelLoad:F2} pos={b.RigidBody.position} vel={b.Velocity} air={b.IsOnAir} trick={b.Trick.IsPlayingTrick()} grind={b.Trick.IsPlayingGrind()} bailed={b.RiderBailed} obstructed={UIManager.IsGameplayObstructed()} near={ImportantStuff.TrickableElements.GetNearestGrindable(b) != null}";
        }
        [Fact]
        public void Scratch()
        {
            using (var game = new TestGame())
            {
                OptionsManager.HasShownFirstOptions = true;
                game.Run("wait 1", "console LoadLevel bedroom_1", "wait 3", "press Menu", "wait 0.5");
                log.WriteLine(State() + " ts=" + Time.timeScale);
                game.Run("press UICancel");
                for (int i = 0; i < 10; i++) { Engine.Run(0.2f); log.WriteLine(State() + " ts=" + Time.timeScale + " " + string.Join(",", System.Linq.Enumerable.Select(System.Linq.Enumerable.Where(Object.FindObjectsOfType<Skatebirb.Menus.BasicWindow>(), w => w.IsActive && w.ExclusiveWindow), w => w.name))); }
                log.WriteLine(game.Run("screen"));
            }
        }
    }
}
