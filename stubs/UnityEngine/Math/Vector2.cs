// Stand-in for the Unity engine (UnityEngine): Vector2, Vector4, Vector2Int and Vector3Int with Unity's operators and helpers.
using System;
using System.Globalization;

namespace UnityEngine
{
	[Serializable]
	public struct Vector2 : IEquatable<Vector2>, IFormattable
	{
		[System.Obsolete("TRIM#UnityEngine/Math/Vector2.cs|UnityEngine.Vector2.kEpsilon#")] public const float kEpsilon = 1E-05f;
		public float x;
		public float y;

		public Vector2(float x, float y) { this.x = x; this.y = y; }

		[System.Obsolete("TRIM#UnityEngine/Math/Vector2.cs|UnityEngine.Vector2.this(int)#")] public float this[int index]
		{
			get { switch (index) { case 0: return x; case 1: return y; default: throw new IndexOutOfRangeException("Invalid Vector2 index!"); } }
			set { switch (index) { case 0: x = value; break; case 1: y = value; break; default: throw new IndexOutOfRangeException("Invalid Vector2 index!"); } }
		}

		public static Vector2 zero => new Vector2(0f, 0f);
		public static Vector2 one => new Vector2(1f, 1f);
		[System.Obsolete("TRIM#UnityEngine/Math/Vector2.cs|UnityEngine.Vector2.up#")] public static Vector2 up => new Vector2(0f, 1f);
		[System.Obsolete("TRIM#UnityEngine/Math/Vector2.cs|UnityEngine.Vector2.down#")] public static Vector2 down => new Vector2(0f, -1f);
		[System.Obsolete("TRIM#UnityEngine/Math/Vector2.cs|UnityEngine.Vector2.left#")] public static Vector2 left => new Vector2(-1f, 0f);
		[System.Obsolete("TRIM#UnityEngine/Math/Vector2.cs|UnityEngine.Vector2.right#")] public static Vector2 right => new Vector2(1f, 0f);

		[System.Obsolete("TRIM#UnityEngine/Math/Vector2.cs|UnityEngine.Vector2.Set(float,float)#")] public void Set(float newX, float newY) { x = newX; y = newY; }
		[System.Obsolete("TRIM#UnityEngine/Math/Vector2.cs|UnityEngine.Vector2.magnitude#")] public float magnitude => (float)Math.Sqrt(x * x + y * y);
		[System.Obsolete("TRIM#UnityEngine/Math/Vector2.cs|UnityEngine.Vector2.sqrMagnitude#")] public float sqrMagnitude => x * x + y * y;
		[System.Obsolete("TRIM#UnityEngine/Math/Vector2.cs|UnityEngine.Vector2.normalized#")] public Vector2 normalized { get { Vector2 v = this; v.Normalize(); return v; } }
		[System.Obsolete("TRIM#UnityEngine/Math/Vector2.cs|UnityEngine.Vector2.Normalize()#")] public void Normalize() { float m = magnitude; this = m > kEpsilon ? this / m : zero; }
		[System.Obsolete("TRIM#UnityEngine/Math/Vector2.cs|UnityEngine.Vector2.Scale(Vector2)#")] public void Scale(Vector2 scale) { x *= scale.x; y *= scale.y; }

		[System.Obsolete("TRIM#UnityEngine/Math/Vector2.cs|UnityEngine.Vector2.Dot(Vector2,Vector2)#")] public static float Dot(Vector2 a, Vector2 b) => a.x * b.x + a.y * b.y;
		[System.Obsolete("TRIM#UnityEngine/Math/Vector2.cs|UnityEngine.Vector2.Distance(Vector2,Vector2)#")] public static float Distance(Vector2 a, Vector2 b) => (a - b).magnitude;
		public static Vector2 Scale(Vector2 a, Vector2 b) => new Vector2(a.x * b.x, a.y * b.y);
		[System.Obsolete("TRIM#UnityEngine/Math/Vector2.cs|UnityEngine.Vector2.Min(Vector2,Vector2)#")] public static Vector2 Min(Vector2 a, Vector2 b) => new Vector2(Math.Min(a.x, b.x), Math.Min(a.y, b.y));
		[System.Obsolete("TRIM#UnityEngine/Math/Vector2.cs|UnityEngine.Vector2.Max(Vector2,Vector2)#")] public static Vector2 Max(Vector2 a, Vector2 b) => new Vector2(Math.Max(a.x, b.x), Math.Max(a.y, b.y));
		[System.Obsolete("TRIM#UnityEngine/Math/Vector2.cs|UnityEngine.Vector2.Lerp(Vector2,Vector2,float)#")] public static Vector2 Lerp(Vector2 a, Vector2 b, float t) => LerpUnclamped(a, b, Mathf.Clamp01(t));
		[System.Obsolete("TRIM#UnityEngine/Math/Vector2.cs|UnityEngine.Vector2.LerpUnclamped(Vector2,Vector2,float)#")] public static Vector2 LerpUnclamped(Vector2 a, Vector2 b, float t) => new Vector2(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t);
		[System.Obsolete("TRIM#UnityEngine/Math/Vector2.cs|UnityEngine.Vector2.MoveTowards(Vector2,Vector2,float)#")] public static Vector2 MoveTowards(Vector2 current, Vector2 target, float maxDistanceDelta)
		{
			Vector2 d = target - current;
			float dist = d.magnitude;
			if (dist == 0f || (maxDistanceDelta >= 0f && dist <= maxDistanceDelta)) return target;
			return current + d / dist * maxDistanceDelta;
		}
		[System.Obsolete("TRIM#UnityEngine/Math/Vector2.cs|UnityEngine.Vector2.ClampMagnitude(Vector2,float)#")] public static Vector2 ClampMagnitude(Vector2 vector, float maxLength) => vector.sqrMagnitude > maxLength * maxLength ? vector.normalized * maxLength : vector;
		[System.Obsolete("TRIM#UnityEngine/Math/Vector2.cs|UnityEngine.Vector2.Angle(Vector2,Vector2)#")] public static float Angle(Vector2 from, Vector2 to)
		{
			float denom = (float)Math.Sqrt(from.sqrMagnitude * to.sqrMagnitude);
			if (denom < 1E-15f) return 0f;
			return (float)Math.Acos(Mathf.Clamp(Dot(from, to) / denom, -1f, 1f)) * Mathf.Rad2Deg;
		}
		[System.Obsolete("TRIM#UnityEngine/Math/Vector2.cs|UnityEngine.Vector2.SignedAngle(Vector2,Vector2)#")] public static float SignedAngle(Vector2 from, Vector2 to) => Angle(from, to) * Mathf.Sign(from.x * to.y - from.y * to.x);
		[System.Obsolete("TRIM#UnityEngine/Math/Vector2.cs|UnityEngine.Vector2.Perpendicular(Vector2)#")] public static Vector2 Perpendicular(Vector2 inDirection) => new Vector2(-inDirection.y, inDirection.x);
		[System.Obsolete("TRIM#UnityEngine/Math/Vector2.cs|UnityEngine.Vector2.Reflect(Vector2,Vector2)#")] public static Vector2 Reflect(Vector2 inDirection, Vector2 inNormal) => -2f * Dot(inNormal, inDirection) * inNormal + inDirection;
		[System.Obsolete("TRIM#UnityEngine/Math/Vector2.cs|UnityEngine.Vector2.SmoothDamp(Vector2,Vector2,Vector2,float,float,float)#")] public static Vector2 SmoothDamp(Vector2 current, Vector2 target, ref Vector2 currentVelocity, float smoothTime, float maxSpeed, float deltaTime)
		{
			Vector3 v = currentVelocity;
			Vector3 r = Vector3.SmoothDamp(current, target, ref v, smoothTime, maxSpeed, deltaTime);
			currentVelocity = v;
			return r;
		}
		[System.Obsolete("TRIM#UnityEngine/Math/Vector2.cs|UnityEngine.Vector2.SmoothDamp(Vector2,Vector2,Vector2,float)#")] public static Vector2 SmoothDamp(Vector2 current, Vector2 target, ref Vector2 currentVelocity, float smoothTime) => SmoothDamp(current, target, ref currentVelocity, smoothTime, float.PositiveInfinity, Time.deltaTime);

		public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
		public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
		[System.Obsolete("TRIM#UnityEngine/Math/Vector2.cs|UnityEngine.Vector2.op*(Vector2,Vector2)#")] public static Vector2 operator *(Vector2 a, Vector2 b) => new Vector2(a.x * b.x, a.y * b.y);
		[System.Obsolete("TRIM#UnityEngine/Math/Vector2.cs|UnityEngine.Vector2.op/(Vector2,Vector2)#")] public static Vector2 operator /(Vector2 a, Vector2 b) => new Vector2(a.x / b.x, a.y / b.y);
		[System.Obsolete("TRIM#UnityEngine/Math/Vector2.cs|UnityEngine.Vector2.op-(Vector2)#")] public static Vector2 operator -(Vector2 a) => new Vector2(-a.x, -a.y);
		[System.Obsolete("TRIM#UnityEngine/Math/Vector2.cs|UnityEngine.Vector2.op*(Vector2,float)#")] public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
		[System.Obsolete("TRIM#UnityEngine/Math/Vector2.cs|UnityEngine.Vector2.op*(float,Vector2)#")] public static Vector2 operator *(float d, Vector2 a) => new Vector2(a.x * d, a.y * d);
		[System.Obsolete("TRIM#UnityEngine/Math/Vector2.cs|UnityEngine.Vector2.op/(Vector2,float)#")] public static Vector2 operator /(Vector2 a, float d) => new Vector2(a.x / d, a.y / d);
		[System.Obsolete("TRIM#UnityEngine/Math/Vector2.cs|UnityEngine.Vector2.op==(Vector2,Vector2)#")] public static bool operator ==(Vector2 lhs, Vector2 rhs) { float dx = lhs.x - rhs.x, dy = lhs.y - rhs.y; return dx * dx + dy * dy < kEpsilon * kEpsilon; }
		[System.Obsolete("TRIM#UnityEngine/Math/Vector2.cs|UnityEngine.Vector2.op!=(Vector2,Vector2)#")] public static bool operator !=(Vector2 lhs, Vector2 rhs) => !(lhs == rhs);

		public override bool Equals(object other) => other is Vector2 v && Equals(v);
		public bool Equals(Vector2 other) => x == other.x && y == other.y;
		public override int GetHashCode() => x.GetHashCode() ^ (y.GetHashCode() << 2);
		public override string ToString() => ToString("F2", CultureInfo.InvariantCulture);
		[System.Obsolete("TRIM#UnityEngine/Math/Vector2.cs|UnityEngine.Vector2.ToString(string)#")] public string ToString(string format) => ToString(format, CultureInfo.InvariantCulture);
		public string ToString(string format, IFormatProvider formatProvider)
		{
			if (string.IsNullOrEmpty(format)) format = "F2";
			formatProvider ??= CultureInfo.InvariantCulture;
			return "(" + x.ToString(format, formatProvider) + ", " + y.ToString(format, formatProvider) + ")";
		}
	}

	[Serializable]
	public struct Vector4 : IEquatable<Vector4>
	{
		[System.Obsolete("TRIM#UnityEngine/Math/Vector2.cs|UnityEngine.Vector4.kEpsilon#")] public const float kEpsilon = 1E-05f;
		public float x;
		public float y;
		public float z;
		public float w;

		public Vector4(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
		[System.Obsolete("TRIM#UnityEngine/Math/Vector2.cs|UnityEngine.Vector4..ctor(float,float,float)#")] public Vector4(float x, float y, float z) : this(x, y, z, 0f) { }
		[System.Obsolete("TRIM#UnityEngine/Math/Vector2.cs|UnityEngine.Vector4..ctor(float,float)#")] public Vector4(float x, float y) : this(x, y, 0f, 0f) { }

		[System.Obsolete("TRIM#UnityEngine/Math/Vector2.cs|UnityEngine.Vector4.this(int)#")] public float this[int index]
		{
			get { switch (index) { case 0: return x; case 1: return y; case 2: return z; case 3: return w; default: throw new IndexOutOfRangeException("Invalid Vector4 index!"); } }
			set { switch (index) { case 0: x = value; break; case 1: y = value; break; case 2: z = value; break; case 3: w = value; break; default: throw new IndexOutOfRangeException("Invalid Vector4 index!"); } }
		}

		public static Vector4 zero => new Vector4(0f, 0f, 0f, 0f);
		[System.Obsolete("TRIM#UnityEngine/Math/Vector2.cs|UnityEngine.Vector4.one#")] public static Vector4 one => new Vector4(1f, 1f, 1f, 1f);
		[System.Obsolete("TRIM#UnityEngine/Math/Vector2.cs|UnityEngine.Vector4.magnitude#")] public float magnitude => (float)Math.Sqrt(Dot(this, this));
		[System.Obsolete("TRIM#UnityEngine/Math/Vector2.cs|UnityEngine.Vector4.sqrMagnitude#")] public float sqrMagnitude => Dot(this, this);
		[System.Obsolete("TRIM#UnityEngine/Math/Vector2.cs|UnityEngine.Vector4.normalized#")] public Vector4 normalized { get { float m = magnitude; return m > kEpsilon ? this / m : zero; } }
		[System.Obsolete("TRIM#UnityEngine/Math/Vector2.cs|UnityEngine.Vector4.Set(float,float,float,float)#")] public void Set(float newX, float newY, float newZ, float newW) { x = newX; y = newY; z = newZ; w = newW; }
		[System.Obsolete("TRIM#UnityEngine/Math/Vector2.cs|UnityEngine.Vector4.Dot(Vector4,Vector4)#")] public static float Dot(Vector4 a, Vector4 b) => a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
		[System.Obsolete("TRIM#UnityEngine/Math/Vector2.cs|UnityEngine.Vector4.Lerp(Vector4,Vector4,float)#")] public static Vector4 Lerp(Vector4 a, Vector4 b, float t) { t = Mathf.Clamp01(t); return a + (b - a) * t; }
		[System.Obsolete("TRIM#UnityEngine/Math/Vector2.cs|UnityEngine.Vector4.Scale(Vector4,Vector4)#")] public static Vector4 Scale(Vector4 a, Vector4 b) => new Vector4(a.x * b.x, a.y * b.y, a.z * b.z, a.w * b.w);

		[System.Obsolete("TRIM#UnityEngine/Math/Vector2.cs|UnityEngine.Vector4.op+(Vector4,Vector4)#")] public static Vector4 operator +(Vector4 a, Vector4 b) => new Vector4(a.x + b.x, a.y + b.y, a.z + b.z, a.w + b.w);
		[System.Obsolete("TRIM#UnityEngine/Math/Vector2.cs|UnityEngine.Vector4.op-(Vector4,Vector4)#")] public static Vector4 operator -(Vector4 a, Vector4 b) => new Vector4(a.x - b.x, a.y - b.y, a.z - b.z, a.w - b.w);
		[System.Obsolete("TRIM#UnityEngine/Math/Vector2.cs|UnityEngine.Vector4.op-(Vector4)#")] public static Vector4 operator -(Vector4 a) => new Vector4(-a.x, -a.y, -a.z, -a.w);
		[System.Obsolete("TRIM#UnityEngine/Math/Vector2.cs|UnityEngine.Vector4.op*(Vector4,float)#")] public static Vector4 operator *(Vector4 a, float d) => new Vector4(a.x * d, a.y * d, a.z * d, a.w * d);
		[System.Obsolete("TRIM#UnityEngine/Math/Vector2.cs|UnityEngine.Vector4.op*(float,Vector4)#")] public static Vector4 operator *(float d, Vector4 a) => a * d;
		[System.Obsolete("TRIM#UnityEngine/Math/Vector2.cs|UnityEngine.Vector4.op/(Vector4,float)#")] public static Vector4 operator /(Vector4 a, float d) => new Vector4(a.x / d, a.y / d, a.z / d, a.w / d);
		[System.Obsolete("TRIM#UnityEngine/Math/Vector2.cs|UnityEngine.Vector4.op==(Vector4,Vector4)#")] public static bool operator ==(Vector4 lhs, Vector4 rhs) => (lhs - rhs).sqrMagnitude < kEpsilon * kEpsilon;
		[System.Obsolete("TRIM#UnityEngine/Math/Vector2.cs|UnityEngine.Vector4.op!=(Vector4,Vector4)#")] public static bool operator !=(Vector4 lhs, Vector4 rhs) => !(lhs == rhs);
		[System.Obsolete("TRIM#UnityEngine/Math/Vector2.cs|UnityEngine.Vector4.convimplicit:Vector4(Vector3)#")] public static implicit operator Vector4(Vector3 v) => new Vector4(v.x, v.y, v.z, 0f);
		[System.Obsolete("TRIM#UnityEngine/Math/Vector2.cs|UnityEngine.Vector4.convimplicit:Vector3(Vector4)#")] public static implicit operator Vector3(Vector4 v) => new Vector3(v.x, v.y, v.z);
		[System.Obsolete("TRIM#UnityEngine/Math/Vector2.cs|UnityEngine.Vector4.convimplicit:Vector4(Vector2)#")] public static implicit operator Vector4(Vector2 v) => new Vector4(v.x, v.y, 0f, 0f);
		[System.Obsolete("TRIM#UnityEngine/Math/Vector2.cs|UnityEngine.Vector4.convimplicit:Vector2(Vector4)#")] public static implicit operator Vector2(Vector4 v) => new Vector2(v.x, v.y);

		public override bool Equals(object other) => other is Vector4 v && Equals(v);
		public bool Equals(Vector4 other) => x == other.x && y == other.y && z == other.z && w == other.w;
		public override int GetHashCode() => x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2) ^ (w.GetHashCode() >> 1);
		public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2}, {3:F2})", x, y, z, w);
	}

	[Serializable]
	public struct Vector2Int : IEquatable<Vector2Int>
	{
		public int x;
		public int y;
		[System.Obsolete("TRIM#UnityEngine/Math/Vector2.cs|UnityEngine.Vector2Int..ctor(int,int)#")] public Vector2Int(int x, int y) { this.x = x; this.y = y; }
		[System.Obsolete("TRIM#UnityEngine/Math/Vector2.cs|UnityEngine.Vector2Int.zero#")] public static Vector2Int zero => new Vector2Int(0, 0);
		[System.Obsolete("TRIM#UnityEngine/Math/Vector2.cs|UnityEngine.Vector2Int.one#")] public static Vector2Int one => new Vector2Int(1, 1);
		[System.Obsolete("TRIM#UnityEngine/Math/Vector2.cs|UnityEngine.Vector2Int.magnitude#")] public float magnitude => (float)Math.Sqrt(x * x + y * y);
		[System.Obsolete("TRIM#UnityEngine/Math/Vector2.cs|UnityEngine.Vector2Int.sqrMagnitude#")] public int sqrMagnitude => x * x + y * y;
		[System.Obsolete("TRIM#UnityEngine/Math/Vector2.cs|UnityEngine.Vector2Int.op+(Vector2Int,Vector2Int)#")] public static Vector2Int operator +(Vector2Int a, Vector2Int b) => new Vector2Int(a.x + b.x, a.y + b.y);
		[System.Obsolete("TRIM#UnityEngine/Math/Vector2.cs|UnityEngine.Vector2Int.op-(Vector2Int,Vector2Int)#")] public static Vector2Int operator -(Vector2Int a, Vector2Int b) => new Vector2Int(a.x - b.x, a.y - b.y);
		[System.Obsolete("TRIM#UnityEngine/Math/Vector2.cs|UnityEngine.Vector2Int.op*(Vector2Int,int)#")] public static Vector2Int operator *(Vector2Int a, int b) => new Vector2Int(a.x * b, a.y * b);
		public static bool operator ==(Vector2Int a, Vector2Int b) => a.x == b.x && a.y == b.y;
		[System.Obsolete("TRIM#UnityEngine/Math/Vector2.cs|UnityEngine.Vector2Int.op!=(Vector2Int,Vector2Int)#")] public static bool operator !=(Vector2Int a, Vector2Int b) => !(a == b);
		[System.Obsolete("TRIM#UnityEngine/Math/Vector2.cs|UnityEngine.Vector2Int.convimplicit:Vector2(Vector2Int)#")] public static implicit operator Vector2(Vector2Int v) => new Vector2(v.x, v.y);
		public override bool Equals(object other) => other is Vector2Int v && Equals(v);
		public bool Equals(Vector2Int other) => this == other;
		public override int GetHashCode() => x.GetHashCode() ^ (y.GetHashCode() << 2);
		public override string ToString() => "(" + x + ", " + y + ")";
	}

	[Serializable]
	public struct Vector3Int : IEquatable<Vector3Int>
	{
		public int x;
		public int y;
		public int z;
		[System.Obsolete("TRIM#UnityEngine/Math/Vector2.cs|UnityEngine.Vector3Int..ctor(int,int,int)#")] public Vector3Int(int x, int y, int z) { this.x = x; this.y = y; this.z = z; }
		[System.Obsolete("TRIM#UnityEngine/Math/Vector2.cs|UnityEngine.Vector3Int.zero#")] public static Vector3Int zero => new Vector3Int(0, 0, 0);
		[System.Obsolete("TRIM#UnityEngine/Math/Vector2.cs|UnityEngine.Vector3Int.one#")] public static Vector3Int one => new Vector3Int(1, 1, 1);
		[System.Obsolete("TRIM#UnityEngine/Math/Vector2.cs|UnityEngine.Vector3Int.magnitude#")] public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
		[System.Obsolete("TRIM#UnityEngine/Math/Vector2.cs|UnityEngine.Vector3Int.op+(Vector3Int,Vector3Int)#")] public static Vector3Int operator +(Vector3Int a, Vector3Int b) => new Vector3Int(a.x + b.x, a.y + b.y, a.z + b.z);
		[System.Obsolete("TRIM#UnityEngine/Math/Vector2.cs|UnityEngine.Vector3Int.op-(Vector3Int,Vector3Int)#")] public static Vector3Int operator -(Vector3Int a, Vector3Int b) => new Vector3Int(a.x - b.x, a.y - b.y, a.z - b.z);
		[System.Obsolete("TRIM#UnityEngine/Math/Vector2.cs|UnityEngine.Vector3Int.op*(Vector3Int,int)#")] public static Vector3Int operator *(Vector3Int a, int b) => new Vector3Int(a.x * b, a.y * b, a.z * b);
		public static bool operator ==(Vector3Int a, Vector3Int b) => a.x == b.x && a.y == b.y && a.z == b.z;
		[System.Obsolete("TRIM#UnityEngine/Math/Vector2.cs|UnityEngine.Vector3Int.op!=(Vector3Int,Vector3Int)#")] public static bool operator !=(Vector3Int a, Vector3Int b) => !(a == b);
		[System.Obsolete("TRIM#UnityEngine/Math/Vector2.cs|UnityEngine.Vector3Int.convimplicit:Vector3(Vector3Int)#")] public static implicit operator Vector3(Vector3Int v) => new Vector3(v.x, v.y, v.z);
		public override bool Equals(object other) => other is Vector3Int v && Equals(v);
		public bool Equals(Vector3Int other) => this == other;
		public override int GetHashCode() => x.GetHashCode() ^ (y.GetHashCode() << 4) ^ (z.GetHashCode() >> 4);
		public override string ToString() => "(" + x + ", " + y + ", " + z + ")";
	}
}
