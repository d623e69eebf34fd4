// Stand-in for the Unity engine (UnityEngine): Matrix4x4, a column-major 4x4 matrix (mRowColumn fields) with TRS and point/vector transforms.
using System;
using System.Globalization;

namespace UnityEngine
{
	[Serializable]
	public struct Matrix4x4 : IEquatable<Matrix4x4>
	{
		public float m00, m10, m20, m30;
		public float m01, m11, m21, m31;
		public float m02, m12, m22, m32;
		public float m03, m13, m23, m33;

		[System.Obsolete("TRIM#UnityEngine/Math/Matrix4x4.cs|UnityEngine.Matrix4x4..ctor(Vector4,Vector4,Vector4,Vector4)#")] public Matrix4x4(Vector4 column0, Vector4 column1, Vector4 column2, Vector4 column3)
		{
			m00 = column0.x; m10 = column0.y; m20 = column0.z; m30 = column0.w;
			m01 = column1.x; m11 = column1.y; m21 = column1.z; m31 = column1.w;
			m02 = column2.x; m12 = column2.y; m22 = column2.z; m32 = column2.w;
			m03 = column3.x; m13 = column3.y; m23 = column3.z; m33 = column3.w;
		}

		public float this[int row, int column]
		{
			get => this[row + column * 4];
			set => this[row + column * 4] = value;
		}

		public float this[int index]
		{
			get
			{
				switch (index)
				{
					case 0: return m00; case 1: return m10; case 2: return m20; case 3: return m30;
					case 4: return m01; case 5: return m11; case 6: return m21; case 7: return m31;
					case 8: return m02; case 9: return m12; case 10: return m22; case 11: return m32;
					case 12: return m03; case 13: return m13; case 14: return m23; case 15: return m33;
					default: throw new IndexOutOfRangeException("Invalid matrix index!");
				}
			}
			set
			{
				switch (index)
				{
					case 0: m00 = value; break; case 1: m10 = value; break; case 2: m20 = value; break; case 3: m30 = value; break;
					case 4: m01 = value; break; case 5: m11 = value; break; case 6: m21 = value; break; case 7: m31 = value; break;
					case 8: m02 = value; break; case 9: m12 = value; break; case 10: m22 = value; break; case 11: m32 = value; break;
					case 12: m03 = value; break; case 13: m13 = value; break; case 14: m23 = value; break; case 15: m33 = value; break;
					default: throw new IndexOutOfRangeException("Invalid matrix index!");
				}
			}
		}

		public static Matrix4x4 zero => new Matrix4x4();
		public static Matrix4x4 identity => new Matrix4x4 { m00 = 1f, m11 = 1f, m22 = 1f, m33 = 1f };

		[System.Obsolete("TRIM#UnityEngine/Math/Matrix4x4.cs|UnityEngine.Matrix4x4.GetColumn(int)#")] public Vector4 GetColumn(int index) => new Vector4(this[0, index], this[1, index], this[2, index], this[3, index]);
		[System.Obsolete("TRIM#UnityEngine/Math/Matrix4x4.cs|UnityEngine.Matrix4x4.GetRow(int)#")] public Vector4 GetRow(int index) => new Vector4(this[index, 0], this[index, 1], this[index, 2], this[index, 3]);
		[System.Obsolete("TRIM#UnityEngine/Math/Matrix4x4.cs|UnityEngine.Matrix4x4.SetColumn(int,Vector4)#")] public void SetColumn(int index, Vector4 column) { this[0, index] = column.x; this[1, index] = column.y; this[2, index] = column.z; this[3, index] = column.w; }
		[System.Obsolete("TRIM#UnityEngine/Math/Matrix4x4.cs|UnityEngine.Matrix4x4.SetRow(int,Vector4)#")] public void SetRow(int index, Vector4 row) { this[index, 0] = row.x; this[index, 1] = row.y; this[index, 2] = row.z; this[index, 3] = row.w; }

		public static Matrix4x4 operator *(Matrix4x4 lhs, Matrix4x4 rhs)
		{
			Matrix4x4 r = new Matrix4x4();
			for (int i = 0; i < 4; i++)
				for (int j = 0; j < 4; j++)
				{
					float s = 0f;
					for (int k = 0; k < 4; k++) s += lhs[i, k] * rhs[k, j];
					r[i, j] = s;
				}
			return r;
		}

		[System.Obsolete("TRIM#UnityEngine/Math/Matrix4x4.cs|UnityEngine.Matrix4x4.op*(Matrix4x4,Vector4)#")] public static Vector4 operator *(Matrix4x4 lhs, Vector4 v) => new Vector4(
			lhs.m00 * v.x + lhs.m01 * v.y + lhs.m02 * v.z + lhs.m03 * v.w,
			lhs.m10 * v.x + lhs.m11 * v.y + lhs.m12 * v.z + lhs.m13 * v.w,
			lhs.m20 * v.x + lhs.m21 * v.y + lhs.m22 * v.z + lhs.m23 * v.w,
			lhs.m30 * v.x + lhs.m31 * v.y + lhs.m32 * v.z + lhs.m33 * v.w);

		[System.Obsolete("TRIM#UnityEngine/Math/Matrix4x4.cs|UnityEngine.Matrix4x4.op==(Matrix4x4,Matrix4x4)#")] public static bool operator ==(Matrix4x4 lhs, Matrix4x4 rhs) => lhs.Equals(rhs);
		[System.Obsolete("TRIM#UnityEngine/Math/Matrix4x4.cs|UnityEngine.Matrix4x4.op!=(Matrix4x4,Matrix4x4)#")] public static bool operator !=(Matrix4x4 lhs, Matrix4x4 rhs) => !lhs.Equals(rhs);

		[System.Obsolete("TRIM#UnityEngine/Math/Matrix4x4.cs|UnityEngine.Matrix4x4.MultiplyPoint(Vector3)#")] public Vector3 MultiplyPoint(Vector3 point)
		{
			float x = m00 * point.x + m01 * point.y + m02 * point.z + m03;
			float y = m10 * point.x + m11 * point.y + m12 * point.z + m13;
			float z = m20 * point.x + m21 * point.y + m22 * point.z + m23;
			float w = m30 * point.x + m31 * point.y + m32 * point.z + m33;
			w = 1f / w;
			return new Vector3(x * w, y * w, z * w);
		}
		public Vector3 MultiplyPoint3x4(Vector3 point) => new Vector3(
			m00 * point.x + m01 * point.y + m02 * point.z + m03,
			m10 * point.x + m11 * point.y + m12 * point.z + m13,
			m20 * point.x + m21 * point.y + m22 * point.z + m23);
		public Vector3 MultiplyVector(Vector3 vector) => new Vector3(
			m00 * vector.x + m01 * vector.y + m02 * vector.z,
			m10 * vector.x + m11 * vector.y + m12 * vector.z,
			m20 * vector.x + m21 * vector.y + m22 * vector.z);

		[System.Obsolete("TRIM#UnityEngine/Math/Matrix4x4.cs|UnityEngine.Matrix4x4.Translate(Vector3)#")] public static Matrix4x4 Translate(Vector3 vector) { Matrix4x4 m = identity; m.m03 = vector.x; m.m13 = vector.y; m.m23 = vector.z; return m; }
		[System.Obsolete("TRIM#UnityEngine/Math/Matrix4x4.cs|UnityEngine.Matrix4x4.Scale(Vector3)#")] public static Matrix4x4 Scale(Vector3 vector) { Matrix4x4 m = identity; m.m00 = vector.x; m.m11 = vector.y; m.m22 = vector.z; return m; }
		public static Matrix4x4 Rotate(Quaternion q)
		{
			Matrix4x4 m = identity;
			Vector3 c0 = q * Vector3.right, c1 = q * Vector3.up, c2 = q * Vector3.forward;
			m.m00 = c0.x; m.m10 = c0.y; m.m20 = c0.z;
			m.m01 = c1.x; m.m11 = c1.y; m.m21 = c1.z;
			m.m02 = c2.x; m.m12 = c2.y; m.m22 = c2.z;
			return m;
		}
		public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
		{
			Matrix4x4 m = Rotate(q);
			m.m00 *= s.x; m.m10 *= s.x; m.m20 *= s.x;
			m.m01 *= s.y; m.m11 *= s.y; m.m21 *= s.y;
			m.m02 *= s.z; m.m12 *= s.z; m.m22 *= s.z;
			m.m03 = pos.x; m.m13 = pos.y; m.m23 = pos.z;
			return m;
		}
		[System.Obsolete("TRIM#UnityEngine/Math/Matrix4x4.cs|UnityEngine.Matrix4x4.SetTRS(Vector3,Quaternion,Vector3)#")] public void SetTRS(Vector3 pos, Quaternion q, Vector3 s) { this = TRS(pos, q, s); }

		[System.Obsolete("TRIM#UnityEngine/Math/Matrix4x4.cs|UnityEngine.Matrix4x4.transpose#")] public Matrix4x4 transpose
		{
			get
			{
				Matrix4x4 r = new Matrix4x4();
				for (int i = 0; i < 4; i++) for (int j = 0; j < 4; j++) r[i, j] = this[j, i];
				return r;
			}
		}
		[System.Obsolete("TRIM#UnityEngine/Math/Matrix4x4.cs|UnityEngine.Matrix4x4.Transpose(Matrix4x4)#")] public static Matrix4x4 Transpose(Matrix4x4 m) => m.transpose;

		[System.Obsolete("TRIM#UnityEngine/Math/Matrix4x4.cs|UnityEngine.Matrix4x4.isIdentity#")] public bool isIdentity => this == identity;
		[System.Obsolete("TRIM#UnityEngine/Math/Matrix4x4.cs|UnityEngine.Matrix4x4.lossyScale#")] public Vector3 lossyScale => new Vector3(((Vector3)GetColumn(0)).magnitude, ((Vector3)GetColumn(1)).magnitude, ((Vector3)GetColumn(2)).magnitude);
		[System.Obsolete("TRIM#UnityEngine/Math/Matrix4x4.cs|UnityEngine.Matrix4x4.rotation#")] public Quaternion rotation
		{
			get
			{
				Vector3 f = GetColumn(2), u = GetColumn(1);
				return Quaternion.LookRotation(f, u);
			}
		}

		[System.Obsolete("TRIM#UnityEngine/Math/Matrix4x4.cs|UnityEngine.Matrix4x4.determinant#")] public float determinant => Determinant(this);
		[System.Obsolete("TRIM#UnityEngine/Math/Matrix4x4.cs|UnityEngine.Matrix4x4.Determinant(Matrix4x4)#")] public static float Determinant(Matrix4x4 m)
		{
			Inverse(m, out float det);
			return det;
		}

		public Matrix4x4 inverse => Inverse(this);
		public static Matrix4x4 Inverse(Matrix4x4 m) => Inverse(m, out _);

		static Matrix4x4 Inverse(Matrix4x4 m, out float det)
		{
			// Gauss-Jordan elimination with partial pivoting on a double copy.
			double[,] a = new double[4, 8];
			for (int i = 0; i < 4; i++)
			{
				for (int j = 0; j < 4; j++) a[i, j] = m[i, j];
				a[i, 4 + i] = 1.0;
			}
			double d = 1.0;
			for (int c = 0; c < 4; c++)
			{
				int p = c;
				for (int r = c + 1; r < 4; r++) if (Math.Abs(a[r, c]) > Math.Abs(a[p, c])) p = r;
				if (Math.Abs(a[p, c]) < 1e-12) { det = 0f; return zero; }
				if (p != c) { for (int j = 0; j < 8; j++) { double t = a[c, j]; a[c, j] = a[p, j]; a[p, j] = t; } d = -d; }
				double piv = a[c, c];
				d *= piv;
				for (int j = 0; j < 8; j++) a[c, j] /= piv;
				for (int r = 0; r < 4; r++)
				{
					if (r == c) continue;
					double f = a[r, c];
					if (f == 0.0) continue;
					for (int j = 0; j < 8; j++) a[r, j] -= f * a[c, j];
				}
			}
			det = (float)d;
			Matrix4x4 inv = new Matrix4x4();
			for (int i = 0; i < 4; i++) for (int j = 0; j < 4; j++) inv[i, j] = (float)a[i, 4 + j];
			return inv;
		}

		public override bool Equals(object other) => other is Matrix4x4 m && Equals(m);
		public bool Equals(Matrix4x4 other)
		{
			for (int i = 0; i < 16; i++) if (this[i] != other[i]) return false;
			return true;
		}
		public override int GetHashCode() { int h = 17; for (int i = 0; i < 16; i++) h = h * 31 + this[i].GetHashCode(); return h; }
		public override string ToString()
		{
			var c = CultureInfo.InvariantCulture;
			return string.Format(c, "{0:F5}\t{1:F5}\t{2:F5}\t{3:F5}\n{4:F5}\t{5:F5}\t{6:F5}\t{7:F5}\n{8:F5}\t{9:F5}\t{10:F5}\t{11:F5}\n{12:F5}\t{13:F5}\t{14:F5}\t{15:F5}\n",
				m00, m01, m02, m03, m10, m11, m12, m13, m20, m21, m22, m23, m30, m31, m32, m33);
		}
	}
}
