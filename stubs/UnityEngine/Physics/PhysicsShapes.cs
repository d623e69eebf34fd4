// Stand-in for the Unity engine (UnityEngine.StandIn): the world shapes the physics stand-in tests - an oriented box
// or a sphere - with ray casts, closest points and penetration (separating axes for boxes).
using System;
using System.Collections.Generic;

namespace UnityEngine.StandIn
{
	internal struct PhysShape
	{
		public bool IsSphere;
		public Vector3 C;
		public Vector3 A0, A1, A2;
		public Vector3 H;
		public float R;

		public static PhysShape Sphere(Vector3 center, float radius) => new PhysShape { IsSphere = true, C = center, R = Math.Abs(radius), A0 = Vector3.right, A1 = Vector3.up, A2 = Vector3.forward, H = Vector3.one * Math.Abs(radius) };
		public static PhysShape Box(Vector3 center, Quaternion rotation, Vector3 halfExtents) => new PhysShape
		{
			C = center,
			A0 = (rotation * Vector3.right).normalized, A1 = (rotation * Vector3.up).normalized, A2 = (rotation * Vector3.forward).normalized,
			H = new Vector3(Math.Abs(halfExtents.x), Math.Abs(halfExtents.y), Math.Abs(halfExtents.z))
		};

		public Vector3 Axis(int i) => i == 0 ? A0 : (i == 1 ? A1 : A2);
		public Vector3 ToLocal(Vector3 p) { Vector3 d = p - C; return new Vector3(Vector3.Dot(d, A0), Vector3.Dot(d, A1), Vector3.Dot(d, A2)); }
		public Vector3 FromLocal(Vector3 l) => C + A0 * l.x + A1 * l.y + A2 * l.z;

		/// <summary>
		/// A box grows by s along each half-extent and keeps square corners. A sphere cast built on
		/// it therefore counts hits near edges and corners that Unity's rounded sweep would miss.
		/// </summary>
		public PhysShape Inflated(float s)
		{
			var r = this;
			if (IsSphere) { r.R += s; r.H = Vector3.one * r.R; }
			else r.H += new Vector3(s, s, s);
			return r;
		}

		public Bounds Bounds
		{
			get
			{
				if (IsSphere) return new Bounds(C, Vector3.one * (2f * R));
				Vector3 e = new Vector3(
					Math.Abs(A0.x) * H.x + Math.Abs(A1.x) * H.y + Math.Abs(A2.x) * H.z,
					Math.Abs(A0.y) * H.x + Math.Abs(A1.y) * H.y + Math.Abs(A2.y) * H.z,
					Math.Abs(A0.z) * H.x + Math.Abs(A1.z) * H.y + Math.Abs(A2.z) * H.z);
				return new Bounds(C, e * 2f);
			}
		}

		public bool Contains(Vector3 p, float tolerance = 0f)
		{
			if (IsSphere) return (p - C).sqrMagnitude <= (R + tolerance) * (R + tolerance);
			Vector3 l = ToLocal(p);
			return Math.Abs(l.x) <= H.x + tolerance && Math.Abs(l.y) <= H.y + tolerance && Math.Abs(l.z) <= H.z + tolerance;
		}

		/// <summary>The point of the shape closest to p (p itself when inside).</summary>
		public Vector3 ClosestPoint(Vector3 p)
		{
			if (IsSphere)
			{
				Vector3 d = p - C;
				return d.sqrMagnitude <= R * R ? p : C + d.normalized * R;
			}
			Vector3 l = ToLocal(p);
			return FromLocal(new Vector3(Mathf.Clamp(l.x, -H.x, H.x), Mathf.Clamp(l.y, -H.y, H.y), Mathf.Clamp(l.z, -H.z, H.z)));
		}

		public Vector3 Support(Vector3 dir)
		{
			if (IsSphere) return C + dir.normalized * R;
			return C + A0 * (Vector3.Dot(dir, A0) >= 0f ? H.x : -H.x) + A1 * (Vector3.Dot(dir, A1) >= 0f ? H.y : -H.y) + A2 * (Vector3.Dot(dir, A2) >= 0f ? H.z : -H.z);
		}

		public Vector3[] Corners()
		{
			var r = new Vector3[8];
			int k = 0;
			for (int i = -1; i <= 1; i += 2)
				for (int j = -1; j <= 1; j += 2)
					for (int m = -1; m <= 1; m += 2)
						r[k++] = FromLocal(new Vector3(H.x * i, H.y * j, H.z * m));
			return r;
		}

		/// <summary>Ray (unit direction) against the shape's surface from outside; a ray starting inside hits nothing.</summary>
		public bool Raycast(Vector3 origin, Vector3 dir, float maxDistance, out float distance, out Vector3 normal)
		{
			distance = 0f; normal = Vector3.zero;
			if (IsSphere)
			{
				Vector3 m = origin - C;
				float b = Vector3.Dot(m, dir), c = Vector3.Dot(m, m) - R * R;
				if (c <= 0f || b > 0f) return false;
				float disc = b * b - c;
				if (disc < 0f) return false;
				float t = -b - (float)Math.Sqrt(disc);
				if (t < 0f || t > maxDistance) return false;
				distance = t;
				normal = (origin + dir * t - C).normalized;
				return true;
			}
			Vector3 o = ToLocal(origin);
			Vector3 d = new Vector3(Vector3.Dot(dir, A0), Vector3.Dot(dir, A1), Vector3.Dot(dir, A2));
			if (Math.Abs(o.x) <= H.x && Math.Abs(o.y) <= H.y && Math.Abs(o.z) <= H.z) return false;
			float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
			int enterAxis = -1; float enterSign = 0f;
			for (int i = 0; i < 3; i++)
			{
				float oi = o[i], di = d[i], hi = H[i];
				if (Math.Abs(di) < 1E-9f)
				{
					if (oi < -hi || oi > hi) return false;
					continue;
				}
				float inv = 1f / di;
				float t1 = (-hi - oi) * inv, t2 = (hi - oi) * inv;
				float s = -1f;
				if (t1 > t2) { float tt = t1; t1 = t2; t2 = tt; s = 1f; }
				if (t1 > tMin) { tMin = t1; enterAxis = i; enterSign = s; }
				if (t2 < tMax) tMax = t2;
				if (tMin > tMax) return false;
			}
			if (enterAxis < 0 || tMin < 0f || tMin > maxDistance) return false;
			distance = tMin;
			normal = Axis(enterAxis) * enterSign;
			return true;
		}
	}

	internal static class PhysGeometry
	{
		/// <summary>
		/// Whether a touches or overlaps b. normal points from b towards a (the way to push a out of b), depth is how far
		/// (0 when just touching), point is where they meet; contacts (optional) receives the contact points.
		/// </summary>
		public static bool Penetration(in PhysShape a, in PhysShape b, out Vector3 normal, out float depth, out Vector3 point, List<Vector3> contacts = null)
		{
			if (a.IsSphere && b.IsSphere)
			{
				Vector3 d = a.C - b.C;
				float dist = d.magnitude;
				depth = a.R + b.R - dist;
				normal = dist > 1E-6f ? d / dist : Vector3.up;
				point = b.C + normal * b.R;
				if (depth < 0f) return false;
				contacts?.Add(point);
				return true;
			}
			if (a.IsSphere) return SphereBox(a, b, out normal, out depth, out point, contacts);
			if (b.IsSphere)
			{
				bool hit = SphereBox(b, a, out normal, out depth, out point, null);
				normal = -normal;
				point = b.C + normal * b.R;
				if (hit) contacts?.Add(point);
				return hit;
			}
			return BoxBox(a, b, out normal, out depth, out point, contacts);
		}

		public static bool Overlaps(in PhysShape a, in PhysShape b) => Penetration(a, b, out _, out _, out _);

		static bool SphereBox(in PhysShape s, in PhysShape box, out Vector3 normal, out float depth, out Vector3 point, List<Vector3> contacts)
		{
			Vector3 l = box.ToLocal(s.C);
			Vector3 q = new Vector3(Mathf.Clamp(l.x, -box.H.x, box.H.x), Mathf.Clamp(l.y, -box.H.y, box.H.y), Mathf.Clamp(l.z, -box.H.z, box.H.z));
			Vector3 diff = l - q;
			float dist = diff.magnitude;
			if (dist > 1E-6f)
			{
				depth = s.R - dist;
				Vector3 nl = diff / dist;
				normal = (box.A0 * nl.x + box.A1 * nl.y + box.A2 * nl.z).normalized;
				point = box.FromLocal(q);
			}
			else
			{
				int best = 0; float bestGap = float.PositiveInfinity;
				for (int i = 0; i < 3; i++)
				{
					float gap = box.H[i] - Math.Abs(l[i]);
					if (gap < bestGap) { bestGap = gap; best = i; }
				}
				float sign = l[best] >= 0f ? 1f : -1f;
				normal = box.Axis(best) * sign;
				depth = s.R + bestGap;
				Vector3 f = l; f[best] = box.H[best] * sign;
				point = box.FromLocal(f);
			}
			if (depth < 0f) return false;
			contacts?.Add(point);
			return true;
		}

		static bool BoxBox(in PhysShape a, in PhysShape b, out Vector3 normal, out float depth, out Vector3 point, List<Vector3> contacts)
		{
			Vector3 t = a.C - b.C;
			float best = float.PositiveInfinity, bestScore = float.PositiveInfinity;
			Vector3 bestAxis = Vector3.up;
			normal = Vector3.up; depth = 0f; point = a.C;
			for (int k = 0; k < 15; k++)
			{
				Vector3 L;
				bool edge = false;
				if (k < 3) L = a.Axis(k);
				else if (k < 6) L = b.Axis(k - 3);
				else
				{
					L = Vector3.Cross(a.Axis((k - 6) / 3), b.Axis((k - 6) % 3));
					float m = L.magnitude;
					if (m < 1E-5f) continue;
					L /= m;
					edge = true;
				}
				float ra = a.H.x * Math.Abs(Vector3.Dot(a.A0, L)) + a.H.y * Math.Abs(Vector3.Dot(a.A1, L)) + a.H.z * Math.Abs(Vector3.Dot(a.A2, L));
				float rb = b.H.x * Math.Abs(Vector3.Dot(b.A0, L)) + b.H.y * Math.Abs(Vector3.Dot(b.A1, L)) + b.H.z * Math.Abs(Vector3.Dot(b.A2, L));
				float dist = Vector3.Dot(t, L);
				float overlap = ra + rb - Math.Abs(dist);
				if (overlap < 0f) { depth = overlap; return false; }
				// prefer face axes over nearly equal edge axes (steadier resting contacts)
				float score = edge ? overlap * 1.05f + 1E-4f : overlap;
				if (score < bestScore) { bestScore = score; best = overlap; bestAxis = dist >= 0f ? L : -L; }
			}
			normal = bestAxis;
			depth = best;
			var pts = contacts ?? new List<Vector3>();
			int start = pts.Count;
			const float tol = 1E-3f;
			foreach (var c in a.Corners()) if (b.Contains(c, tol)) pts.Add(c);
			if (pts.Count == start) foreach (var c in b.Corners()) if (a.Contains(c, tol)) pts.Add(c);
			if (pts.Count == start) pts.Add((a.Support(-normal) + b.Support(normal)) * 0.5f);
			Vector3 sum = Vector3.zero;
			for (int i = start; i < pts.Count; i++) sum += pts[i];
			point = sum / (pts.Count - start);
			return true;
		}
	}
}
