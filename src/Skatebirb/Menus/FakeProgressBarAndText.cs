using Skatebirb.Managers;
using UnityEngine;

using UnityEngine.UI;
using UnityEngine.Rendering;

using TMPro;

using Rewired;

namespace Skatebirb.Menus
{
    public class FakeProgressBarAndText : MonoBehaviour
    {
        [SerializeField]
        protected TMP_Text outputTxt;

        [SerializeField]
        protected Image progressBar;

        [SerializeField]
        protected string[] progressTexts;

        [SerializeField]
        protected float timeToFill = 1.0f;

        [SerializeField]
        protected float hitchAmount = 1.0f;

        [SerializeField]
        protected GameObject[] progressFX;

        [SerializeField]
        protected bool reverseProgress;

        float timeElapsed;


        void OnEnable()
        {
            ResetProgress();
        }

        void Update()
        {
            // While a fade is showing, the bar stays parked at the start so it begins fresh once
            // the fade clears.
            if (UIManager.IsShowingFade())
            {
                ResetProgress();
                return;
            }

            timeElapsed += Time.deltaTime;

            // BARPROGRESS
            int curBarMsgNum = Mathf.Clamp((int)(timeElapsed / (timeToFill / progressTexts.Length)), 0, progressTexts.Length - 1);
            float curFillAmount = progressBar.fillAmount;
            if (reverseProgress)
            {
                curFillAmount = 1.0f - curFillAmount;
            }
            // Each message reached holds the bar back by hitchAmount seconds, so the fill jumps
            // back and stutters rather than rising smoothly.
            float newFillAmount = (timeElapsed - (hitchAmount * curBarMsgNum)) / timeToFill;
            // On the last message the bar creeps forward by 1% per second, so it never seems to
            // finish on its own.
            if (curBarMsgNum == progressTexts.Length - 1)
            {
                newFillAmount = curFillAmount + (0.01f * Time.deltaTime);
            }
            if (reverseProgress)
            {
                newFillAmount = 1.0f - newFillAmount;
            }

            progressBar.fillAmount = newFillAmount;

            // TEXT
            outputTxt.text = progressTexts[curBarMsgNum];

            // EXTRA FX
            if (progressFX != null && curBarMsgNum < progressFX.Length && progressFX[curBarMsgNum] != null)
            {
                // Effects are only switched on as stages are reached; they are switched off only
                // in ResetProgress.
                progressFX[curBarMsgNum].SetActive(true);
            }
        }

        void ResetProgress()
        {
            timeElapsed = 0;
            progressBar.fillAmount = 0.0f;
            // Requires at least one entry in progressTexts.
            outputTxt.text = progressTexts[0];
            if (progressFX != null)
            {
                for (int i = 0; i < progressFX.Length; ++i)
                {
                    if (progressFX[i] != null)
                    {
                        progressFX[i].SetActive(false);
                    }
                }
            }
        }
    }
}
