/*
 * Plays the configured sound group with its category and emitter each time this object is enabled,
 * passing this object's transform along.
 */
using UnityEngine;
using Skatebirb.Managers;

namespace Skatebirb.Util
{
	/// Plays a sound group when this gameObject is enabled!
	public class PlaySoundOnEnable : MonoBehaviour
	{
		[SerializeField]
		private string groupName;

		[SerializeField]
		private SoundManager.SoundCategories category = SoundManager.SoundCategories.FX;

		[SerializeField]
		private SoundManager.SoundEmitters emitter;

		private void OnEnable()
		{
			SoundManager.PlaySoundGroup(groupName, category, emitter, gameObject.transform);
		}
	}
}
