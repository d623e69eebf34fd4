/*
 * One mixtape track row. SetMixtapeItem binds it to a track def and shows either the track's
 * current enabled state or a locked, non-interactive entry. When the user flips the toggle,
 * ToggleValueChanged writes the new state to UnlocksManager and rebuilds the mixtape playlist.
 * skipSavingChanges brackets every programmatic change to the toggle so those changes are not
 * saved back.
 */
using Rewired;
using Skatebirb.Managers;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Skatebirb.Menus
{
  public class ToggleMixtapeMenuItem : MonoBehaviour, IMixtapeMenuItem
  {
    [Header("References")]
    [SerializeField]
    private Toggle toggleRef = null;

    [SerializeField]
    public GameObject buttonMenuItemRef;
    private IButtonMenuItem ourButtonMenuItem;

    [SerializeField]
    public TMP_Text nonLocalizedText;


    [Header("Sounds")]
    [SerializeField]
    private string clickSound;


    /// <summary>
    /// Full track name taken from the def's buttonMsg. It stays null until SetMixtapeItem accepts a
    /// track def.
    /// </summary>
    private string ourFullTrackName = null;
    private bool skipSavingChanges = false;

    private const string NormalTrack = "mixtape_track";
    private const string LockedTrack = "mixtape__LOCKED";


    #region Unity Functions

    private void Awake()
    {
      ourButtonMenuItem = buttonMenuItemRef.GetComponent<IButtonMenuItem>();
      if (ourButtonMenuItem == null) {
        Debug.LogError("ToggleOptionMenuItem ERROR: You put a non-IButtonMenuItem object into '" + gameObject.name + "' as its menu item ref. FIX IT YOU FUCKER.");
      }
    }

    #endregion

    #region Public Methods

    public void SetMixtapeItem(MenuItemDef mixtapeDef)
    {
      // Any def that is not an official or third-party track is rejected and leaves the item
      // unchanged.
      if (mixtapeDef.mixtapeType != MenuItemMixtapeTypes.Track_3rdParty && mixtapeDef.mixtapeType != MenuItemMixtapeTypes.Track_Official) {
        Debug.Log("You're assigning non-track option '" + mixtapeDef.stringKey + "' to a mixtape track item. That won't work!");
        return;
      }

      ourFullTrackName = mixtapeDef.buttonMsg;
      if (mixtapeDef.mixtapeType == MenuItemMixtapeTypes.Track_Official || UnlocksManager.IsMusicUnlocked(ourFullTrackName)) {
        MakeToggleMatchState();
        // The def's stringKey is shown unchanged as the track title, while the localized button
        // label gets the generic track term.
        nonLocalizedText.text = mixtapeDef.stringKey;
        ourButtonMenuItem.SetStringKey("option_" + NormalTrack);
      }
      else {
        // Setting isOn raises the Toggle's value-changed event. With the flag set,
        // ToggleValueChanged returns without touching the saved state.
        skipSavingChanges = true;
        toggleRef.isOn = false;
        toggleRef.interactable = false;
        skipSavingChanges = false;
        // The text field is not localized, so the locked term is translated here.
        nonLocalizedText.text = I2.Loc.LocalizationManager.GetTranslation("option_" + LockedTrack);
        ourButtonMenuItem.SetStringKey("option_" + LockedTrack);
      }
    }

    public void SetMixtapeItemTooltip(ITextMenuItem newTooltipTarget)
    {
      ourButtonMenuItem.SetButtonTooltip(newTooltipTarget);
    }

    public void ToggleValueChanged()
    {
      if (skipSavingChanges) {
        return;
      }

      // send the new value to the unlocks manager
      MakeStateMatchToggle();

      if (!string.IsNullOrEmpty(clickSound)) {
        SoundManager.PlaySoundGroup(clickSound, SoundManager.SoundCategories.UI, SoundManager.SoundEmitters.PC, null, true);
      }
    }

    private void MakeToggleMatchState()
    {
      if (string.IsNullOrEmpty(ourFullTrackName)) {
        Debug.Log("Nobody gave us a track name, so we can't update the toggle.");
        return;
      }

      skipSavingChanges = true;
      toggleRef.isOn = UnlocksManager.IsMusicEnabled(ourFullTrackName);
      skipSavingChanges = false;
    }

    private void MakeStateMatchToggle()
    {
      if (string.IsNullOrEmpty(ourFullTrackName)) {
        Debug.Log("Nobody gave us a track name, so we can't update the track's enabled state to match the toggle.");
        return;
      }

      // A second argument of true disables the track: toggled on passes false, and toggled off
      // passes true.
      UnlocksManager.DisableMusic(ourFullTrackName, !toggleRef.isOn);

      string trackName = null;
      // Enabling passes the track's name to the rebuild, and disabling passes null.
      if (toggleRef.isOn) {
        trackName = ourFullTrackName;
      }

      SoundManager.MixtapePlaylist.RebuildPlaylist(trackName);
    }

    #endregion

    #region IMixtapeMenuItem Stuff

    GameObject IMixtapeMenuItem.gameObject
    {
      get
      {
        return gameObject;
      }
    }

    #endregion
  }
}
