using Skatebirb.Menus;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>
        /// "credits": the birb and the UI, whose credits window scrolls the blocks below and
        /// closes when they are gone (or Ollie is held); the game then returns to the title.
        /// </summary>
        static partial void CreditsScreen()
        {
            PlainBirb();
            BuildUI();
        }

        /// <summary>
        /// The credits' blocks (scene data), one of each kind the window lays out.
        /// </summary>
        static CreditsDef[] CreditsBlocks()
        {
            return new[]
            {
                new CreditsDef { type = CreditsDef.BlockType.Localized, contents = "credits_title" },
                new CreditsDef { type = CreditsDef.BlockType.Header, contents = "Programming" },
                new CreditsDef { type = CreditsDef.BlockType.NamesAndTitles, contents = "A. Coder\nGameplay\nB. Coder\nMenus" },
                new CreditsDef { type = CreditsDef.BlockType.Empty },
                new CreditsDef { type = CreditsDef.BlockType.MixedText, contents = "Thanks for playing!" },
            };
        }
    }
}
