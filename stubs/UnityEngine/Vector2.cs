// Stand-in for the Unity engine: Vector2 and Vector4.
using System;
using System.Globalization;

namespace UnityEngine
{
	/// <summary>
	/// A 2D vector or point.
	/// </summary>
	[Serializable]
	public struct Vector2 : IEquatable<Vector2>
	{
		/// <summary>X component.</summary>
		public float x;

		/// <summary>Y component.</summary>
		public float y;

		/// <summary>Makes a vector.</summary>
		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		/// <summary>(0, 0).</summary>
		public static Vector2 zero { get { return new Vector2(0f, 0f); } }

		/// <summary>(1, 1).</summary>
		public static Vector2 one { get { return new Vector2(1f, 1f); } }

		/// <summary>(0, 1).</summary>
		public static Vector2 up { get { return new Vector2(0f, 1f); } }

		/// <summary>(1, 0).</summary>
		public static Vector2 right { get { return new Vector2(1f, 0f); } }

		/// <summary>Length.</summary>
		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y); } }

		/// <summary>Squared length.</summary>
		public float sqrMagnitude { get { return x * x + y * y; } }

		/// <summary>This vector with length 1 (zero when too small).</summary>
		public Vector2 normalized
		{
			get
			{
				float m = magnitude;
				return m > 1E-05f ? this / m : zero;
			}
		}

		/// <summary>Makes this vector length 1.</summary>
		public void Normalize()
		{
			this = normalized;
		}

		/// <summary>Distance between two points.</summary>
		public static float Distance(Vector2 a, Vector2 b) { return (a - b).magnitude; }

		/// <summary>Dot product.</summary>
		public static float Dot(Vector2 lhs, Vector2 rhs) { return lhs.x * rhs.x + lhs.y * rhs.y; }

		/// <summary>From a to b by t in [0, 1].</summary>
		public static Vector2 Lerp(Vector2 a, Vector2 b, float t)
		{
			t = Mathf.Clamp01(t);
			return new Vector2(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t);
		}

		/// <summary>Angle in degrees (0..180) between two vectors.</summary>
		public static float Angle(Vector2 from, Vector2 to)
		{
			return Vector3.Angle(from, to);
		}

		/// <summary>Sum.</summary>
		public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }

		/// <summary>Difference.</summary>
		public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }

		/// <summary>Negation.</summary>
		public static Vector2 operator -(Vector2 a) { return new Vector2(-a.x, -a.y); }

		/// <summary>Scaled by d.</summary>
		public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }

		/// <summary>Scaled by d.</summary>
		public static Vector2 operator *(float d, Vector2 a) { return new Vector2(a.x * d, a.y * d); }

		/// <summary>Divided by d.</summary>
		public static Vector2 operator /(Vector2 a, float d) { return new Vector2(a.x / d, a.y / d); }

		/// <summary>True when the vectors are closer than 1e-5.</summary>
		public static bool operator ==(Vector2 lhs, Vector2 rhs) { return (lhs - rhs).sqrMagnitude < 9.99999944E-11f; }

		/// <summary>True when the vectors are 1e-5 apart or more.</summary>
		public static bool operator !=(Vector2 lhs, Vector2 rhs) { return !(lhs == rhs); }

		/// <summary>Exact equality of the components.</summary>
		public bool Equals(Vector2 other) { return x.Equals(other.x) && y.Equals(other.y); }

		/// <summary>Exact equality of the components.</summary>
		public override bool Equals(object other) { return other is Vector2 v && Equals(v); }

		/// <summary>Hash of the components.</summary>
		public override int GetHashCode() { return HashCode.Combine(x, y); }

		/// <summary>"(x, y)" with one decimal.</summary>
		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1})", x, y);
		}
	}

	/// <summary>
	/// A 4D vector.
	/// </summary>
	[Serializable]
	public struct Vector4
	{
		/// <summary>X component.</summary>
		public float x;

		/// <summary>Y component.</summary>
		public float y;

		/// <summary>Z component.</summary>
		public float z;

		/// <summary>W component.</summary>
		public float w;

		/// <summary>Makes a vector.</summary>
		public Vector4(float x, float y, float z, float w)
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		/// <summary>Component by index: 0 x, 1 y, 2 z, 3 w.</summary>
		public float this[int index]
		{
			get { return index == 0 ? x : index == 1 ? y : index == 2 ? z : index == 3 ? w : throw new IndexOutOfRangeException(); }
			set
			{
				switch (index)
				{
					case 0: x = value; break;
					case 1: y = value; break;
					case 2: z = value; break;
					case 3: w = value; break;
					default: throw new IndexOutOfRangeException();
				}
			}
		}

		/// <summary>(0, 0, 0, 0).</summary>
		public static Vector4 zero { get { return new Vector4(0f, 0f, 0f, 0f); } }

		/// <summary>The first three components, w = 0.</summary>
		public static implicit operator Vector4(Vector3 v) { return new Vector4(v.x, v.y, v.z, 0f); }

		/// <summary>The first three components.</summary>
		public static implicit operator Vector3(Vector4 v) { return new Vector3(v.x, v.y, v.z); }

		/// <summary>"(x, y, z, w)" with one decimal.</summary>
		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1}, {3:F1})", x, y, z, w);
		}
	}
}
