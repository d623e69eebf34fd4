using Skatebirb.Managers;
using Skatebirb.Util;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using Xunit.Abstractions;

namespace Game.Tests
{
    public class ZzProbe : MonoBehaviour
    {
        public static System.Action<string> Log;
        void FixedUpdate() { var b = ImportantStuff.PlayerSkateboard; Log?.Invoke($"  FU w={b.RigidBody.angularVelocity.z:F4} v={b.RigidBody.velocity.y:F4}"); }
    }
    public class ZzSkateScratch
    {
        private readonly ITestOutputHelper log;
        public ZzSkateScratch(ITestOutputHelper log) { this.log = log; }
        [Fact]
        public void Scratch()
        {
            using (var game = new TestGame())
            {
                OptionsManager.HasShownFirstOptions = true;
                game.Run("wait 1", "console LoadLevel bedroom_1", "wait 3");
                var b = ImportantStuff.PlayerSkateboard;
                b.Teleport(new Vector3(0f, 0.05f, 0f), Quaternion.Euler(0, 0, 0.5f));
                var lines = new System.Collections.Generic.List<string>();
                ZzProbe.Log = lines.Add;
                new GameObject("probe").AddComponent<ZzProbe>();
                System.Action<float> after = dt => lines.Add($"PH w={b.RigidBody.angularVelocity.z:F4} v={b.RigidBody.velocity.y:F4} up={b.RigidBody.transform.up.x:F5}");
                Engine.FixedStepped += after;
                Engine.Run(3f);
                Engine.FixedStepped -= after;
                foreach (var c in Physics.OverlapSphere(b.RigidBody.position, 3f)) log.WriteLine("near: " + c.name + " " + c.GetType().Name + " trig=" + c.isTrigger + " layer=" + c.gameObject.layer + " at " + c.transform.position);
            }
        }
    }
}
