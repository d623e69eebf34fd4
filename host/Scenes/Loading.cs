using I2.Loc;
using Skatebirb.Menus;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>
        /// "loading": the loading screen shown while the target scene loads: a progress bar
        /// with its stage texts, a "loading..." label, and notes shown only for some levels.
        /// </summary>
        static partial void LoadingScreen()
        {
            GameObject canvas = Ui("Loading Canvas");
            canvas.AddComponent<Canvas>();

            TMP_Text loading = Text(canvas, "Loading", "loading");
            loading.gameObject.AddComponent<DotDotDotText>().Set("dottedTxt", loading);

            Image bar = Ui("Progress Bar", canvas).AddComponent<Image>();
            bar.sprite = NamedSprite("progress_bar");
            TMP_Text stage = Text(canvas, "Progress Text", "");
            var stageFX = new[] { Ui("Stage 1 FX", canvas), Ui("Stage 2 FX", canvas), Ui("Stage 3 FX", canvas) };
            canvas.AddComponent<FakeProgressBarAndText>()
                .Set("outputTxt", stage)
                .Set("progressBar", bar)
                .Set("progressTexts", new[] { "Loading level", "Placing ramps", "Waking the birbs" })
                .Set("timeToFill", 3f)
                .Set("hitchAmount", 0.5f)
                .Set("progressFX", stageFX);

            // The epilogue's note, and the note for a level or holiday when one applies.
            GameObject epilogue = Ui("Epilogue Note", canvas);
            Label(epilogue, "Label", "loading screen_epilogue");
            epilogue.SetActive(false);
            canvas.AddComponent<EnableForSpecificLevel>().Set("enableThis", epilogue).Set("enableForLevel", "bedroom 2");

            GameObject bubble = Ui("Level Note", canvas);
            Localize bubbleText = Label(bubble, "Label", null);
            bubble.SetActive(false);
            canvas.AddComponent<EnableAndSetTextForSpecificLevel>().Set("enableThis", bubble).Set("setTextInto", bubbleText);
        }
    }
}
