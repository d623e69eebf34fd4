/*
 * Base class for menu windows, running a four-state show/hide machine that advances only when
 * something calls UpdateWindow. ShowWindow(true) activates the GameObject and enters Showing.
 * UpdateWindow then asks HandleShowing each call and runs ShowingFinished once it returns false,
 * which moves to Shown and sets the initial UI selection. Hiding mirrors this and ends in
 * HidingFinished, which deactivates the GameObject. All timestamps use unscaled time, so a zero
 * time scale doesn't stall them; subclasses override the hooks to add durations or effects.
 */
using I2.Loc;
using Rewired;
using Skatebirb.Managers;
using Skatebirb.Util;
using TMPro;
using UnityEngine;

namespace Skatebirb.Menus
{
    public class BasicWindow : MonoBehaviour
    {
        [Header("References")]
        [SerializeField]
        protected GameObject initialSelection = null;
        /// <summary>
        /// Hidden and Shown are at rest. Showing and Hiding are transitions that UpdateWindow
        /// advances.
        /// </summary>
        public enum WindowState
        {
            Hidden,
            Shown,
            Hiding,
            Showing
        }

        protected WindowState curWindowState = WindowState.Hidden;
        [SerializeField]
        protected bool defaultToActive = false;
        [SerializeField]
        protected bool exclusiveWindow = false;
        [SerializeField, Tooltip("If exclusive, means other exclusive windows of the same group won't be incidentally hidden by us. If non-exclusive, window group can be used to selective hide or show, ie. 'gameplay HUD' group etc.")]
        protected string windowGroup = "";

        /// <summary>
        /// These are unscaled seconds. The base hooks set begun and finished to the same moment, so
        /// base transitions take no time; a subclass that pushes the finished time later lengthens
        /// them.
        /// </summary>
        protected float showBegunAt = 0f;
        protected float showFinishedAt = 0f;
        protected float hideBegunAt = 0f;
        protected float hideFinishedAt = 0f;

        private SoundManager.SoundCategories WindowOpenSoundCategory = SoundManager.SoundCategories.FX;
        private SoundManager.SoundCategories WindowCloseSoundCategory = SoundManager.SoundCategories.FX;
        private SoundManager.SoundCategories PageFlipSoundCategory = SoundManager.SoundCategories.FX;
        private SoundManager.SoundCategories InputAccptedSoundCategory = SoundManager.SoundCategories.UI;
        private SoundManager.SoundCategories InputBlockedSoundCategory = SoundManager.SoundCategories.UI;

        const string WindowOpenSound = "menu open";
        const string WindowCloseSound = "menu close";
        const string PageFlipSound = "menu open";
        const string InputAcceptedSound = "menu button";
        const string InputBlockedSound = "mission complete checkbox";


        /// <summary>
        /// Reads the GameObject's own active flag, not curWindowState. A window in Hiding stays
        /// active until HidingFinished runs.
        /// </summary>
        public bool IsActive
        {
            get { return gameObject.activeSelf; }
        }
        public WindowState CurWindowState
        {
            get { return curWindowState; }
        }
        public bool DefaultToActive
        {
            get { return defaultToActive; }
        }
        public bool ExclusiveWindow
        {
            get { return exclusiveWindow; }
        }
        public string WindowGroup
        {
            get { return windowGroup; }
        }
        /// <summary>
        /// Returns seconds until showFinishedAt, floored at 0. For example, finished at 10.5 with
        /// unscaled time 10.2 gives 0.3, and any past time gives 0.
        /// </summary>
        public float ShowTimeRemaining
        {
            get { return Mathf.Max(showFinishedAt - Time.unscaledTime, 0f); }
        }
        public float HideTimeRemaining
        {
            get { return Mathf.Max(hideFinishedAt - Time.unscaledTime, 0f); }
        }

        protected virtual void Awake()
        {
            
        }

        protected virtual void Start()
        {
            
        }

        protected virtual void OnEnable()
        {
            
        }

        #region Show/Hide Handling
        /**************************************
         Show/hide handling
        **************************************/

        public virtual void ShowWindow(bool shownState)
        {
            // The object is activated before the state check so an inactive window is live before
            // its Showing hook runs.
            if (shownState && !gameObject.activeSelf)
            {
                gameObject.SetActive(true);

            }
            
            if (shownState)
            {
                // A show request while already Showing restarts the transition; only a Shown
                // window ignores it. Likewise, only a Hidden window ignores a hide request.
                if (curWindowState != WindowState.Shown)
                {
                    ShowingBegun();
                }
            }
            else
            {
                if (curWindowState != WindowState.Hidden)
                {
                    HidingBegun();
                }
            }
        }

        protected virtual void ShowingBegun()
        {
            // Because finished equals begun, HandleShowing returns false on the next update, so a
            // base show completes within one UpdateWindow call.
            showBegunAt = showFinishedAt = Time.unscaledTime;
            curWindowState = WindowState.Showing;
            // Only exclusive windows play the open sound.
            if (ExclusiveWindow)
            {
                PlayWindowOpeningFX();
            }
        }

        protected virtual void HidingBegun()
        {
            hideBegunAt = hideFinishedAt = Time.unscaledTime;
            curWindowState = WindowState.Hiding;
        }

        /// <summary>
        /// Called while window is showing. Return false to stop showing as soon as possible (hook ShowingFinished() hit next update), true to continue.
        /// </summary>
        protected virtual bool HandleShowing(float deltaTime) 
        {
            // The <= comparison ends the transition on the update where the deadline is reached.
            if (showFinishedAt <= Time.unscaledTime) return false; //end early if duration finished
            return true;
        }

        /// <summary>
        /// Called while window is hiding. Return false to stop hiding as soon as possible (hook HidingFinished() hit next update), true to continue.
        /// </summary>
        protected virtual bool HandleHiding(float deltaTime)
        {
            if (hideFinishedAt <= Time.unscaledTime) return false; //end early if duration finished
            return true;
        }

        protected virtual void ShowingFinished()
        {
            curWindowState = WindowState.Shown;
            if (initialSelection != null)
            {
                // Gives controller navigation a starting point once the window is fully shown.
                RewiredManager.SetSelectedUI(initialSelection);
            }
        }

        protected virtual void HidingFinished()
        {
            curWindowState = WindowState.Hidden;
            // Deactivation happens only here, after hiding completes, so a hiding window keeps
            // getting updates until then.
            gameObject.SetActive(false);
        }
        #endregion

        public virtual void HandleInput(float deltaTime, Player playerInput)
        {

        }

        public virtual void UpdateWindow(float deltaTime)
        {

            // Only transitions move here; Shown and Hidden windows do nothing. The Finished hook
            // runs in the same call in which the handler returns false.
            if (curWindowState == WindowState.Showing)
            {
                if (!HandleShowing(deltaTime))
                {
                    ShowingFinished();
                }
            }
            else if (curWindowState == WindowState.Hiding)
            {
                if (!HandleHiding(deltaTime))
                {
                    HidingFinished();
                }
            }
        }

        #region Window FX (if applicable)
        /*************************************
        Window FX (if applicable)
        *************************************/
        protected virtual void PlayWindowOpeningFX()
        {
            // Each effect helper plays a SoundManager group at the player rider's transform, with
            // its own category field. The page-flip sound uses the same group name as the open
            // sound.
            SoundManager.PlaySoundGroup(WindowOpenSound, WindowOpenSoundCategory, SoundManager.SoundEmitters.PC, ImportantStuff.PlayerSkateboard.Rider.gameObject.transform, true);
        }

        protected virtual void PlayWindowClosingFX()
        {
            SoundManager.PlaySoundGroup(WindowCloseSound, WindowCloseSoundCategory, SoundManager.SoundEmitters.PC, ImportantStuff.PlayerSkateboard.Rider.gameObject.transform, true);
        }

        protected virtual void PlayPageFlippingFX()
        {
            SoundManager.PlaySoundGroup(PageFlipSound, PageFlipSoundCategory, SoundManager.SoundEmitters.PC, ImportantStuff.PlayerSkateboard.Rider.gameObject.transform, true);
        }

        protected virtual void PlayInputAcceptedFX()
        {
            SoundManager.PlaySoundGroup(InputAcceptedSound, InputAccptedSoundCategory, SoundManager.SoundEmitters.PC, ImportantStuff.PlayerSkateboard.Rider.gameObject.transform, true);
        }
        protected virtual void PlayInputBlockedFX()
        {
            SoundManager.PlaySoundGroup(InputBlockedSound, InputBlockedSoundCategory, SoundManager.SoundEmitters.PC, ImportantStuff.PlayerSkateboard.Rider.gameObject.transform, true);
        }
        #endregion
    }

}
