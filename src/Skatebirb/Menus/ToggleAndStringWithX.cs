/*
 * Adds antiToggleRef, which shows the inverse of the main toggle once allowed. It is allowed at
 * once, or, with onlyXOnceToggled, only after the main toggle is first set on since the object was
 * enabled.
 */
using Skatebirb.Managers;
using Skatebirb.Util;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Skatebirb.Menus
{
  public class ToggleAndStringWithX : ToggleAndString
  {
    [Header("References")]
    [SerializeField]
    private Toggle antiToggleRef;


    [SerializeField]
    protected bool onlyXOnceToggled = true;

    private bool canGoX = false;

    private void OnEnable()
    {
      canGoX = false;
      if (!onlyXOnceToggled) {
        canGoX = true;
      }
    }

    public override void SetToggle(bool value)
    {
      base.SetToggle(value);

      if (value) {
        canGoX = true;
      }

      if (antiToggleRef != null) {
        // For example, after enable: false leaves it off, and true followed by false turns it on.
        if (!canGoX) {
          antiToggleRef.isOn = false;
        }
        else {
          antiToggleRef.isOn = !value;
        }
      }
    }
  }
}
