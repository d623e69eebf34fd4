/*
 * Builds the bird customization menu from serialized MenuItemDefs, and points the skate camera at
 * the part being edited. On show, the camera rig is detached to the world at the rider's position,
 * and the menu items are created with vertical navigation linked between them. Each update reads
 * the shared tooltip's localization term. A known term picks a customization section, and a
 * section change moves the fixed camera to that section's point and look-at pair. On hide, the
 * items are destroyed, panning is switched off and the rig is returned under the window, before
 * the base hide runs.
 */
using UnityEngine;
using UnityEngine.UI;
using Rewired;
using System.Collections.Generic;
using I2.Loc;
using Skatebirb.Managers;
using Skatebirb.Util;

namespace Skatebirb.Menus
{
    public class CreateABirbWindow : BasicWindow
    {
        [Header( "References" )]
        [SerializeField] protected RectTransform customizationTextSlider;
        [SerializeField] protected RectTransform customizationSpacer;
        [SerializeField] protected RectTransform customizationButton;
        [SerializeField] protected RectTransform customizationParent;
        [SerializeField] protected Localize tooltipLoc;

        [SerializeField]
        public GameObject tooltipRef;
        /// <summary>
        /// Shared text output that every created menu item writes its tooltip into; its term drives
        /// the camera.
        /// </summary>
        private ITextMenuItem tooltip;

        private Vector3 startingPos;
        private Quaternion startingRot;
        /// <summary>
        /// Last term seen on tooltipLoc. Nulled on each menu build so the first update always runs
        /// the mapping again.
        /// </summary>
        private string lastTooltipLoc;
        /// <summary>
        /// These four terms are compared exactly with tooltipLoc.Term. Any other term means the
        /// overall body view.
        /// </summary>
        private const string hatSelectedTooltip = "option_bird_hat_tooltip";
        private const string backSelectedTooltip = "option_bird_back_tooltip";
        private const string boardSelectedTooltip = "option_bird_skateboard_tooltip";
        private const string wheelsSelectedTooltip = "option_bird_wheels_tooltip";

        [Header( "Camera Rig" )]
        [SerializeField] protected Transform cameraRigParent;
        [SerializeField] protected Transform cameraMainBodyPoint;
        [SerializeField] protected Transform cameraMainBodyLookAt;
        [SerializeField] protected Transform cameraHatPoint;
        [SerializeField] protected Transform cameraHatLookAt;
        [SerializeField] protected Transform cameraBackItemsPoint;
        [SerializeField] protected Transform cameraBackItemsLookAt;
        [SerializeField] protected Transform cameraDeckPoint;
        [SerializeField] protected Transform cameraDeckLookAt;
        [SerializeField] protected Transform cameraWheelsPoint;
        [SerializeField] protected Transform cameraWheelsLookAt;

        [Header( "Menu Contents" )]
        [SerializeField]
        MenuItemDef[] customizationMenuDefs;

        //state
        private List<IOptionMenuItem> customizationMenuItems;

        public enum CustomizationSelected
        {
            Overall,
            Hat,
            Back,
            Deck,
            Wheels,

            NumTypes,
            Invalid,
        }
        /// <summary>
        /// Invalid matches no section, so after a build the first mapped section always counts as a
        /// change and sets the camera.
        /// </summary>
        private CustomizationSelected curCustomizationSelected = CustomizationSelected.Invalid;

        /// <summary>
        /// True only while the board's term is the current tooltip.
        /// </summary>
        public bool IsShowingDeck
        {
            get { return curCustomizationSelected == CustomizationSelected.Deck; }
        }

        protected override void Awake()
        {
            base.Awake();

            // Fails in Awake if the referenced object has no ITextMenuItem. Items built later
            // would then get a null tooltip.
            tooltip = tooltipRef.GetComponent<ITextMenuItem>();
            if( tooltip == null )
            {
                Debug.LogError( "CreateABirbWindow ERROR: You put a non-ITextMenuItem object into '" + gameObject.name + "' as context output. FIX IT YOU FUCKER." );
            }
        }

        protected override void ShowingBegun()
        {
            base.ShowingBegun();

            // The rig is placed at the rider's decorator and turned to its forward direction. The
            // camera points under it are then posed around the bird.
            GameObject playerRider = ImportantStuff.PlayerSkateboard.Rider.OurDecorator.gameObject;

            //reset up the rig
            cameraRigParent.parent = null;
            cameraRigParent.position = playerRider.transform.position;
            cameraRigParent.rotation = Quaternion.LookRotation( playerRider.transform.forward );
            cameraRigParent.localScale = Vector3.one;

            // Built after the rig is placed, and on every show, so the items reflect the current
            // defs.
            InitializeMenu();
        }

        protected override void HidingFinished()
        {
            // Items are destroyed before the rig returns under the window, and base.HidingFinished
            // runs last.
            DeinitializeMenu();

            //reset up the rig
            cameraRigParent.parent = gameObject.transform;
            // Reset to local identity so the next show starts from the same local layout.
            cameraRigParent.localPosition = Vector3.zero;
            cameraRigParent.localRotation = Quaternion.identity;
            cameraRigParent.localScale = Vector3.one;

            base.HidingFinished();
        }

        public override void HandleInput( float deltaTime, Player playerInput )
        {
            base.HandleInput( deltaTime, playerInput );
            // Input is ignored while the window is showing or hiding, so cancel works only when
            // fully shown.
            if( CurWindowState != WindowState.Shown )
            {
                return;
            }

            if( playerInput.GetButtonDown( "UICancel" ) )
            {
                GoBack();
            }
        }

        public override void UpdateWindow( float deltaTime )
        {
            base.UpdateWindow( deltaTime );

            // Work is done only when the term changes, not every frame.
            if( lastTooltipLoc != tooltipLoc.Term )
            {
                lastTooltipLoc = tooltipLoc.Term;

                CustomizationSelected oldCustSelect = curCustomizationSelected;
                // The default is Overall. For example, a term of "option_bird_back_tooltip" gives
                // Back, while an unknown term stays Overall.
                curCustomizationSelected = CustomizationSelected.Overall;

                if( tooltipLoc.Term == hatSelectedTooltip )
                {
                    curCustomizationSelected = CustomizationSelected.Hat;
                }
                else if( tooltipLoc.Term == backSelectedTooltip )
                {
                    curCustomizationSelected = CustomizationSelected.Back;
                }
                else if( tooltipLoc.Term == boardSelectedTooltip )
                {
                    curCustomizationSelected = CustomizationSelected.Deck;
                }
                else if( tooltipLoc.Term == wheelsSelectedTooltip )
                {
                    curCustomizationSelected = CustomizationSelected.Wheels;
                }

                // The camera moves only when the section itself changes, so two terms that map to
                // Overall do not re-aim it.
                if( oldCustSelect != curCustomizationSelected )
                {
                    Transform cameraPointTo = cameraMainBodyPoint;
                    Transform cameraLookAt = cameraMainBodyLookAt;

                    switch( curCustomizationSelected )
                    {
                        case CustomizationSelected.Hat: cameraPointTo = cameraHatPoint; cameraLookAt = cameraHatLookAt; break;
                        case CustomizationSelected.Back: cameraPointTo = cameraBackItemsPoint; cameraLookAt = cameraBackItemsLookAt; break;
                        case CustomizationSelected.Deck: cameraPointTo = cameraDeckPoint; cameraLookAt = cameraDeckLookAt; break;
                        case CustomizationSelected.Wheels: cameraPointTo = cameraWheelsPoint; cameraLookAt = cameraWheelsLookAt; break;
                        default: cameraPointTo = cameraMainBodyPoint; cameraLookAt = cameraMainBodyLookAt; break;
                    }

                    // The position and rotation of both the camera point and the look-at point are
                    // passed, so the camera is fixed at one and aimed at the other.
                    ImportantStuff.PlayerSkateboard.SkateCamera.ToggleFixedCameraAtPointLookingAtPoint(
                        cameraPointTo.position, cameraPointTo.rotation,
                        cameraLookAt.position, cameraLookAt.rotation );
                }
            }
        }

        private void InitializeMenu()
        {
            // Rebuilding over an existing menu destroys the old items first, so no rows are
            // duplicated.
            if( customizationMenuItems != null )
            {
                DeinitializeMenu();
            }

            //bust the animations
            lastTooltipLoc = null;

            // Together with the null term above, this makes the next UpdateWindow remap and move
            // the camera.
            curCustomizationSelected = CustomizationSelected.Invalid;

            // Selectables of the last row that had any. A row with none, like a spacer, is skipped
            // over when linking navigation.
            Selectable[] prevItemSelectables = null;
            bool firstSelectableFound = false;

            customizationMenuItems = new List<IOptionMenuItem>();

            for( int i = 0; i < customizationMenuDefs.Length; ++i )
            {
                MenuItemDef itemOptionDef = customizationMenuDefs[i];

                GameObject createdMenuItem = null;
                RectTransform firstCreatedMenuItemRT = null;
                // Spacers get no RectTransform here, so they can never become the initial
                // selection.
                if( itemOptionDef.itemType == MenuItemTypes.Customization )
                {
                    if( itemOptionDef.customizationType == MenuItemCustomizationTypes.Spacer )
                    {
                        createdMenuItem = Instantiate( customizationSpacer.gameObject, customizationParent.transform );
                        createdMenuItem.name = itemOptionDef.stringKey + "_SPACER";
                    }
                    else if( itemOptionDef.customizationType == MenuItemCustomizationTypes.Button )
                    {
                        createdMenuItem = Instantiate( customizationButton.gameObject, customizationParent.transform );
                        createdMenuItem.name = itemOptionDef.stringKey + "_BTN";
                        firstCreatedMenuItemRT = createdMenuItem.GetComponent<RectTransform>();
                    }
                    else
                    {
                        createdMenuItem = Instantiate( customizationTextSlider.gameObject, customizationParent.transform );
                        createdMenuItem.name = itemOptionDef.stringKey + "_TEXTSLIDER";
                        firstCreatedMenuItemRT = createdMenuItem.GetComponent<RectTransform>();
                    }
                }

                // Each created prefab must carry an IOptionMenuItem, which is given its def and
                // the shared tooltip output.
                IOptionMenuItem oc = createdMenuItem.GetComponent<IOptionMenuItem>();
                oc.SetOption( itemOptionDef );
                oc.SetOptionTooltip( tooltip );

                // Only items that report changes get a message. They send itemOptionDef.buttonMsg
                // to this window's GameObject.
                IReportingOptionMenuItem roc = createdMenuItem.GetComponent<IReportingOptionMenuItem>();
                if( roc != null )
                {
                    roc.SetOptionChangedMessage( gameObject, itemOptionDef.buttonMsg );
                }

                customizationMenuItems.Add( oc );

                // The first button or slider created becomes initialSelection. If the window is
                // already shown, it is also selected at once.
                if( !firstSelectableFound && firstCreatedMenuItemRT != null )
                {
                    initialSelection = firstCreatedMenuItemRT.gameObject;
                    firstSelectableFound = true;

                    if( CurWindowState == WindowState.Shown )
                    {
                        RewiredManager.SetSelectedUI( initialSelection );
                    }
                }

                Selectable[] curItemSelectables = createdMenuItem.GetComponentsInChildren<Selectable>();

                // Links each row to the previous one by index, clamped to the shorter row. For
                // example, when the previous row has 3 selectables and this one has 1, all 3 go
                // down to this row's only selectable, and it goes up to the previous row's first.
                if( prevItemSelectables != null && prevItemSelectables.Length > 0 && curItemSelectables != null && curItemSelectables.Length > 0 )
                {
                    for( int p = 0; p < prevItemSelectables.Length; ++p )
                    {
                        Navigation nav = prevItemSelectables[p].navigation;
                        nav.selectOnDown = curItemSelectables[Mathf.Min( p, curItemSelectables.Length - 1 )];
                        prevItemSelectables[p].navigation = nav;
                    }

                    for( int p = 0; p < curItemSelectables.Length; ++p )
                    {
                        Navigation nav = curItemSelectables[p].navigation;
                        nav.selectOnUp = prevItemSelectables[Mathf.Min( p, prevItemSelectables.Length - 1 )];
                        curItemSelectables[p].navigation = nav;
                    }
                }

                // Only a row with selectables becomes the link target, so spacers do not break the
                // up/down chain.
                if( curItemSelectables != null && curItemSelectables.Length > 0 )
                {
                    prevItemSelectables = curItemSelectables;
                }
            }
        }

        private void DeinitializeMenu()
        {
            if( customizationMenuItems != null )
            {
                foreach( IOptionMenuItem btn in customizationMenuItems )
                {
                    // Destroys each item's whole GameObject, not just its component.
                    Destroy( btn.gameObject );
                }
                customizationMenuItems = null;
            }

            // Panning is switched off each time the menu is torn down, including the teardown at
            // the start of a rebuild.
            ImportantStuff.PlayerSkateboard.SkateCamera.TogglePanningCamera( false );
        }

        private void RandomizeBirb()
        {
            // Only items with a SliderOptionMenuItem are randomized; buttons and spacers are left
            // as they are.
            foreach( IOptionMenuItem btn in customizationMenuItems )
            {
                SliderOptionMenuItem soc = btn.gameObject.GetComponent<SliderOptionMenuItem>();
                if( soc != null )
                {
                    soc.RandomizeOption();
                }
            }
        }

        public void GoBack()
        {
            // Cancel returns to the title window at the title screen, and to the pause window
            // everywhere else.
            if( LoadingManager.IsInTitleScreen )
            {
                UIManager.ShowTitleWindow();
            }
            else
            {
                UIManager.ShowPauseWindow();
            }
        }
    }
}
