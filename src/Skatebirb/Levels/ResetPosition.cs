using System.Linq;
using UnityEngine;

namespace Skatebirb.Levels
{
	/// <summary>
	/// Puts a board back at the level's start or at the level's ResetPoints.
	/// </summary>
	public static class ResetPosition
	{
		/// <summary>
		/// A board this close to the point it was last cycled to counts as still standing there,
		/// so the next cycling reset moves on to the following point.
		/// </summary>
		private const float CycleRadius = 1.5f;

		private static ResetPoint lastCycledTo;

		/// <summary>
		/// Teleports to the level start. With no ResetPoint marked as the start, the board's pose
		/// now becomes the start (a new marked ResetPoint) and the board stays where it is.
		/// </summary>
		public static void ResetToStart(ISkateboardGateway board)
		{
			if (board == null || board.RigidBody == null)
			{
				return;
			}

			ResetPoint start = GetPoints().FirstOrDefault(p => p.isLevelStart);
			if (start != null)
			{
				TeleportTo(board, start);
				return;
			}

			Transform boardTr = board.RigidBody.transform;
			GameObject startObj = new GameObject("Level Start Reset Point");
			startObj.transform.position = boardTr.position;
			startObj.transform.rotation = boardTr.rotation;
			startObj.AddComponent<ResetPoint>().isLevelStart = true;
		}

		/// <summary>
		/// Teleports to the nearest active ResetPoint, or to the start when there is none.
		/// </summary>
		public static void ResetToNearest(ISkateboardGateway board)
		{
			if (board == null || board.RigidBody == null)
			{
				return;
			}

			ResetPoint nearest = FindNearest(GetPoints(), board.RigidBody.position);
			if (nearest == null)
			{
				ResetToStart(board);
				return;
			}
			TeleportTo(board, nearest);
		}

		/// <summary>
		/// The first reset goes to the nearest point; while the board is still at the point it was
		/// last sent to, each reset goes on to the next point, in name order, wrapping around.
		/// </summary>
		public static void ResetToNearestThenCycle(ISkateboardGateway board)
		{
			if (board == null || board.RigidBody == null)
			{
				return;
			}

			ResetPoint[] points = GetPoints();
			if (points.Length == 0)
			{
				ResetToStart(board);
				return;
			}

			Vector3 boardPos = board.RigidBody.position;
			int lastIndex = System.Array.IndexOf(points, lastCycledTo);
			ResetPoint target;
			if (lastIndex >= 0 && (lastCycledTo.transform.position - boardPos).magnitude < CycleRadius)
			{
				target = points[(lastIndex + 1) % points.Length];
			}
			else
			{
				target = FindNearest(points, boardPos);
			}

			lastCycledTo = target;
			TeleportTo(board, target);
		}

		private static ResetPoint[] GetPoints()
		{
			return Object.FindObjectsOfType<ResetPoint>()
				.Where(p => p != null && p.gameObject.activeInHierarchy)
				.OrderBy(p => p.name, System.StringComparer.Ordinal)
				.ToArray();
		}

		private static ResetPoint FindNearest(ResetPoint[] points, Vector3 pos)
		{
			ResetPoint nearest = null;
			float nearestDist = float.MaxValue;
			foreach (ResetPoint point in points)
			{
				float dist = (point.transform.position - pos).sqrMagnitude;
				if (dist < nearestDist)
				{
					nearestDist = dist;
					nearest = point;
				}
			}
			return nearest;
		}

		private static void TeleportTo(ISkateboardGateway board, ResetPoint point)
		{
			board.Teleport(point.transform.position, point.transform.rotation);
		}
	}
}
