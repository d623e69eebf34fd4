/*
 * Shows the studio splash images one after another once the player skateboard exists, then hides
 * the window with a backdrop fade. UpdateWindow runs each image on curFadeTime: a 0.5 s wait, an
 * eased 0.5 s fade-in, a hold to 3 s, and an eased fade-out by 3.5 s, with the image scaling from
 * 1 to 1.2 throughout. SkipSplash advances early. After the last image the end sound plays and
 * ShowWindow(false) starts the hide.
 */
using Skatebirb.Managers;
using Skatebirb.Util;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Skatebirb.Menus
{
  public class StudioSplashWindow : BasicWindow
  {
    [SerializeField]
    protected Image backdropImage;

    [SerializeField]
    protected float backdropFadeTime = 0.5f;

    [SerializeField]
    protected Image[] splashImages;

    [SerializeField]
    protected Transform soundPoint;


    private const float RevealDeltaMax = 0.033333335f;

    private const float SplashWaitTime = 0.5f;

    private const float SplashHoldTime = 2f;

    private const float SplashFadeTime = 0.5f;

    private const float SplashScaleMagnitude = 1.2f;

    private string splash_sound = "board roll off";

    private string splash_end_sound = "landed middling";

    /// <summary>
    /// Per-splash clock, advanced by at most 1/30 s a frame and reset to 0 when curSplash advances.
    /// </summary>
    private float curFadeTime = 0.25f;

    private int curSplash = 0;

    /// <summary>
    /// Shared by the splash sound and the end sound so each plays once per image.
    /// </summary>
    private bool hasPlayedSoundForSplash = false;

    private float lastSplashSkipTime = 0;

		protected override void HidingBegun()
		{
			base.HidingBegun();

			// Gives the backdrop backdropFadeTime plus 0.1 s to fade after the base hide.
			hideFinishedAt += (backdropFadeTime + 0.1f);
		}

		protected override bool HandleHiding(float deltaTime)
		{
			// clamp our delta time when handling the hide so our fade velocity stays the same
			if (deltaTime > RevealDeltaMax) {
				// Slow frames push the end time back by the excess, so the fade keeps its pace
				// instead of jumping.
				hideFinishedAt += (deltaTime - RevealDeltaMax);
				deltaTime = 0.03f;
			}

			base.HandleHiding(deltaTime);

			if (hideFinishedAt - Time.unscaledTime > backdropFadeTime) {
				return true;
			}

			// For example, 0.25 s left of a 0.5 s fade gives alpha 0.5. At 0 the method returns
			// false.
			float backdropAlpha = (hideFinishedAt - Time.unscaledTime) / backdropFadeTime;

			var backdropColor = backdropImage.color;
			backdropColor.a = Mathf.Clamp(backdropAlpha, 0f, 1f);
			backdropImage.color = backdropColor;

			if (backdropAlpha <= 0f) {
				return false;
			}

			return true;
		}

		public override void UpdateWindow(float deltaTime)
    {
      base.UpdateWindow(deltaTime);

      // only handle splash timing if the player skateboard has been loaded
      if (ImportantStuff.PlayerSkateboard == null) {
        return;
			}

      if (curWindowState != WindowState.Hiding && curWindowState != WindowState.Hidden) {
        if (curSplash >= splashImages.Length) {
          if (!hasPlayedSoundForSplash) {
            if (soundPoint != null) {
              SoundManager.PlaySoundGroup(splash_end_sound, SoundManager.SoundCategories.SkateboardImpact, SoundManager.SoundEmitters.PC, soundPoint);
            }
            hasPlayedSoundForSplash = true;
          }
          ShowWindow(false);
          return;
        }

        curFadeTime += Mathf.Min(deltaTime, 0.033333f);
        if (curSplash == 0) {
          // The first image starts at t=1, so it has no wait and appears at full alpha.
          curFadeTime = Mathf.Max(curFadeTime, 1f);
        }

        if (curFadeTime >= SplashWaitTime) {
          float splashAlpha;
          Color splashColor;

          if (curFadeTime < (SplashHoldTime + 2f * SplashFadeTime)) {
            splashImages[curSplash].gameObject.SetActive(true);

            if (!hasPlayedSoundForSplash) {
              if (soundPoint != null) {
                SoundManager.PlaySoundGroup(splash_sound, SoundManager.SoundCategories.SkateboardImpact, SoundManager.SoundEmitters.PC, soundPoint);
              }
              hasPlayedSoundForSplash = true;
            }

            // Ease-in: t=0.5 gives 0, t=0.75 gives 1-(0.5)^2=0.75, and t of 1 or more gives 1.
            splashAlpha = 1f - (Mathf.Clamp((1f - curFadeTime), 0f, 1f) / SplashFadeTime);
						splashAlpha = 1f - splashAlpha;
						splashAlpha *= splashAlpha;
						splashAlpha = 1f - splashAlpha;

						splashColor = splashImages[curSplash].color;
            splashColor.a = splashAlpha;
            splashImages[curSplash].color = splashColor;

            // For example, t=2 gives scaleT 0.5 and scale 1.1. Lerp clamps, so the scale stays 1.2
            // after t=3.5.
            float scaleT = Mathf.Max(curFadeTime - SplashFadeTime, 0f) / (SplashHoldTime + 2f * SplashFadeTime);
            splashImages[curSplash].gameObject.transform.localScale = Vector3.one * Mathf.Lerp(1f, SplashScaleMagnitude, scaleT);
          }
          else {
            // Ease-out: alpha is 1 at t=3 and 0.75 at t=3.25, and the clamp makes it exactly 0
            // from t=3.5.
            float splashFadeAlpha = Mathf.Clamp(((SplashHoldTime + 3f * SplashFadeTime) - curFadeTime), 0f, 1f) / SplashFadeTime;
            splashFadeAlpha = 1f - splashFadeAlpha;
            splashFadeAlpha *= splashFadeAlpha;
            splashFadeAlpha = 1f - splashFadeAlpha;

            splashColor = splashImages[curSplash].color;
            splashColor.a = splashFadeAlpha;
            splashImages[curSplash].color = splashColor;

            float scaleT = Mathf.Max(curFadeTime - SplashFadeTime, 0f) / (SplashHoldTime + 2f * SplashFadeTime);
            splashImages[curSplash].gameObject.transform.localScale = Vector3.one * Mathf.Lerp(1f, SplashScaleMagnitude, scaleT);

            if (splashFadeAlpha == 0f) {
              splashImages[curSplash].gameObject.SetActive(false);
              curSplash++;
              // Zero gives the next image its 0.5 s wait.
              curFadeTime = 0f;
              hasPlayedSoundForSplash = false;
            }
          }
        }
      }
    }

    public void SkipSplash()
    {
      // Debounce. Because lastSplashSkipTime starts at 0, skips in the first 0.5 s after level
      // load are ignored too.
      if (Time.timeSinceLevelLoad - lastSplashSkipTime < SplashWaitTime) {
        return;
      }

      if (curSplash < splashImages.Length) {
        splashImages[curSplash].gameObject.SetActive(false);
      }

      curSplash++;
      // The next image fades in at once. If curSplash is past the end, UpdateWindow finishes the
      // sequence.
      curFadeTime = SplashWaitTime;
      hasPlayedSoundForSplash = false;
      lastSplashSkipTime = Time.timeSinceLevelLoad;
    }
  }
}
