using Skatebirb.Managers;
using Xunit;
using Xunit.Abstractions;

namespace Game.Tests
{
    public class BirbTests
    {
        private readonly ITestOutputHelper output;
        public BirbTests(ITestOutputHelper output) { this.output = output; }

        [Fact]
        public void Probe()
        {
            using (var game = new TestGame())
            {
                OptionsManager.HasShownFirstOptions = true;
                game.Run("wait 1", "console LoadLevel bedroom_1", "wait 3");
                output.WriteLine("cockatiel " + UnlocksManager.IsSpeciesUnlocked("cockatiel") + " cap " + UnlocksManager.IsClothingUnlocked("patreon cap"));
                game.Run("hold Pushing 0.5");
                var b = Skatebirb.Util.ImportantStuff.PlayerSkateboard;
                output.WriteLine("air " + b.IsOnAir + " bailed " + b.RiderBailed + " flat " + b.FlatSpeed + " up " + b.Movement.gameObject.transform.up);
                var pet = UnityEngine.Object.FindObjectOfType<Skatebirb.Menus.PetTheBirbWindow>(true);
                var pop = UnityEngine.Object.FindObjectOfType<Skatebirb.Menus.PopupWindow>(true);
                output.WriteLine("pet " + pet.CurWindowState + " pop " + pop.CurWindowState);
                UIManager.ShowPetTheBirbWindow();
                output.WriteLine("pet " + pet.CurWindowState + " pop " + pop.CurWindowState);
                output.WriteLine(game.Run("wait 0.1", "screen"));
            }
        }
    }
}
