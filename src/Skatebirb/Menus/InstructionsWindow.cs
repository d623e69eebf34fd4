using Skatebirb.Managers;
using UnityEngine;

using UnityEngine.UI;
using UnityEngine.Rendering;

using TMPro;

using Rewired;

namespace Skatebirb.Menus
{
    public class InstructionsWindow : BasicWindow
    {
        [SerializeField]
        public GameObject[] instructionPages;

        [SerializeField]
        public GameObject prevPageBtnRef;

        [SerializeField]
        public GameObject nextPageBtnRef;

        ITextMenuItem tooltip;

        int curInstructionPage;

        protected override void ShowingBegun()
        {
            base.ShowingBegun();

            curInstructionPage = 0;
            DisplayPage(curInstructionPage);
            prevPageBtnRef.SetActive(false);
            nextPageBtnRef.SetActive(true);
        }

        protected override void HidingFinished()
        {
            base.HidingFinished();
        }

        public override void HandleInput(float deltaTime, Player playerInput)
        {
            base.HandleInput(deltaTime, playerInput);
            if (CurWindowState != WindowState.Shown)
            {
                return;
            }

            if (playerInput.GetButtonDown("UICancel"))
            {
                GoBack();
            }
            else if (playerInput.GetButtonDown("UIPrevPage") || playerInput.GetButtonDown("UIPrevGroup"))
            {
                PrevPage();
            }
            else if (playerInput.GetButtonDown("UINextPage") || playerInput.GetButtonDown("UINextGroup"))
            {
                NextPage();
            }
        }

        public void NextPage()
        {
            // The button's active state doubles as the bound, so inputs past the last page are
            // ignored.
            if (!nextPageBtnRef.activeSelf)
            {
                return;
            }

            ++curInstructionPage;
            DisplayPage(curInstructionPage);

            // Button states are recomputed from the page index after every flip. With 3 pages,
            // page 2 hides the next button.
            if (curInstructionPage > 0)
            {
                prevPageBtnRef.SetActive(true);
            }
            else
            {
                prevPageBtnRef.SetActive(false);
            }

            if (curInstructionPage < instructionPages.Length - 1)
            {
                nextPageBtnRef.SetActive(true);
            }
            else
            {
                nextPageBtnRef.SetActive(false);
            }

            PlayPageFlippingFX();
        }

        public void PrevPage()
        {
            if (!prevPageBtnRef.activeSelf)
            {
                return;
            }

            curInstructionPage = Mathf.Max(curInstructionPage - 1, 0);
            DisplayPage(curInstructionPage);

            if (curInstructionPage > 0)
            {
                prevPageBtnRef.SetActive(true);
            }
            else
            {
                prevPageBtnRef.SetActive(false);
            }

            if (curInstructionPage < instructionPages.Length - 1)
            {
                nextPageBtnRef.SetActive(true);
            }
            else
            {
                nextPageBtnRef.SetActive(false);
            }

            PlayPageFlippingFX();
        }

        public void GoBack()
        {
            // Goes back to whichever menu opened this window, depending on whether the game is at
            // the title screen.
            if (LoadingManager.IsInTitleScreen)
            {
                UIManager.ShowTitleWindow();
            }
            else
            {
                UIManager.ShowPauseWindow();
            }
        }

        protected void DisplayPage(int pageIndex)
        {
            for (int i = 0; i < instructionPages.Length; ++i)
            {
                instructionPages[i].SetActive(false);
            }

            // The clamp keeps an out-of-range index on a valid page, but instructionPages must not
            // be empty.
            instructionPages[Mathf.Clamp(pageIndex, 0, instructionPages.Length - 1)].SetActive(true);
        }
    }
}
