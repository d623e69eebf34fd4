using UnityEngine;
using UnityEngine.Playables;

namespace Skatebirb.Gameplay
{
	/// <summary>
	/// Offers the mission named MissionName; MissionManager finds givers in the scene, plays their
	/// cutscenes and puts the rider at PlayerCutscenePos for them.
	/// </summary>
	public class MissionGiver : MonoBehaviour
	{
		[SerializeField] private string missionName;
		[Tooltip("(optional) Where the rider is put for this giver's cutscenes and mission resets")]
		[SerializeField] private Transform playerCutscenePos;
		[SerializeField] private PlayableDirector missionCutscene;
		[SerializeField] private PlayableDirector successCutscene;
		[SerializeField] private PlayableDirector failureCutscene;

		public string MissionName { get { return missionName; } set { missionName = value; } }
		public Transform PlayerCutscenePos { get { return playerCutscenePos; } set { playerCutscenePos = value; } }
		public PlayableDirector MissionCutscene { get { return missionCutscene; } set { missionCutscene = value; } }
		public PlayableDirector SuccessCutscene { get { return successCutscene; } set { successCutscene = value; } }
		public PlayableDirector FailureCutscene { get { return failureCutscene; } set { failureCutscene = value; } }
	}
}
