/*
 * Toggle row whose label belongs to a separate button menu item found on buttonMenuItemRef.
 * SetStringKey forwards the key there, and SetToggle writes the toggle directly.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Skatebirb.Menus
{
  public class ToggleManualMenuItem : MonoBehaviour, ITextMenuItem
  {
    [Header("References")]
    [SerializeField]
    private Toggle toggleRef = null;

    [SerializeField]
    public GameObject buttonMenuItemRef;
    private IButtonMenuItem ourButtonMenuItem;


    #region Unity Functions

    private void Awake()
    {
      // buttonMenuItemRef must be assigned. A missing IButtonMenuItem only logs an error, and
      // SetStringKey depends on it.
      ourButtonMenuItem = buttonMenuItemRef.GetComponent<IButtonMenuItem>();
      if (ourButtonMenuItem == null) {
        Debug.LogError("ToggleManualMenuItem ERROR: You put a non-IButtonMenuItem object into '" + gameObject.name + "' as its menu item ref. FIX IT YOU FUCKER.");
      }
    }

    #endregion

    #region Public Methods

    public void SetStringKey(string stringKey)
    {
      ourButtonMenuItem.SetStringKey(stringKey);
    }

    public void SetToggle(bool value)
    {
      toggleRef.isOn = value;
    }

		#endregion

		#region ITextMenuItem Stuff

		/// <summary>
		/// Satisfies ITextMenuItem with this component's own GameObject.
		/// </summary>
		GameObject ITextMenuItem.gameObject
		{
			get
			{
				return gameObject;
      }
    }

    #endregion
  }
}
