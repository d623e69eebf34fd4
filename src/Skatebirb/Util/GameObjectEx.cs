/*
 * Extension methods for GameObject hierarchies: one pushes a layer down through every descendant,
 * the other checks ancestry upward.
 */
using UnityEngine;
using Rewired;

namespace Skatebirb.Util
{	
	public static class GameObjectEx
	{
		public static void SetLayerRecursive(this GameObject parent, int newLayer, bool ignoreColliders = true)
		{
			parent.layer = newLayer;
			if (parent.transform.childCount == 0)
			{
				return;
			}

			for (int i = 0; i < parent.transform.childCount; i++)
			{
				var child = parent.transform.GetChild(i).gameObject;
				if (child == null) continue;

				// Recursing depth-first means every descendant at any depth ends up on newLayer.
				SetLayerRecursive(child, newLayer);
			}
		}

		public static bool IsThisOrChildOf(this GameObject parent, GameObject targetObj)
		{
			if (parent == targetObj) return true;

			Transform startFrom = parent.transform;
			Transform targetObjTransform = targetObj.transform;
			
			// Setting an upper limit here, so we never walk an unbounded hierarchy.
			int rollingLimit = 100;
			// Walks upward starting from parent's own parent, so true means targetObj is parent
			// itself or one of its ancestors. After 100 steps it logs and returns false.
			while (startFrom.parent != null)
			{
				startFrom = startFrom.parent;
				if (startFrom == targetObjTransform) return true;

				rollingLimit--;
				if (rollingLimit <= 0)
				{
					Debug.Log("IsThisOrChildOf() ERROR - Holy shit you did this on something that was 100 deep in a hierarchy, that is NOT safe");
					break;
				}
			}

			return false;
		}
	}
}
