/*
 * On Start, turns on one of two objects depending on whether MissionManager treats the parent's
 * MissionGiver mission as a primary requirement. With no parent or no giver, both objects are left
 * as they are.
 */
using UnityEngine;

namespace Skatebirb.Gameplay
{
	public class ToggleBasedOnMissionImportance : MonoBehaviour 
	{
		[SerializeField] protected GameObject primaryMissionObj = null;
		[SerializeField] protected GameObject sideMissionObj = null;

		void Start () 
		{
			if ((this.transform.parent == null) || (this.transform.parent.gameObject == null))
			{
				return;
			}

	        MissionGiver theGiver = this.transform.parent.gameObject.GetComponent<MissionGiver>();
			if (theGiver == null)
			{
				return;
			}

			if (Skatebirb.Managers.MissionManager.IsThisMissionPrimaryReq(theGiver.MissionName))
			{
				primaryMissionObj.SetActive(true);
				sideMissionObj.SetActive(false);
			}
			else
			{
				primaryMissionObj.SetActive(false);
				sideMissionObj.SetActive(true);
			}
		}
		
	}
}
