/*
 * Label component that applies one localization term to each of its Localize components. Callers
 * drive it through ITextMenuItem.SetStringKey, such as a button pushing tooltip keys.
 */
using I2.Loc;
using TMPro;
using UnityEngine;

namespace Skatebirb.Menus
{
  public class TextMenuItem : MonoBehaviour, ITextMenuItem
  {
    #region Fields

    [Header("References")]
    [SerializeField]
    private Localize[] localizedTexts = null;


    private string ourStringKey;

    #endregion

    #region ITextMenuItem Stuff

    GameObject ITextMenuItem.gameObject
    {
      get
      {
        return gameObject;
      }
    }

    public void SetStringKey(string newStringKey)
    {
      // With no Localize components, the key is not even stored.
      if (localizedTexts == null) {
        return;
      }

      ourStringKey = newStringKey;
      foreach (var localizedObject in localizedTexts) {
        localizedObject.SetTerm(ourStringKey);
      }
    }

    #endregion
  }
}
