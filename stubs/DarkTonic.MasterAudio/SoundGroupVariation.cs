// Stand-in for Master Audio (DarkTonic.MasterAudio): one voice of a sound group. It makes no sound; it records
// its group, bus, volume and follow target and counts as playing until its length of unscaled game time has
// passed (looped ones until stopped).
using UnityEngine;

namespace DarkTonic.MasterAudio
{
	public class SoundGroupVariation : MonoBehaviour
	{
		public string GroupName;
		public string BusName;
		/// <summary>Volume as a fraction of the group's volume.</summary>
		public float VolumePercentage = 1f;
		public float Pitch = 1f;
		public Transform FollowTransform;
		public bool IsLooping;

		private bool playing;
		private float endTime;

		public bool IsPlaying => playing && (IsLooping || Time.unscaledTime < endTime);

		internal void Begin(string bus, float volumePercentage, float pitch, float delay, float length, bool loop, Transform follow)
		{
			BusName = bus;
			VolumePercentage = volumePercentage;
			Pitch = pitch;
			IsLooping = loop;
			FollowTransform = follow;
			playing = true;
			endTime = Time.unscaledTime + delay + length;
		}

		public void AdjustVolume(float volumePercentage)
		{
			VolumePercentage = volumePercentage;
		}

		public void Stop()
		{
			playing = false;
		}
	}
}
