using UnityEngine;

namespace Skatebirb.Util
{
	/// <summary>
	/// Makes plain marker objects (a cube, a line, a tall line) that show where rails and lip
	/// nubbins are; the caller parents them and may add a collider.
	/// </summary>
	public static class TemporaryShape
	{
		public static GameObject Cube(Vector3 position, Color color = default(Color), float debugVisRadius = 0.1f)
		{
			return MakeShape("Temporary Cube", position, Quaternion.identity, Vector3.one * (debugVisRadius * 2f), color);
		}

		public static GameObject Line(Vector3 start, Vector3 end, Color color = default(Color), float debugVisRadius = 0.1f)
		{
			return MakeLine("Temporary Line", start, end, color, debugVisRadius, debugVisRadius * 2f);
		}

		/// <summary>
		/// A line lineHeight tall, centred on the segment from start to end.
		/// </summary>
		public static GameObject TallLine(Vector3 start, Vector3 end, Color color = default(Color), float debugVisRadius = 0.1f, float lineHeight = 1f)
		{
			return MakeLine("Temporary Tall Line", start, end, color, debugVisRadius, lineHeight);
		}

		private static GameObject MakeLine(string name, Vector3 start, Vector3 end, Color color, float debugVisRadius, float height)
		{
			Vector3 delta = end - start;
			Quaternion rot = MathHelper.IsNearZero(delta) ? Quaternion.identity : Quaternion.LookRotation(delta);
			return MakeShape(name, (start + end) * 0.5f, rot, new Vector3(debugVisRadius * 2f, height, delta.magnitude), color);
		}

		private static GameObject MakeShape(string name, Vector3 position, Quaternion rotation, Vector3 scale, Color color)
		{
			GameObject shape = new GameObject(name);
			shape.transform.position = position;
			shape.transform.rotation = rotation;
			shape.transform.localScale = scale;

			MeshRenderer rend = shape.AddComponent<MeshRenderer>();
			if (rend.material != null)
			{
				rend.material.SetColor("_Color", color);
			}
			return shape;
		}
	}
}
