/*
 * Toggle-and-label row that also lists a collect-item goal's items. It instantiates one checkmark
 * icon per item under collectibleIconsParent and destroys them on refresh or destruction.
 */
using Skatebirb.Gameplay;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Skatebirb.Menus
{
  public class ToggleAndCollectibles : ToggleAndString
  {
    [Header("Prefabs")]
    [SerializeField]
    private CollectibleIconWithCheckmark collectibleIcon;

    [Header("References")]
    [SerializeField]
    private RectTransform collectibleIconsParent;


    private List<CollectibleIconWithCheckmark> displayedIcons = new List<CollectibleIconWithCheckmark>();

    public void SetCollectibleGoal(MissionGoalDef collectiblesGoal)
    {
      // Other goal types are ignored and leave any current icons in place.
      if (collectiblesGoal.goalType != MissionGoalTypes.CollectItem) {
        return;
      }

			ClearIcons();

			foreach (var goal in collectiblesGoal.collectionItems) {
        // Null entries in collectionItems get no icon.
        if (goal == null) {
          continue;
        }

        var newIcon = GameObject.Instantiate(collectibleIcon.gameObject, collectibleIconsParent.transform).GetComponent<CollectibleIconWithCheckmark>();
        newIcon.SetCollectible(goal);

        displayedIcons.Add(newIcon);
      }
    }

    private void ClearIcons()
    {
      // Walking backwards keeps indices valid while removing. The final Clear leaves the list
      // empty either way.
      for (int i = displayedIcons.Count - 1; i >= 0; i--) {
        var curIcon = displayedIcons[i];
        displayedIcons.RemoveAt(i);

        Destroy(curIcon.gameObject);
      }

      displayedIcons.Clear();
    }

    private void OnDestroy()
    {
      ClearIcons();
    }
  }
}
