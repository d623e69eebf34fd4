/*
 * Asset, created from the Platform/UI menu, that holds a popup's header, body and user-name text
 * plus a settable dirty flag.
 */
using UnityEngine;

namespace Skatebirb.Platforms
{
[CreateAssetMenu(fileName = "PlatformPopupData", menuName = "Platform/UI/PlatformPopupData")]
public class PlatformPopupData : ScriptableObject
{
	public string headerText;
	public string bodyText;
	public string displayedUserName;

	[SerializeField] bool isDisplayedUserNameDirty;
	public bool IsDisplayedUserNameDirty
	{
		get { return isDisplayedUserNameDirty; }
		set {isDisplayedUserNameDirty = value;}
	}
}
}
