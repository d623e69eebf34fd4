// Stand-in for the Unity engine (UnityEngine.StandIn): the physics world - the registry of enabled colliders and bodies
// in the live scenes, the queries behind Physics.*, and the fixed step: bodies that are not kinematic move by gravity,
// forces and velocity; a body entering a solid collider is pushed out along the shortest way and loses its velocity into
// the surface at the contact point (which turns a body free to turn); fixed joints then hold their bodies together
// (Joint.cs); collision and trigger messages are sent when contacts start, stay and end.
using System;
using System.Collections.Generic;

namespace UnityEngine.StandIn
{
	internal static class PhysicsWorld
	{
		internal static readonly Vector3 DefaultGravity = new Vector3(0f, -9.81f, 0f);
		internal static Vector3 s_Gravity = DefaultGravity;
		internal static bool s_QueriesHitTriggers = true;
		internal static bool s_AutoSimulation = true;

		static readonly List<Collider> s_Colliders = new List<Collider>();
		static readonly List<Rigidbody> s_Bodies = new List<Rigidbody>();
		static readonly HashSet<(int, int)> s_IgnoredPairs = new HashSet<(int, int)>();
		static readonly int[] s_LayerIgnore = new int[32];

		sealed class Contact
		{
			public Collider A, B;          // A belongs to the moving body
			public Vector3 Normal;         // from B towards A
			public float Depth;
			public List<Vector3> Points;
			public Vector3 Impulse;        // impulse the contact gave A this step (out of B)
			public Vector3 RelativeVelocity; // A's velocity minus B's
		}

		static Dictionary<(int, int), Contact> s_Collisions = new Dictionary<(int, int), Contact>();
		static Dictionary<(int, int), (Collider, Collider)> s_Triggers = new Dictionary<(int, int), (Collider, Collider)>();
		static readonly Dictionary<Collider, Rigidbody> s_AttachedCache = new Dictionary<Collider, Rigidbody>();
		static bool s_InStep;

		static PhysicsWorld()
		{
			Engine.FixedStepped += dt => { if (s_AutoSimulation) Step(dt); };
			Engine.OnReset += Reset;
		}

		static void Reset()
		{
			s_Colliders.Clear();
			s_Bodies.Clear();
			s_IgnoredPairs.Clear();
			Array.Clear(s_LayerIgnore, 0, 32);
			s_Collisions.Clear();
			s_Triggers.Clear();
			s_AttachedCache.Clear();
			s_Gravity = DefaultGravity;
			s_QueriesHitTriggers = true;
			s_AutoSimulation = true;
		}

		// ------------------------------------------------------------ registry
		internal static void Add(Collider c) { if (!s_Colliders.Contains(c)) s_Colliders.Add(c); }
		internal static void Remove(Collider c) => s_Colliders.Remove(c);
		internal static void Add(Rigidbody rb) { if (!s_Bodies.Contains(rb)) s_Bodies.Add(rb); }
		internal static void Remove(Rigidbody rb) => s_Bodies.Remove(rb);

		static bool Live(Component c) => (object)c != null && !c.m_Destroyed && c.m_OnEnabled;

		internal static Rigidbody AttachedBody(Collider c)
		{
			if ((object)c == null || c.m_Destroyed || c.gameObject == null) return null;
			if (s_InStep && s_AttachedCache.TryGetValue(c, out var cached)) return cached;
			Rigidbody found = null;
			for (var t = c.transform; t != null; t = t.parent)
			{
				var rb = t.gameObject.GetComponent<Rigidbody>();
				if (rb != null) { found = rb; break; }
			}
			if (s_InStep) s_AttachedCache[c] = found;
			return found;
		}

		static List<Collider> BodyColliders(Rigidbody rb, bool solidOnly)
		{
			var l = new List<Collider>();
			foreach (var c in s_Colliders)
				if (Live(c) && (!solidOnly || !c.isTrigger) && AttachedBody(c) == rb) l.Add(c);
			return l;
		}

		/// <summary>Local centre of the body's solid colliders (zero without any).</summary>
		internal static Vector3 ColliderCenter(Rigidbody rb)
		{
			var cols = BodyColliders(rb, true);
			if (cols.Count == 0) return Vector3.zero;
			Vector3 sum = Vector3.zero;
			foreach (var c in cols) sum += c.WorldShape().C;
			return rb.transform.InverseTransformPoint(sum / cols.Count);
		}

		/// <summary>Inertia of a solid box as big as the body's solid colliders (in the body's axes), a 1 m cube without any.</summary>
		internal static Vector3 BoxInertia(Rigidbody rb)
		{
			var t = rb.transform;
			Quaternion inv = Quaternion.Inverse(t.rotation);
			Vector3 pos = t.position;
			bool any = false;
			Vector3 lo = Vector3.zero, hi = Vector3.zero;
			foreach (var c in BodyColliders(rb, true))
			{
				var s = c.WorldShape();
				IEnumerable<Vector3> pts = s.IsSphere
					? new[] { s.C + t.right * s.R, s.C - t.right * s.R, s.C + t.up * s.R, s.C - t.up * s.R, s.C + t.forward * s.R, s.C - t.forward * s.R }
					: s.Corners();
				foreach (var p in pts)
				{
					Vector3 l = inv * (p - pos);
					if (!any) { lo = hi = l; any = true; }
					else { lo = Vector3.Min(lo, l); hi = Vector3.Max(hi, l); }
				}
			}
			// A sphere collider counts here as the cube around it. With radius 0.5 and mass 1,
			// each axis gets 1/12·(1+1) ≈ 0.167. Unity instead derives the inertia from the shape,
			// giving a solid sphere's 2/5·m·r² = 0.1.
			Vector3 size = any ? hi - lo : Vector3.one;
			float m = rb.mass / 12f;
			return new Vector3(
				Math.Max(1E-4f, m * (size.y * size.y + size.z * size.z)),
				Math.Max(1E-4f, m * (size.x * size.x + size.z * size.z)),
				Math.Max(1E-4f, m * (size.x * size.x + size.y * size.y)));
		}

		// ------------------------------------------------------------ ignore rules
		static (int, int) Key(Collider a, Collider b)
		{
			int x = a.GetInstanceID(), y = b.GetInstanceID();
			return x < y ? (x, y) : (y, x);
		}
		internal static void IgnoreLayerCollision(int l1, int l2, bool ignore)
		{
			if (l1 < 0 || l1 > 31 || l2 < 0 || l2 > 31) throw new ArgumentException("layer numbers must be between 0 and 31");
			if (ignore) { s_LayerIgnore[l1] |= 1 << l2; s_LayerIgnore[l2] |= 1 << l1; }
			else { s_LayerIgnore[l1] &= ~(1 << l2); s_LayerIgnore[l2] &= ~(1 << l1); }
		}
		static bool Ignored(Collider a, Collider b)
			=> (s_LayerIgnore[a.gameObject.layer & 31] & (1 << (b.gameObject.layer & 31))) != 0 || (s_IgnoredPairs.Count > 0 && s_IgnoredPairs.Contains(Key(a, b)));

		// ------------------------------------------------------------ queries
		static bool Passes(Collider c, int layerMask, QueryTriggerInteraction q)
		{
			if (!Live(c)) return false;
			var go = c.gameObject;
			if (go == null || (layerMask & (1 << (go.layer & 31))) == 0) return false;
			if (c.isTrigger && !(q == QueryTriggerInteraction.Collide || (q == QueryTriggerInteraction.UseGlobal && s_QueriesHitTriggers))) return false;
			return true;
		}

		/// <summary>Hits along a ray (or a sphere swept along it when radius > 0), nearest first.</summary>
		internal static List<RaycastHit> Cast(Vector3 origin, Vector3 direction, float radius, float maxDistance, int layerMask, QueryTriggerInteraction q)
		{
			var hits = new List<RaycastHit>();
			float len = direction.magnitude;
			if (len < 1E-12f || float.IsNaN(len) || maxDistance < 0f) return hits;
			Vector3 d = direction / len;
			foreach (var c in s_Colliders.ToArray())
			{
				if (!Passes(c, layerMask, q)) continue;
				var shape = c.WorldShape();
				if (radius > 0f)
				{
					var fat = shape.Inflated(radius);
					// A collider that the sphere already overlaps at the origin gives no hit here,
					// because a ray that starts inside the inflated shape misses. Unity's
					// SphereCastAll returns such colliders with distance zero. A box is also grown
					// by the radius on every face, leaving its edges and corners square, so a
					// sweep that passes close to a corner can hit where Unity's exact sphere sweep
					// would miss.
					if (!fat.Raycast(origin, d, maxDistance, out float dist, out Vector3 n)) continue;
					Vector3 center = origin + d * dist;
					hits.Add(new RaycastHit(c, shape.ClosestPoint(center), n, dist));
				}
				else
				{
					if (!shape.Raycast(origin, d, maxDistance, out float dist, out Vector3 n)) continue;
					hits.Add(new RaycastHit(c, origin + d * dist, n, dist));
				}
			}
			hits.Sort((a, b) => a.distance.CompareTo(b.distance));
			return hits;
		}

		internal static List<Collider> Overlap(PhysShape[] query, int layerMask, QueryTriggerInteraction q, bool firstOnly)
		{
			var found = new List<Collider>();
			foreach (var c in s_Colliders.ToArray())
			{
				if (!Passes(c, layerMask, q)) continue;
				var shape = c.WorldShape();
				foreach (var s in query)
				{
					if (!PhysGeometry.Overlaps(s, shape)) continue;
					found.Add(c);
					break;
				}
				if (firstOnly && found.Count > 0) break;
			}
			return found;
		}

		// ------------------------------------------------------------ the step
		internal static void Step(float dt)
		{
			if (dt <= 0f) return;
			if (s_Bodies.Count == 0 && s_Collisions.Count == 0 && s_Triggers.Count == 0) return;
			s_InStep = true;
			s_AttachedCache.Clear();
			var pending = new List<Action>();
			try
			{
				var bodies = s_Bodies.FindAll(Live);
				var colliders = s_Colliders.FindAll(Live);
				var solids = colliders.FindAll(c => !c.isTrigger);

				foreach (var rb in bodies)
				{
					if (rb.m_HasMovePosition) { rb.transform.position = rb.m_MovePosition; rb.m_HasMovePosition = false; }
					if (rb.m_HasMoveRotation) { rb.transform.rotation = rb.m_MoveRotation; rb.m_HasMoveRotation = false; }
				}

				var own = new Dictionary<Rigidbody, List<Collider>>();
				foreach (var rb in bodies) own[rb] = new List<Collider>();
				foreach (var c in solids)
				{
					var rb = AttachedBody(c);
					if (rb != null && own.TryGetValue(rb, out var l) && rb.detectCollisions) l.Add(c);
				}

				var impulses = new Dictionary<(int, int), Vector3>();
				var preVelocity = new Dictionary<Rigidbody, Vector3>();
				FixedJoint.BeforeStep(dt);
				foreach (var rb in bodies)
				{
					preVelocity[rb] = rb.m_Velocity;
					if (rb.isKinematic || rb.m_Sleeping) { ClearAccumulators(rb); continue; }
					Integrate(rb, dt, own[rb], solids, impulses);
				}

				FixedJoint.AfterStep();

				// contacts after moving
				var collisions = new Dictionary<(int, int), Contact>();
				foreach (var rb in bodies)
				{
					if (rb.isKinematic) continue;
					foreach (var a in own[rb])
					{
						float skin = Math.Max(a.contactOffset, 1E-4f);
						var sa = a.WorldShape();
						var fat = sa.Inflated(skin);
						Bounds fb = fat.Bounds;
						foreach (var b in solids)
						{
							if (b == a || AttachedBody(b) == rb || Ignored(a, b)) continue;
							var rbB = AttachedBody(b);
							if (rbB != null && !rbB.detectCollisions) continue;
							var key = Key(a, b);
							if (collisions.ContainsKey(key)) continue;
							var sb = b.WorldShape();
							if (!fb.Intersects(sb.Bounds)) continue;
							var pts = new List<Vector3>();
							if (!PhysGeometry.Penetration(fat, sb, out Vector3 n, out float depth, out _, pts)) continue;
							impulses.TryGetValue((a.GetInstanceID(), b.GetInstanceID()), out Vector3 imp);
							Vector3 vB = rbB != null ? (preVelocity.TryGetValue(rbB, out var pv) ? pv : rbB.m_Velocity) : Vector3.zero;
							collisions[key] = new Contact
							{
								A = a, B = b, Normal = n, Depth = depth - skin, Points = pts, Impulse = imp,
								RelativeVelocity = preVelocity[rb] - vB
							};
						}
					}
				}

				// triggers
				var triggers = new Dictionary<(int, int), (Collider, Collider)>();
				foreach (var t in colliders)
				{
					if (!t.isTrigger) continue;
					var rbT = AttachedBody(t);
					var st = t.WorldShape();
					Bounds tb = st.Bounds;
					foreach (var c in colliders)
					{
						if (c == t) continue;
						var rbC = AttachedBody(c);
						if (rbT == null && rbC == null) continue;
						if (rbT != null && rbT == rbC) continue;
						var key = Key(t, c);
						if (triggers.ContainsKey(key) || Ignored(t, c)) continue;
						var sc = c.WorldShape();
						if (!tb.Intersects(sc.Bounds) || !PhysGeometry.Overlaps(st, sc)) continue;
						triggers[key] = (t, c);
					}
				}

				// messages: enter / stay for current contacts, exit for ended ones whose colliders are still there
				foreach (var kv in collisions)
				{
					var c = kv.Value;
					string msg = s_Collisions.ContainsKey(kv.Key) ? "OnCollisionStay" : "OnCollisionEnter";
					pending.Add(() => SendCollision(c, msg, true));
				}
				foreach (var kv in s_Collisions)
				{
					if (collisions.ContainsKey(kv.Key)) continue;
					var c = kv.Value;
					if (Live(c.A) && Live(c.B)) pending.Add(() => SendCollision(c, "OnCollisionExit", false));
				}
				foreach (var kv in triggers)
				{
					var p = kv.Value;
					string msg = s_Triggers.ContainsKey(kv.Key) ? "OnTriggerStay" : "OnTriggerEnter";
					pending.Add(() => SendTrigger(p.Item1, p.Item2, msg));
				}
				foreach (var kv in s_Triggers)
				{
					if (triggers.ContainsKey(kv.Key)) continue;
					var p = kv.Value;
					if (Live(p.Item1) && Live(p.Item2)) pending.Add(() => SendTrigger(p.Item1, p.Item2, "OnTriggerExit"));
				}
				s_Collisions = collisions;
				s_Triggers = triggers;
			}
			finally
			{
				s_InStep = false;
				s_AttachedCache.Clear();
			}
			foreach (var a in pending)
			{
				try { a(); } catch (Exception e) { Debug.LogException(e); }
			}
		}

		static void ClearAccumulators(Rigidbody rb)
		{
			rb.m_Force = rb.m_Impulse = rb.m_Torque = rb.m_AngularImpulse = Vector3.zero;
		}

		static void Integrate(Rigidbody rb, float dt, List<Collider> own, List<Collider> solids, Dictionary<(int, int), Vector3> impulses)
		{
			Vector3 v = rb.m_Velocity, w = rb.m_AngularVelocity;
			float m = rb.mass;
			if (rb.useGravity) v += s_Gravity * dt;
			v += (rb.m_Force * dt + rb.m_Impulse) / m;
			Vector3 angularMomentum = rb.m_Torque * dt + rb.m_AngularImpulse;
			if (angularMomentum != Vector3.zero) w += rb.ApplyInertia(angularMomentum, false);
			ClearAccumulators(rb);
			v *= 1f / (1f + rb.drag * dt);
			w *= 1f / (1f + rb.angularDrag * dt);
			var k = rb.constraints;
			if ((k & RigidbodyConstraints.FreezePositionX) != 0) v.x = 0f;
			if ((k & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0f;
			if ((k & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0f;
			if ((k & RigidbodyConstraints.FreezeRotationX) != 0) w.x = 0f;
			if ((k & RigidbodyConstraints.FreezeRotationY) != 0) w.y = 0f;
			if ((k & RigidbodyConstraints.FreezeRotationZ) != 0) w.z = 0f;
			float wMag = w.magnitude;
			if (wMag > rb.maxAngularVelocity && wMag > 0f) { w *= rb.maxAngularVelocity / wMag; wMag = rb.maxAngularVelocity; }
			rb.m_AngularVelocity = w;

			// substeps keep fast bodies from passing through thin colliders
			float minExtent = float.PositiveInfinity;
			foreach (var c in own)
			{
				var s = c.WorldShape();
				minExtent = Math.Min(minExtent, s.IsSphere ? s.R : Math.Min(s.H.x, Math.Min(s.H.y, s.H.z)));
			}
			int steps = 1;
			if (own.Count > 0)
			{
				float travel = v.magnitude * dt;
				steps = Mathf.Clamp((int)Math.Ceiling(travel / Math.Max(0.02f, minExtent * 0.5f)), 1, 16);
			}
			float h = dt / steps;
			var t = rb.transform;
			for (int i = 0; i < steps; i++)
			{
				if (wMag > 1E-9f)
				{
					Vector3 com = rb.worldCenterOfMass;
					Quaternion dq = Quaternion.AngleAxis(wMag * h * Mathf.Rad2Deg, w / wMag);
					Vector3 p = t.position;
					t.rotation = Quaternion.Normalize(dq * t.rotation);
					t.position = com + dq * (p - com);
				}
				t.position += v * h;
				if (own.Count > 0)
				{
					v = Resolve(rb, v, own, solids, impulses);
					w = rb.m_AngularVelocity;
					wMag = w.magnitude;
				}
			}
			rb.m_Velocity = v;
		}

		/// <summary>Pushes the body's colliders out of the solid colliders they entered; returns the velocity without its part into them.</summary>
		static Vector3 Resolve(Rigidbody rb, Vector3 v, List<Collider> own, List<Collider> solids, Dictionary<(int, int), Vector3> impulses)
		{
			var t = rb.transform;
			for (int iter = 0; iter < 4; iter++)
			{
				bool moved = false;
				foreach (var a in own)
				{
					foreach (var b in solids)
					{
						if (b == a) continue;
						var rbB = AttachedBody(b);
						if (rbB == rb || (rbB != null && !rbB.detectCollisions) || Ignored(a, b)) continue;
						var sa = a.WorldShape();
						var sb = b.WorldShape();
						if (!sa.Bounds.Intersects(sb.Bounds)) continue;
						if (!PhysGeometry.Penetration(sa, sb, out Vector3 n, out float depth, out Vector3 point) || depth <= 1E-5f) continue;
						t.position += n * depth;
						moved = true;
						// a body free to turn is stopped where it bears on the surface, which turns it (no bounce)
						bool turns = (rb.constraints & RigidbodyConstraints.FreezeRotation) == 0;
						Vector3 vB = rbB != null && !rbB.isKinematic ? rbB.m_Velocity : Vector3.zero;
						var points = turns && !sa.IsSphere ? Bearing(sa, n) : new List<Vector3> { point };
						float total = 0f;
						// Only the velocity into the surface is removed at each point, so no
						// friction acts along the surface. This differs from Unity, whose default
						// physic material has friction.
						for (int pass = 0; pass < (points.Count > 1 ? 4 : 1); pass++)
						{
							foreach (var at in points)
							{
								Vector3 r = turns ? at - rb.worldCenterOfMass : Vector3.zero;
								float vn = Vector3.Dot(v - vB + (turns ? Vector3.Cross(rb.m_AngularVelocity, r) : Vector3.zero), n);
								if (vn >= 0f) continue;
								Vector3 rn = Vector3.Cross(r, n);
								float k = 1f / rb.mass + (turns ? Vector3.Dot(Vector3.Cross(rb.ApplyInertia(rn, false), r), n) : 0f);
								float j = -vn / k;
								v += n * (j / rb.mass);
								if (turns) rb.m_AngularVelocity += rb.ApplyInertia(rn * j, false);
								total += j;
							}
						}
						// lying on a face it can turn about the normal only
						if (turns && points.Count >= 3 && total > 0f) rb.m_AngularVelocity = n * Vector3.Dot(rb.m_AngularVelocity, n);
						if (total > 0f)
						{
							var key = (a.GetInstanceID(), b.GetInstanceID());
							impulses.TryGetValue(key, out Vector3 imp);
							impulses[key] = imp + n * total;
						}
					}
				}
				if (!moved) break;
			}
			return v;
		}

		/// <summary>Where a box bears on a surface facing n: its corners within a centimetre of the lowest one.</summary>
		static List<Vector3> Bearing(in PhysShape box, Vector3 n)
		{
			var corners = box.Corners();
			float lowest = float.PositiveInfinity;
			foreach (var c in corners) lowest = Math.Min(lowest, Vector3.Dot(c, n));
			var bearing = new List<Vector3>();
			foreach (var c in corners)
			{
				if (Vector3.Dot(c, n) <= lowest + 0.01f) bearing.Add(c);
			}
			return bearing;
		}

		static void Receivers(Collider c, List<GameObject> into)
		{
			into.Clear();
			var go = c.gameObject;
			if (go != null) into.Add(go);
			var rb = AttachedBody(c);
			if (rb != null && rb.gameObject != go) into.Add(rb.gameObject);
		}

		static void SendCollision(Contact c, string msg, bool withContacts)
		{
			if (!Live(c.A) || !Live(c.B)) return;
			var gos = new List<GameObject>();
			ContactPoint[] MakeContacts(Collider self, Collider other, Vector3 normal)
			{
				if (!withContacts) return new ContactPoint[0];
				var r = new ContactPoint[c.Points.Count];
				for (int i = 0; i < r.Length; i++) r[i] = new ContactPoint(c.Points[i], normal, self, other, -Math.Max(0f, c.Depth));
				return r;
			}
			var forA = new Collision(c.B, MakeContacts(c.A, c.B, c.Normal), withContacts ? c.Impulse : Vector3.zero, c.RelativeVelocity);
			var forB = new Collision(c.A, MakeContacts(c.B, c.A, -c.Normal), withContacts ? -c.Impulse : Vector3.zero, -c.RelativeVelocity);
			Receivers(c.A, gos);
			foreach (var go in gos.ToArray()) Messages.Send(go, msg, forA);
			if (!Live(c.B)) return;
			Receivers(c.B, gos);
			foreach (var go in gos.ToArray()) Messages.Send(go, msg, forB);
		}

		static void SendTrigger(Collider a, Collider b, string msg)
		{
			if (!Live(a) || !Live(b)) return;
			var gos = new List<GameObject>();
			Receivers(a, gos);
			foreach (var go in gos.ToArray()) Messages.Send(go, msg, b);
			if (!Live(a) || !Live(b)) return;
			Receivers(b, gos);
			foreach (var go in gos.ToArray()) Messages.Send(go, msg, a);
		}
	}
}
