/*
 * Shows or hides two optional objects by the distance from this transform to distanceTo. This
 * class leaves distanceTo null, so nothing changes in Update until a subclass sets it. OnEnable
 * resets both objects to the far state.
 */
using UnityEngine;
using UnityEngine.UI;
using Skatebirb.Managers;

namespace Skatebirb.Util
{	
	/// Enables or disables objects depending on the distance to a target transform.
	public class EnableBasedOnDistanceTo : MonoBehaviour
	{
		protected Transform distanceTo = null;

		public float closeEnough = 10f;

		[Tooltip("This is the slosh distance where you have to get this much further away before we're too-far again, to avoid on/off/on/off flickering")]
		public float betweenSlosh = 0.1f;

		public GameObject enableIfCloseEnough;
		public GameObject disableIfCloseEnough;

		protected virtual void OnEnable()
		{
			if (enableIfCloseEnough != null)
			{
				enableIfCloseEnough.SetActive(false);
			}
			if (disableIfCloseEnough != null)
			{
				disableIfCloseEnough.SetActive(true);
			}
		}

		protected virtual void Update()
		{
			if (distanceTo == null) return;

			float distance = Vector3.Distance(this.transform.position, distanceTo.position);

			if (enableIfCloseEnough != null)
			{
				if (!enableIfCloseEnough.activeSelf)
				{
					// Turning on needs a distance under closeEnough, but turning off needs one
					// over closeEnough + betweenSlosh. With 10 and 0.1, a distance of 9.9 enables,
					// 10.05 keeps the current state, and 10.2 disables.
					if (distance < closeEnough)
					{
						enableIfCloseEnough.SetActive(true);
					}
				}
				else
				{
					if (distance > closeEnough + betweenSlosh)
					{
						enableIfCloseEnough.SetActive(false);
					}
				}
			}

			if (disableIfCloseEnough != null)
			{
				// When both objects are set, this one just mirrors the opposite of the other and
				// skips its own distance test.
				if (enableIfCloseEnough != null)
				{
					disableIfCloseEnough.SetActive(!enableIfCloseEnough.activeSelf);
				}
				else
				{
					if (disableIfCloseEnough.activeSelf)
					{
						if (distance < closeEnough)
						{
							disableIfCloseEnough.SetActive(false);
						}
					}
					else
					{
						if (distance > closeEnough + betweenSlosh)
						{
							disableIfCloseEnough.SetActive(true);
						}
					}
				}
			}
		}
	}
}
