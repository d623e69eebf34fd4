// Stand-in for the Unity engine (UnityEngine): Bounds (axis-aligned box), Rect (2D rectangle), Ray and Plane.
using System;
using System.Globalization;

namespace UnityEngine
{
	[Serializable]
	public struct Bounds : IEquatable<Bounds>
	{
		Vector3 m_Center;
		Vector3 m_Extents;

		public Bounds(Vector3 center, Vector3 size) { m_Center = center; m_Extents = size * 0.5f; }

		public Vector3 center { get => m_Center; set => m_Center = value; }
		public Vector3 size { get => m_Extents * 2f; set => m_Extents = value * 0.5f; }
		public Vector3 extents { get => m_Extents; set => m_Extents = value; }
		public Vector3 min { get => m_Center - m_Extents; set => SetMinMax(value, max); }
		public Vector3 max { get => m_Center + m_Extents; set => SetMinMax(min, value); }

		public void SetMinMax(Vector3 min, Vector3 max) { m_Extents = (max - min) * 0.5f; m_Center = min + m_Extents; }
		public void Encapsulate(Vector3 point) => SetMinMax(Vector3.Min(min, point), Vector3.Max(max, point));
		public void Encapsulate(Bounds bounds) { Encapsulate(bounds.center - bounds.extents); Encapsulate(bounds.center + bounds.extents); }
		[System.Obsolete("TRIM#UnityEngine/Math/Bounds.cs|UnityEngine.Bounds.Expand(float)#")] public void Expand(float amount) { amount *= 0.5f; m_Extents += new Vector3(amount, amount, amount); }
		[System.Obsolete("TRIM#UnityEngine/Math/Bounds.cs|UnityEngine.Bounds.Expand(Vector3)#")] public void Expand(Vector3 amount) { m_Extents += amount * 0.5f; }

		[System.Obsolete("TRIM#UnityEngine/Math/Bounds.cs|UnityEngine.Bounds.Contains(Vector3)#")] public bool Contains(Vector3 point)
		{
			Vector3 lo = min, hi = max;
			return point.x >= lo.x && point.x <= hi.x && point.y >= lo.y && point.y <= hi.y && point.z >= lo.z && point.z <= hi.z;
		}
		public bool Intersects(Bounds bounds)
		{
			Vector3 aMin = min, aMax = max, bMin = bounds.min, bMax = bounds.max;
			return aMin.x <= bMax.x && aMax.x >= bMin.x && aMin.y <= bMax.y && aMax.y >= bMin.y && aMin.z <= bMax.z && aMax.z >= bMin.z;
		}
		public Vector3 ClosestPoint(Vector3 point) => Vector3.Max(min, Vector3.Min(max, point));
		[System.Obsolete("TRIM#UnityEngine/Math/Bounds.cs|UnityEngine.Bounds.SqrDistance(Vector3)#")] public float SqrDistance(Vector3 point) => (ClosestPoint(point) - point).sqrMagnitude;

		/// <summary>Slab test; distance along the ray to the entry point (0 when the origin is inside).</summary>
		[System.Obsolete("TRIM#UnityEngine/Math/Bounds.cs|UnityEngine.Bounds.IntersectRay(Ray,float)#")] public bool IntersectRay(Ray ray, out float distance)
		{
			float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
			Vector3 o = ray.origin, d = ray.direction, lo = min, hi = max;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(d[i]) < 1E-12f)
				{
					if (o[i] < lo[i] || o[i] > hi[i]) { distance = 0f; return false; }
					continue;
				}
				float inv = 1f / d[i];
				float t1 = (lo[i] - o[i]) * inv, t2 = (hi[i] - o[i]) * inv;
				if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
				if (t1 > tMin) tMin = t1;
				if (t2 < tMax) tMax = t2;
				if (tMin > tMax) { distance = 0f; return false; }
			}
			if (tMax < 0f) { distance = 0f; return false; }
			distance = tMin > 0f ? tMin : 0f;
			return true;
		}
		[System.Obsolete("TRIM#UnityEngine/Math/Bounds.cs|UnityEngine.Bounds.IntersectRay(Ray)#")] public bool IntersectRay(Ray ray) => IntersectRay(ray, out _);

		[System.Obsolete("TRIM#UnityEngine/Math/Bounds.cs|UnityEngine.Bounds.op==(Bounds,Bounds)#")] public static bool operator ==(Bounds lhs, Bounds rhs) => lhs.center == rhs.center && lhs.extents == rhs.extents;
		[System.Obsolete("TRIM#UnityEngine/Math/Bounds.cs|UnityEngine.Bounds.op!=(Bounds,Bounds)#")] public static bool operator !=(Bounds lhs, Bounds rhs) => !(lhs == rhs);
		public override bool Equals(object other) => other is Bounds b && Equals(b);
		public bool Equals(Bounds other) => m_Center.Equals(other.m_Center) && m_Extents.Equals(other.m_Extents);
		public override int GetHashCode() => m_Center.GetHashCode() ^ (m_Extents.GetHashCode() << 2);
		public override string ToString() => "Center: " + m_Center + ", Extents: " + m_Extents;
	}

	[Serializable]
	public struct Rect : IEquatable<Rect>
	{
		float m_XMin, m_YMin, m_Width, m_Height;

		public Rect(float x, float y, float width, float height) { m_XMin = x; m_YMin = y; m_Width = width; m_Height = height; }
		[System.Obsolete("TRIM#UnityEngine/Math/Bounds.cs|UnityEngine.Rect..ctor(Vector2,Vector2)#")] public Rect(Vector2 position, Vector2 size) : this(position.x, position.y, size.x, size.y) { }
		[System.Obsolete("TRIM#UnityEngine/Math/Bounds.cs|UnityEngine.Rect..ctor(Rect)#")] public Rect(Rect source) : this(source.m_XMin, source.m_YMin, source.m_Width, source.m_Height) { }

		[System.Obsolete("TRIM#UnityEngine/Math/Bounds.cs|UnityEngine.Rect.zero#")] public static Rect zero => new Rect(0f, 0f, 0f, 0f);
		[System.Obsolete("TRIM#UnityEngine/Math/Bounds.cs|UnityEngine.Rect.MinMaxRect(float,float,float,float)#")] public static Rect MinMaxRect(float xmin, float ymin, float xmax, float ymax) => new Rect(xmin, ymin, xmax - xmin, ymax - ymin);

		[System.Obsolete("TRIM#UnityEngine/Math/Bounds.cs|UnityEngine.Rect.x#")] public float x { get => m_XMin; set => m_XMin = value; }
		[System.Obsolete("TRIM#UnityEngine/Math/Bounds.cs|UnityEngine.Rect.y#")] public float y { get => m_YMin; set => m_YMin = value; }
		public float width { get => m_Width; set => m_Width = value; }
		public float height { get => m_Height; set => m_Height = value; }
		[System.Obsolete("TRIM#UnityEngine/Math/Bounds.cs|UnityEngine.Rect.position#")] public Vector2 position { get => new Vector2(m_XMin, m_YMin); set { m_XMin = value.x; m_YMin = value.y; } }
		[System.Obsolete("TRIM#UnityEngine/Math/Bounds.cs|UnityEngine.Rect.size#")] public Vector2 size { get => new Vector2(m_Width, m_Height); set { m_Width = value.x; m_Height = value.y; } }
		[System.Obsolete("TRIM#UnityEngine/Math/Bounds.cs|UnityEngine.Rect.center#")] public Vector2 center { get => new Vector2(m_XMin + m_Width / 2f, m_YMin + m_Height / 2f); set { m_XMin = value.x - m_Width / 2f; m_YMin = value.y - m_Height / 2f; } }
		[System.Obsolete("TRIM#UnityEngine/Math/Bounds.cs|UnityEngine.Rect.min#")] public Vector2 min { get => new Vector2(xMin, yMin); set { xMin = value.x; yMin = value.y; } }
		[System.Obsolete("TRIM#UnityEngine/Math/Bounds.cs|UnityEngine.Rect.max#")] public Vector2 max { get => new Vector2(xMax, yMax); set { xMax = value.x; yMax = value.y; } }
		public float xMin { get => m_XMin; set { float oldxmax = xMax; m_XMin = value; m_Width = oldxmax - m_XMin; } }
		public float yMin { get => m_YMin; set { float oldymax = yMax; m_YMin = value; m_Height = oldymax - m_YMin; } }
		public float xMax { get => m_Width + m_XMin; set => m_Width = value - m_XMin; }
		public float yMax { get => m_Height + m_YMin; set => m_Height = value - m_YMin; }

		[System.Obsolete("TRIM#UnityEngine/Math/Bounds.cs|UnityEngine.Rect.Set(float,float,float,float)#")] public void Set(float x, float y, float width, float height) { m_XMin = x; m_YMin = y; m_Width = width; m_Height = height; }
		[System.Obsolete("TRIM#UnityEngine/Math/Bounds.cs|UnityEngine.Rect.Contains(Vector2)#")] public bool Contains(Vector2 point) => point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax;
		[System.Obsolete("TRIM#UnityEngine/Math/Bounds.cs|UnityEngine.Rect.Contains(Vector3)#")] public bool Contains(Vector3 point) => Contains((Vector2)point);
		[System.Obsolete("TRIM#UnityEngine/Math/Bounds.cs|UnityEngine.Rect.Overlaps(Rect)#")] public bool Overlaps(Rect other) => other.xMax > xMin && other.xMin < xMax && other.yMax > yMin && other.yMin < yMax;

		public static bool operator ==(Rect lhs, Rect rhs) => lhs.m_XMin == rhs.m_XMin && lhs.m_YMin == rhs.m_YMin && lhs.m_Width == rhs.m_Width && lhs.m_Height == rhs.m_Height;
		[System.Obsolete("TRIM#UnityEngine/Math/Bounds.cs|UnityEngine.Rect.op!=(Rect,Rect)#")] public static bool operator !=(Rect lhs, Rect rhs) => !(lhs == rhs);
		public override bool Equals(object other) => other is Rect r && Equals(r);
		public bool Equals(Rect other) => this == other;
		public override int GetHashCode() => m_XMin.GetHashCode() ^ (m_Width.GetHashCode() << 2) ^ (m_YMin.GetHashCode() >> 2) ^ (m_Height.GetHashCode() >> 1);
		public override string ToString() => string.Format(CultureInfo.InvariantCulture, "(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", m_XMin, m_YMin, m_Width, m_Height);
	}

	public struct Ray
	{
		Vector3 m_Origin;
		Vector3 m_Direction;

		public Ray(Vector3 origin, Vector3 direction) { m_Origin = origin; m_Direction = direction.normalized; }
		public Vector3 origin { get => m_Origin; set => m_Origin = value; }
		public Vector3 direction { get => m_Direction; set => m_Direction = value.normalized; }
		[System.Obsolete("TRIM#UnityEngine/Math/Bounds.cs|UnityEngine.Ray.GetPoint(float)#")] public Vector3 GetPoint(float distance) => m_Origin + m_Direction * distance;
		public override string ToString() => "Origin: " + m_Origin + ", Dir: " + m_Direction;
	}

	public struct Plane
	{
		[System.Obsolete("TRIM#UnityEngine/Math/Bounds.cs|UnityEngine.Plane.m_Normal#")] Vector3 m_Normal;
		[System.Obsolete("TRIM#UnityEngine/Math/Bounds.cs|UnityEngine.Plane.m_Distance#")] float m_Distance;

		[System.Obsolete("TRIM#UnityEngine/Math/Bounds.cs|UnityEngine.Plane..ctor(Vector3,Vector3)#")] public Plane(Vector3 inNormal, Vector3 inPoint) { m_Normal = inNormal.normalized; m_Distance = -Vector3.Dot(m_Normal, inPoint); }
		[System.Obsolete("TRIM#UnityEngine/Math/Bounds.cs|UnityEngine.Plane..ctor(Vector3,float)#")] public Plane(Vector3 inNormal, float d) { m_Normal = inNormal.normalized; m_Distance = d; }
		[System.Obsolete("TRIM#UnityEngine/Math/Bounds.cs|UnityEngine.Plane.normal#")] public Vector3 normal { get => m_Normal; set => m_Normal = value; }
		[System.Obsolete("TRIM#UnityEngine/Math/Bounds.cs|UnityEngine.Plane.distance#")] public float distance { get => m_Distance; set => m_Distance = value; }
		[System.Obsolete("TRIM#UnityEngine/Math/Bounds.cs|UnityEngine.Plane.GetDistanceToPoint(Vector3)#")] public float GetDistanceToPoint(Vector3 point) => Vector3.Dot(m_Normal, point) + m_Distance;
		[System.Obsolete("TRIM#UnityEngine/Math/Bounds.cs|UnityEngine.Plane.GetSide(Vector3)#")] public bool GetSide(Vector3 point) => GetDistanceToPoint(point) > 0f;
		[System.Obsolete("TRIM#UnityEngine/Math/Bounds.cs|UnityEngine.Plane.ClosestPointOnPlane(Vector3)#")] public Vector3 ClosestPointOnPlane(Vector3 point) => point - m_Normal * GetDistanceToPoint(point);
		[System.Obsolete("TRIM#UnityEngine/Math/Bounds.cs|UnityEngine.Plane.Raycast(Ray,float)#")] public bool Raycast(Ray ray, out float enter)
		{
			float vdot = Vector3.Dot(ray.direction, m_Normal);
			float ndot = -Vector3.Dot(ray.origin, m_Normal) - m_Distance;
			if (Math.Abs(vdot) < 1E-12f) { enter = 0f; return false; }
			enter = ndot / vdot;
			return enter > 0f;
		}
	}
}
