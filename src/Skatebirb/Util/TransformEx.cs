using UnityEngine;

namespace Skatebirb.Util
{
	public static class TransformEx
	{
		/// <summary>
		/// Searches all descendants, depth first, for the first one with this name; null if none.
		/// </summary>
		public static Transform FindChildRecursive(this Transform parent, string name)
		{
			for (int i = 0; i < parent.childCount; i++)
			{
				Transform child = parent.GetChild(i);
				if (child.name == name)
				{
					return child;
				}

				Transform found = child.FindChildRecursive(name);
				if (found != null)
				{
					return found;
				}
			}

			return null;
		}
	}
}
