/*
 * A component with no fields or behaviour; attaching it adds nothing.
 */
using UnityEngine;

namespace Skatebirb.Gameplay
{
	public class TriggeredQuestGiver : MonoBehaviour 
	{
		
	}
}
