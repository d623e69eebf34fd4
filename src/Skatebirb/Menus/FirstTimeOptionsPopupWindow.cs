using Skatebirb.Managers;
using Skatebirb.Util;
using UnityEngine;

using UnityEngine.UI;
using UnityEngine.Rendering;
using System.Collections.Generic;

using TMPro;

using Rewired;

namespace Skatebirb.Menus
{
    public class FirstTimeOptionsPopupWindow : BasicWindow
    {
        [SerializeField]
        RectTransform optionMenuToggle;

        [SerializeField]
        RectTransform optionMenuButton;

        [SerializeField]
        RectTransform optionMenuSlider;

        [SerializeField]
        RectTransform optionMenuTextSlider;

        [SerializeField]
        RectTransform optionMenuSpacer;

        [SerializeField]
        RectTransform optionMenuBlankSpacer;

        [SerializeField]
        RectTransform optionsParent;

        [SerializeField]
        public GameObject tooltipRef;

        ITextMenuItem tooltip;

        [SerializeField]
        MenuItemDef[] optionDefs;

        List<IOptionMenuItem> optionMenuItems;

        protected override void Awake()
        {
            base.Awake();

            tooltip = tooltipRef.GetComponent<ITextMenuItem>();
            if (tooltip == null)
            {
                Debug.LogError("FirstTimeOptionsPopupWindow ERROR: You put a non-ITextMenuItem object into '" + gameObject.name + "' as context output. FIX IT YOU FUCKER.");
            }
        }

        protected override void ShowingBegun()
        {
            base.ShowingBegun();
            InitializeMenu();
        }

        protected override void HidingFinished()
        {
            DeinitializeMenu();
            base.HidingFinished();
        }

        public override void HandleInput(float deltaTime, Player playerInput)
        {
            base.HandleInput(deltaTime, playerInput);
            if (CurWindowState != WindowState.Shown)
            {
                return;
            }

            if (playerInput.GetButtonDown("UICancel") || playerInput.GetButtonDown("Menu"))
            {
                ResumeGame();
            }
        }

        void InitializeMenu()
        {
            // Tearing down first keeps a repeated show from stacking a second copy of every row.
            if (optionMenuItems != null)
            {
                DeinitializeMenu();
            }

            Selectable[] prevSelectables = null;

            bool isInitialSet = false;

            optionMenuItems = new List<IOptionMenuItem>();
            for (int i = 0; i < optionDefs.Length; ++i)
            {
                MenuItemDef curDef = optionDefs[i];
                GameObject optionGO = null;
                RectTransform firstSelectable = null;

                if (curDef.optionType == MenuItemOptionTypes.Toggle)
                {
                    optionGO = Instantiate(optionMenuToggle.gameObject, optionsParent.transform);
                    optionGO.name = curDef.stringKey + "_TOGGLE";
                    firstSelectable = optionGO.GetComponent<RectTransform>();
                }
                else if (curDef.optionType == MenuItemOptionTypes.Button)
                {
                    optionGO = Instantiate(optionMenuButton.gameObject, optionsParent.transform);
                    optionGO.name = curDef.stringKey + "_BTN";
                    firstSelectable = optionGO.GetComponent<RectTransform>();
                }
                else if (curDef.optionType == MenuItemOptionTypes.Int || curDef.optionType == MenuItemOptionTypes.Float)
                {
                    optionGO = Instantiate(optionMenuSlider.gameObject, optionsParent.transform);
                    optionGO.name = curDef.stringKey + "_SLIDER";
                    firstSelectable = optionGO.GetComponent<RectTransform>();
                }
                else if (curDef.optionType == MenuItemOptionTypes.Resolution || curDef.optionType == MenuItemOptionTypes.Quality)
                {
                    optionGO = Instantiate(optionMenuTextSlider.gameObject, optionsParent.transform);
                    optionGO.name = curDef.stringKey + "_TEXTSLIDER";
                    firstSelectable = optionGO.GetComponent<RectTransform>();
                }
                else if (curDef.optionType == MenuItemOptionTypes.Spacer)
                {
                    // Spacers have no selectable root, so they never become the initial selection.
                    if (string.IsNullOrEmpty(curDef.stringKey))
                    {
                        optionGO = Instantiate(optionMenuBlankSpacer.gameObject, optionsParent.transform);
                        optionGO.name = curDef.stringKey + "_BLANK_SPACER";
                    }
                    else
                    {
                        optionGO = Instantiate(optionMenuSpacer.gameObject, optionsParent.transform);
                        optionGO.name = curDef.stringKey + "_SPACER";
                    }
                }

                // Every prefab, spacers included, must carry an IOptionMenuItem. An option type
                // not handled above leaves optionGO null and fails here.
                IOptionMenuItem newOption = optionGO.GetComponent<IOptionMenuItem>();
                newOption.SetOption(curDef);
                newOption.SetOptionTooltip(tooltip);

                IReportingOptionMenuItem reportable = optionGO.GetComponent<IReportingOptionMenuItem>();
                if (reportable != null)
                {
                    reportable.SetOptionChangedMessage(gameObject, curDef.buttonMsg);
                }

                optionMenuItems.Add(newOption);

                // The first selectable row receives initial focus. It is pushed to the UI right
                // away only if the window is already fully shown.
                if (!isInitialSet && firstSelectable != null)
                {
                    initialSelection = firstSelectable.gameObject;
                    isInitialSet = true;
                    if (curWindowState == WindowState.Shown)
                    {
                        RewiredManager.SetSelectedUI(initialSelection);
                    }
                }

                // Set our down navigations for the ones before (this one will be left hanging for manual wiring)
                Selectable[] curSelectables = optionGO.GetComponentsInChildren<Selectable>();
                if (curSelectables != null && curSelectables.Length > 0)
                {
                    if (prevSelectables != null && prevSelectables.Length > 0)
                    {
                        // Do down, up navigation for the previous
                        for (int selectableLoop = 0; selectableLoop < prevSelectables.Length; ++selectableLoop)
                        {
                            Navigation curNav = prevSelectables[selectableLoop].navigation;
                            curNav.selectOnDown = curSelectables[Mathf.Min(selectableLoop, curSelectables.Length - 1)];
                            prevSelectables[selectableLoop].navigation = curNav;
                        }
                        for (int selectableLoop = 0; selectableLoop < curSelectables.Length; ++selectableLoop)
                        {
                            Navigation curNav = curSelectables[selectableLoop].navigation;
                            curNav.selectOnUp = prevSelectables[Mathf.Min(selectableLoop, prevSelectables.Length - 1)];
                            curSelectables[selectableLoop].navigation = curNav;
                        }
                    }
                }
                // Rows without selectables, such as spacers, are skipped, so navigation jumps
                // straight across them.
                if (curSelectables != null && curSelectables.Length > 0)
                {
                    // We create this group.
                    prevSelectables = curSelectables;
                }
            }
        }

        void DeinitializeMenu()
        {
            if (optionMenuItems != null)
            {
                foreach (IOptionMenuItem curOption in optionMenuItems)
                {
                    // Unparenting first removes the row from the layout at once, because Destroy
                    // only takes effect at the end of the frame.
                    curOption.gameObject.transform.SetParent(null);
                    Destroy(curOption.gameObject);
                }

                optionMenuItems = null;
            }
        }

        public void ResumeGame()
        {
            UIManager.ShowCreateABirbWindow();
        }
    }
}
