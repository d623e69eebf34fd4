/*
 * Pairs a UI Toggle with a TextMeshPro label. Both setters are virtual, so subclasses can add
 * behaviour.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace Skatebirb.Menus
{
  public class ToggleAndString : MonoBehaviour
  {
    [Header("References")]
    [SerializeField]
    private Toggle toggleRef;

    [SerializeField]
    private TMP_Text textRef;

    public virtual void SetString(string newString)
    {
      if (textRef == null) {
        return;
      }

      textRef.SetText(newString);
    }

    public virtual void SetToggle(bool value)
    {
      // Unlike SetString, this needs toggleRef assigned.
      toggleRef.isOn = value;
    }
  }
}
