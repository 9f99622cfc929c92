// Stand-in for the Unity engine: Vector3, a 3D vector with Unity's arithmetic.
using System;
using System.Globalization;

namespace UnityEngine
{
	/// <summary>
	/// A 3D vector or point.
	/// </summary>
	[Serializable]
	public struct Vector3 : IEquatable<Vector3>
	{
		/// <summary>X component.</summary>
		public float x;

		/// <summary>Y component.</summary>
		public float y;

		/// <summary>Z component.</summary>
		public float z;

		/// <summary>Makes a vector.</summary>
		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		/// <summary>Makes a vector with z = 0.</summary>
		public Vector3(float x, float y)
		{
			this.x = x;
			this.y = y;
			z = 0f;
		}

		/// <summary>Component by index 0..2.</summary>
		public float this[int index]
		{
			get
			{
				switch (index)
				{
					case 0: return x;
					case 1: return y;
					case 2: return z;
					default: throw new IndexOutOfRangeException("Invalid Vector3 index!");
				}
			}
			set
			{
				switch (index)
				{
					case 0: x = value; break;
					case 1: y = value; break;
					case 2: z = value; break;
					default: throw new IndexOutOfRangeException("Invalid Vector3 index!");
				}
			}
		}

		#region Constants

		/// <summary>(0, 0, 0).</summary>
		public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }

		/// <summary>(1, 1, 1).</summary>
		public static Vector3 one { get { return new Vector3(1f, 1f, 1f); } }

		/// <summary>(0, 1, 0).</summary>
		public static Vector3 up { get { return new Vector3(0f, 1f, 0f); } }

		/// <summary>(0, -1, 0).</summary>
		public static Vector3 down { get { return new Vector3(0f, -1f, 0f); } }

		/// <summary>(-1, 0, 0).</summary>
		public static Vector3 left { get { return new Vector3(-1f, 0f, 0f); } }

		/// <summary>(1, 0, 0).</summary>
		public static Vector3 right { get { return new Vector3(1f, 0f, 0f); } }

		/// <summary>(0, 0, 1).</summary>
		public static Vector3 forward { get { return new Vector3(0f, 0f, 1f); } }

		/// <summary>(0, 0, -1).</summary>
		public static Vector3 back { get { return new Vector3(0f, 0f, -1f); } }

		#endregion

		#region Length

		/// <summary>Length.</summary>
		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }

		/// <summary>Squared length.</summary>
		public float sqrMagnitude { get { return x * x + y * y + z * z; } }

		/// <summary>This vector with length 1 (zero when too small).</summary>
		public Vector3 normalized { get { return Normalize(this); } }

		/// <summary>Makes this vector length 1 (zero when too small).</summary>
		public void Normalize()
		{
			this = Normalize(this);
		}

		/// <summary>Sets the components.</summary>
		public void Set(float newX, float newY, float newZ)
		{
			x = newX;
			y = newY;
			z = newZ;
		}

		/// <summary>The vector with length 1 (zero when too small).</summary>
		public static Vector3 Normalize(Vector3 value)
		{
			float m = value.magnitude;
			return m > 1E-05f ? value / m : zero;
		}

		/// <summary>Length of the vector.</summary>
		public static float Magnitude(Vector3 vector) { return vector.magnitude; }

		/// <summary>Squared length of the vector.</summary>
		public static float SqrMagnitude(Vector3 vector) { return vector.sqrMagnitude; }

		/// <summary>The vector shortened to maxLength at most.</summary>
		public static Vector3 ClampMagnitude(Vector3 vector, float maxLength)
		{
			return vector.sqrMagnitude > maxLength * maxLength ? vector.normalized * maxLength : vector;
		}

		#endregion

		#region Products and angles

		/// <summary>Dot product.</summary>
		public static float Dot(Vector3 lhs, Vector3 rhs) { return lhs.x * rhs.x + lhs.y * rhs.y + lhs.z * rhs.z; }

		/// <summary>Cross product.</summary>
		public static Vector3 Cross(Vector3 lhs, Vector3 rhs)
		{
			return new Vector3(lhs.y * rhs.z - lhs.z * rhs.y, lhs.z * rhs.x - lhs.x * rhs.z, lhs.x * rhs.y - lhs.y * rhs.x);
		}

		/// <summary>Component-wise product.</summary>
		public static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }

		/// <summary>Distance between two points.</summary>
		public static float Distance(Vector3 a, Vector3 b) { return (a - b).magnitude; }

		/// <summary>Angle in degrees (0..180) between two vectors.</summary>
		public static float Angle(Vector3 from, Vector3 to)
		{
			float denominator = (float)Math.Sqrt(from.sqrMagnitude * to.sqrMagnitude);
			if (denominator < 1E-15f)
			{
				return 0f;
			}
			float dot = Mathf.Clamp(Dot(from, to) / denominator, -1f, 1f);
			return (float)Math.Acos(dot) * Mathf.Rad2Deg;
		}

		/// <summary>Projection of vector onto onNormal.</summary>
		public static Vector3 Project(Vector3 vector, Vector3 onNormal)
		{
			float sqr = Dot(onNormal, onNormal);
			return sqr < Mathf.Epsilon ? zero : onNormal * Dot(vector, onNormal) / sqr;
		}

		/// <summary>Vector projected onto the plane with the normal.</summary>
		public static Vector3 ProjectOnPlane(Vector3 vector, Vector3 planeNormal)
		{
			return vector - Project(vector, planeNormal);
		}

		/// <summary>Reflection of the direction off the plane with the normal.</summary>
		public static Vector3 Reflect(Vector3 inDirection, Vector3 inNormal)
		{
			return -2f * Dot(inNormal, inDirection) * inNormal + inDirection;
		}

		/// <summary>Component-wise minimum.</summary>
		public static Vector3 Min(Vector3 a, Vector3 b) { return new Vector3(Math.Min(a.x, b.x), Math.Min(a.y, b.y), Math.Min(a.z, b.z)); }

		/// <summary>Component-wise maximum.</summary>
		public static Vector3 Max(Vector3 a, Vector3 b) { return new Vector3(Math.Max(a.x, b.x), Math.Max(a.y, b.y), Math.Max(a.z, b.z)); }

		#endregion

		#region Moves

		/// <summary>From a to b by t in [0, 1].</summary>
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
		{
			t = Mathf.Clamp01(t);
			return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
		}

		/// <summary>From a to b by t, not clamped.</summary>
		public static Vector3 LerpUnclamped(Vector3 a, Vector3 b, float t)
		{
			return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
		}

		/// <summary>Spherical interpolation of directions (and lengths) by t in [0, 1].</summary>
		public static Vector3 Slerp(Vector3 a, Vector3 b, float t)
		{
			t = Mathf.Clamp01(t);
			float length = Mathf.LerpUnclamped(a.magnitude, b.magnitude, t);
			Vector3 axis = Cross(a, b);
			if (axis.sqrMagnitude < 1E-12f)
			{
				return Lerp(a, b, t);
			}
			return Quaternion.AngleAxis(Angle(a, b) * t, axis) * a.normalized * length;
		}

		/// <summary>Moves current towards target by at most maxDistanceDelta.</summary>
		public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
		{
			Vector3 delta = target - current;
			float m = delta.magnitude;
			return m <= maxDistanceDelta || m == 0f ? target : current + delta / m * maxDistanceDelta;
		}

		/// <summary>Turns current towards target by at most maxRadiansDelta and changes its length by at most maxMagnitudeDelta.</summary>
		public static Vector3 RotateTowards(Vector3 current, Vector3 target, float maxRadiansDelta, float maxMagnitudeDelta)
		{
			float currentLength = current.magnitude;
			float targetLength = target.magnitude;
			float length = Mathf.MoveTowards(currentLength, targetLength, maxMagnitudeDelta);
			if (currentLength < 1E-06f || targetLength < 1E-06f)
			{
				return MoveTowards(current, target, maxMagnitudeDelta);
			}
			float angle = Angle(current, target) * Mathf.Deg2Rad;
			Vector3 axis = Cross(current, target);
			if (axis.sqrMagnitude < 1E-12f)
			{
				return current.normalized * length;
			}
			float turn = Math.Min(angle, maxRadiansDelta) * Mathf.Rad2Deg;
			return Quaternion.AngleAxis(turn, axis) * current.normalized * length;
		}

		/// <summary>Moves current towards target like a damped spring, taking about smoothTime.</summary>
		public static Vector3 SmoothDamp(Vector3 current, Vector3 target, ref Vector3 currentVelocity, float smoothTime)
		{
			return SmoothDamp(current, target, ref currentVelocity, smoothTime, Mathf.Infinity, Time.deltaTime);
		}

		/// <summary>Moves current towards target like a damped spring over deltaTime.</summary>
		public static Vector3 SmoothDamp(Vector3 current, Vector3 target, ref Vector3 currentVelocity, float smoothTime, float maxSpeed, float deltaTime)
		{
			float vx = currentVelocity.x;
			float vy = currentVelocity.y;
			float vz = currentVelocity.z;
			Vector3 result = new Vector3(
				Mathf.SmoothDamp(current.x, target.x, ref vx, smoothTime, maxSpeed, deltaTime),
				Mathf.SmoothDamp(current.y, target.y, ref vy, smoothTime, maxSpeed, deltaTime),
				Mathf.SmoothDamp(current.z, target.z, ref vz, smoothTime, maxSpeed, deltaTime));
			currentVelocity = new Vector3(vx, vy, vz);
			return result;
		}

		#endregion

		#region Operators

		/// <summary>Sum.</summary>
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }

		/// <summary>Difference.</summary>
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }

		/// <summary>Negation.</summary>
		public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }

		/// <summary>Scaled by d.</summary>
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }

		/// <summary>Scaled by d.</summary>
		public static Vector3 operator *(float d, Vector3 a) { return new Vector3(a.x * d, a.y * d, a.z * d); }

		/// <summary>Divided by d.</summary>
		public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }

		/// <summary>True when the vectors are closer than 1e-5.</summary>
		public static bool operator ==(Vector3 lhs, Vector3 rhs) { return (lhs - rhs).sqrMagnitude < 9.99999944E-11f; }

		/// <summary>True when the vectors are 1e-5 apart or more.</summary>
		public static bool operator !=(Vector3 lhs, Vector3 rhs) { return !(lhs == rhs); }

		/// <summary>The x and y of a 2D vector, z = 0.</summary>
		public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0f); }

		/// <summary>The x and y.</summary>
		public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }

		#endregion

		/// <summary>Exact equality of the components.</summary>
		public bool Equals(Vector3 other) { return x.Equals(other.x) && y.Equals(other.y) && z.Equals(other.z); }

		/// <summary>Exact equality of the components.</summary>
		public override bool Equals(object other) { return other is Vector3 v && Equals(v); }

		/// <summary>Hash of the components.</summary>
		public override int GetHashCode() { return HashCode.Combine(x, y, z); }

		/// <summary>"(x, y, z)" with one decimal.</summary>
		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z);
		}

		/// <summary>"(x, y, z)" with the format.</summary>
		public string ToString(string format)
		{
			return "(" + x.ToString(format, CultureInfo.InvariantCulture) + ", " + y.ToString(format, CultureInfo.InvariantCulture) + ", " + z.ToString(format, CultureInfo.InvariantCulture) + ")";
		}
	}
}
