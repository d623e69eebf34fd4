/*
 * Spins a transform about a fixed axis at degreesPerSecond. Start sets the first angle, which is a
 * fixed value, a random value or one read from the prefab. Update then multiplies in
 * degreesPerSecond times the frame time on every frame.
 */
using UnityEngine;

namespace MiveNix
{
	public class ApplyConstantRotation : MonoBehaviour
	{
		public Transform target;
		public float degreesPerSecond = 90;
		public Vector3 axis = new Vector3(0, 1, 0);
		public float initialRotation;
		public bool randomStart = false;
		public bool tryToUsePrefabEulers;

		void Start()
		{
			// If we aren't using a separate target, use our current rotation
			if (target == null)
			{
				target = gameObject.transform;
			}

			axis.Normalize();

			if (tryToUsePrefabEulers)
			{
				// Copies the Euler angle of the first axis component above 0.1, checked in x, y, z
				// order; for axis (0,1,0) this reads eulerAngles.y.
				if (Mathf.Abs(axis.x) > .1f)
				{
					initialRotation = target.eulerAngles.x;
				}
				else if (Mathf.Abs(axis.y) > .1f)
				{
					initialRotation = target.eulerAngles.y;
				}
				else if (Mathf.Abs(axis.z) > .1f)
				{
					initialRotation = target.eulerAngles.z;
				}
			}

			if (randomStart)
			{
				target.localRotation = Quaternion.AngleAxis(Random.Range(0f, 360f), axis);
			}
			else
			{
				target.localRotation = Quaternion.AngleAxis(initialRotation, axis);
			}
		}

		void OnEnable()
		{
			if (target == null)
			{
				target = gameObject.transform;
			}

			if (randomStart)
			{
				// OnEnable runs before Start on the first enable, so Start's assignment replaces
				// this; on later re-enables this adds a random turn.
				target.localRotation *= Quaternion.AngleAxis(Random.Range(0f, 360f), axis);
			}
		}

		void Update()
		{
			if (target == null)
			{
				return;
			}

			var delta = Time.deltaTime;

			target.localRotation *= Quaternion.AngleAxis(degreesPerSecond * delta, axis);
		}
	}
}
