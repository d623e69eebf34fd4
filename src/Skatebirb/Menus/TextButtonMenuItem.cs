/*
 * Menu button component that shows a localized label, scales up and lights its indicator when
 * selected, and pushes a derived tooltip key to a tooltip target. On click it sends a named
 * message to a target object. Selection can come from outside through ButtonSelected and
 * ButtonDeselected. When ourSelectable is assigned, it can also come from the EventSystem:
 * hovering selects the Selectable, whose OnSelect and OnDeselect callbacks run the same methods.
 */
using Skatebirb.Gameplay;
using Skatebirb.Managers;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Skatebirb.Menus
{
  public class TextButtonMenuItem : MonoBehaviour, IButtonMenuItem, ITextMenuItem, IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler
  {
    [Header("References")]
    [Tooltip("(Optional) if we display a text label, assign the Localize components here")]
    [SerializeField]
    private I2.Loc.Localize[] localizedTexts;

    [SerializeField]
    private GameObject selectionIndicator;

    [Tooltip("(Optional) if we're acting as our own Button/etc, point this at our Selectable component")]
    [SerializeField]
    private Selectable ourSelectable = null;

    [Header("Button Stuff")]
    [Tooltip("This is used for both the (optional) displayed text label(s), AND is used to derive the correct tooltip text")]
    [SerializeField]
    private string buttonLabelKey;

    [SerializeField]
    private GameObject clickTarget;

    [SerializeField]
    private string clickMsg;

    [Header("Tweaks")]
    [SerializeField]
    private float scaleOnSelect = 1f;

    [Header("Sounds")]
    [SerializeField]
    private string selectSound;

    [SerializeField]
    private string clickSound;


    /// <summary>
    /// Set by SetButtonTooltip. While it is null, selection changes no tooltip.
    /// </summary>
    private ITextMenuItem tooltipTarget;

    #region Initialize

    public void Awake()
    {
      if (selectionIndicator != null) {
        selectionIndicator.SetActive(false);
      }

      // An empty key leaves the Localize components with whatever term they already had.
      if (!string.IsNullOrEmpty(buttonLabelKey)) {
        SetStringKey(buttonLabelKey);
      }
    }

    #endregion

    #region IButtonMenuItem stuff

    GameObject IButtonMenuItem.gameObject
    {
      get
      {
        return gameObject;
      }
    }

    GameObject ITextMenuItem.gameObject
    {
      get
      {
        return gameObject;
      }
    }

    /// <summary>
    /// Selection is not stored separately: the indicator's active flag is the state.
    /// </summary>
    public bool IsButtonSelected()
    {
      if (selectionIndicator.activeSelf) {
        return true;
      }

      return false;
    }

    public void ButtonSelected()
    {
      if (tooltipTarget != null) {
        // The tooltip term is the label key plus a suffix, so "menu_options" becomes
        // "menu_options_tooltip".
        tooltipTarget.SetStringKey(buttonLabelKey + "_tooltip");
      }

      // scale us up!
      gameObject.GetComponent<RectTransform>().localScale = new Vector3(scaleOnSelect, scaleOnSelect, scaleOnSelect);

      // turn on arrows and stuff
      selectionIndicator.SetActive(true);

      if (!string.IsNullOrEmpty(selectSound)) {
        SoundManager.PlaySoundGroup(selectSound, SoundManager.SoundCategories.UI, SoundManager.SoundEmitters.PC, null, true);
      }
    }

    /// <summary>
    /// Deselection always restores scale 1 rather than undoing scaleOnSelect.
    /// </summary>
    public void ButtonDeselected()
    {
      // revert our scale
      gameObject.GetComponent<RectTransform>().localScale = new Vector3(1f, 1f, 1f);

      // turn off arrows and stuff
      selectionIndicator.SetActive(false);
    }

    public void ButtonClicked()
    {
      // if we have a target + message, send that
      if (clickTarget != null) {
        // SendMessage invokes the method named clickMsg on every component of the target. The
        // click sound plays even when there is no target.
        clickTarget.SendMessage(clickMsg);
      }

      if (!string.IsNullOrEmpty(clickSound)) {
        SoundManager.PlaySoundGroup(clickSound, SoundManager.SoundCategories.UI, SoundManager.SoundEmitters.PC, null, true);
      }
    }

    #endregion

    #region Public Methods

    public void SetStringKey(string newStringKey)
    {
      // The key is kept even without Localize components, so ButtonSelected can still derive the
      // tooltip term.
      buttonLabelKey = newStringKey;

      if (localizedTexts == null) {
        return;
      }

      foreach (var localizedObject in localizedTexts) {
        localizedObject.SetTerm(buttonLabelKey);
      }
    }

    public void SetButtonTooltip(ITextMenuItem newTooltipTarget)
    {
      tooltipTarget = newTooltipTarget;
    }

    public void SetButtonClick(GameObject newTarget, string newMsg)
    {
      clickTarget = newTarget;
      clickMsg = newMsg;
    }

    public string GetButtonClickMsg()
    {
      return clickMsg;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
      if (ourSelectable == null) {
        return;
      }

      // If the Selectable sits on this object, selecting it makes the EventSystem call OnSelect,
      // which runs ButtonSelected.
      ourSelectable.Select();
    }

    public void OnPointerExit(PointerEventData eventData)
    {
    }

    public void OnSelect(BaseEventData eventData)
    {
      // Without ourSelectable these callbacks do nothing, leaving selection to whoever calls
      // ButtonSelected and ButtonDeselected.
      if (ourSelectable == null) {
        return;
      }

      ButtonSelected();
    }

    public void OnDeselect(BaseEventData eventData)
    {
      if (ourSelectable == null) {
        return;
      }

      ButtonDeselected();
    }


    #endregion
  }
}
