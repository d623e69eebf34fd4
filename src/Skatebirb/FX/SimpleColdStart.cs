/*
 * Bursts coldCount particles from systemToStart on every enable, skipping a null system or a zero
 * count.
 */
using UnityEngine;

namespace Skatebirb.FX
{
public class SimpleColdStart : MonoBehaviour
{
	public ParticleSystem systemToStart;

	public int coldCount;

	private void OnEnable()
	{
		if(systemToStart == null)
		{
			return;
		}

		if(coldCount == 0)
		{
			return;
		}
		systemToStart.Emit(coldCount);
	}
}
}
