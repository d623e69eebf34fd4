/*
 * Shows the current song and artist as a timed banner. ShowSongPlaying sets the text and a hold
 * time; the labels fade in during the last two seconds of showing and fade out over the hiding
 * second. UpdateWindow then hides the window once the hold runs out, and on the title screen the
 * labels show the build version for two minutes instead.
 */
using UnityEngine;
using Skatebirb.Managers;
using TMPro;
using UnityEngine.UI;

namespace Skatebirb.Menus
{
    public class NowPlayingWindow : BasicWindow
    {
        [Header("References")]
        [SerializeField] protected TMP_Text songNameText;
        [SerializeField] protected TMP_Text artistNameText;

        protected float hideDelayRemaining = 0f;

        protected const float RevealTime = 2f;
        protected const float HoldTime = 3f;
        protected const float HideTime = 1f;

        public void ShowSongPlaying(string songName, string artistName)
        {
            // Calling this again while the banner is shown restarts the three-second hold.
            hideDelayRemaining = HoldTime;

            songNameText.text = "\"" + songName + "\"";
            artistNameText.text = artistName;

            if (LoadingManager.IsInTitleScreen)
            {
                hideDelayRemaining = 120f;
                songNameText.text = LoadingManager.DisplayVersion;
                artistNameText.text = "VER";
                artistNameText.text = "STEAM";

                Debug.Log("BUILD VERSION: " + songNameText.text + " " + artistNameText.text);
            }
        }

        #region System-level Methods

        protected override void ShowingBegun()
        {
            base.ShowingBegun();

            // initialize label alphas as 0
            Color col = songNameText.color;
            col.a = 0f;
            songNameText.color = col;

            col = artistNameText.color;
            col.a = 0f;
            artistNameText.color = col;

            // Extends the show by RevealTime so the label fade gets its own two seconds at the
            // end.
            showFinishedAt += 2f;
        }

        protected override void HidingBegun()
        {
            base.HidingBegun();

            // initialize label alphas as 1
            Color col = songNameText.color;
            col.a = 1f;
            songNameText.color = col;

            col = artistNameText.color;
            col.a = 1f;
            artistNameText.color = col;

            hideFinishedAt += 1f;
        }

        protected override bool HandleShowing(float deltaTime)
        {
            // if the window is done animating, then we have nothing to do
            if (!base.HandleShowing(deltaTime))
                return false;

            // set alphas
            float labelAlpha = 1f - Mathf.Min((showFinishedAt - Time.unscaledTime) / RevealTime, 1f);
            // The alpha is 1 minus the remaining fraction of RevealTime, then squared: with 1
            // second left it is 0.5, then 0.25. More than 2 seconds left clamps to 0, so the
            // labels stay hidden early in the show.
            labelAlpha *= labelAlpha;

            Color col = songNameText.color;
            col.a = labelAlpha;
            songNameText.color = col;

            col = artistNameText.color;
            col.a = labelAlpha;
            artistNameText.color = col;

            return true;
        }

        protected override bool HandleHiding(float deltaTime)
        {
            // if the window is done animating, then we have nothing to do
            if (!base.HandleHiding(deltaTime))
                return false;

            // set alphas
            float labelAlpha = Mathf.Min((hideFinishedAt - Time.unscaledTime) / HideTime, 1f);
            // Fading out uses the remaining fraction of HideTime, squared: with 0.5 seconds left
            // the alpha is 0.25.
            labelAlpha *= labelAlpha;

            Color col = songNameText.color;
            col.a = labelAlpha;
            songNameText.color = col;

            col = artistNameText.color;
            col.a = labelAlpha;
            artistNameText.color = col;

            return true;
        }

        protected override void ShowingFinished()
        {
            base.ShowingFinished();

            // Snaps to full opacity, since the last animated frame can stop short of 1.
            Color col = songNameText.color;
            col.a = 1f;
            songNameText.color = col;

            col = artistNameText.color;
            col.a = 1f;
            artistNameText.color = col;
        }

        protected override void HidingFinished()
        {
            base.HidingFinished();

            Color col = songNameText.color;
            col.a = 0f;
            songNameText.color = col;

            col = artistNameText.color;
            col.a = 0f;
            artistNameText.color = col;
        }

        public override void UpdateWindow(float deltaTime)
        {
            base.UpdateWindow(deltaTime);

            if (curWindowState != WindowState.Shown)
                return;

            // The hold counts down only once showing has finished, and each frame counts at most
            // 1/30 second, so a 0.5 second hitch shortens it by only about 0.033 seconds.
            hideDelayRemaining -= Mathf.Min(deltaTime, 1f / 30f);

            if (hideDelayRemaining <= 0f)
            {
                ShowWindow(false);
            }
        }

        #endregion System-level Methods
    }
}
