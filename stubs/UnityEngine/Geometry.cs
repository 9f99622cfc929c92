// Stand-in for the Unity engine: Rect, Bounds, Ray, Plane, RaycastHit and Matrix4x4.
using System;
using System.Globalization;

namespace UnityEngine
{
	/// <summary>
	/// A 2D rectangle: x, y of its corner, width and height.
	/// </summary>
	[Serializable]
	public struct Rect
	{
		/// <summary>Left edge.</summary>
		public float x;

		/// <summary>Top (or bottom) edge.</summary>
		public float y;

		/// <summary>Width.</summary>
		public float width;

		/// <summary>Height.</summary>
		public float height;

		/// <summary>Makes a rectangle.</summary>
		public Rect(float x, float y, float width, float height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}

		/// <summary>Smallest x.</summary>
		public float xMin { get { return Math.Min(x, x + width); } }

		/// <summary>Largest x.</summary>
		public float xMax { get { return Math.Max(x, x + width); } }

		/// <summary>Smallest y.</summary>
		public float yMin { get { return Math.Min(y, y + height); } }

		/// <summary>Largest y.</summary>
		public float yMax { get { return Math.Max(y, y + height); } }

		/// <summary>The centre.</summary>
		public Vector2 center { get { return new Vector2(x + width / 2f, y + height / 2f); } }

		/// <summary>True when the point lies inside.</summary>
		public bool Contains(Vector2 point)
		{
			return point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax;
		}

		/// <summary>"(x:, y:, width:, height:)".</summary>
		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", x, y, width, height);
		}
	}

	/// <summary>
	/// An axis-aligned box: centre and extents.
	/// </summary>
	[Serializable]
	public struct Bounds
	{
		/// <summary>Makes a box from its centre and size.</summary>
		public Bounds(Vector3 center, Vector3 size)
		{
			this.center = center;
			extents = size * 0.5f;
		}

		/// <summary>The centre.</summary>
		public Vector3 center { get; set; }

		/// <summary>Half the size.</summary>
		public Vector3 extents { get; set; }

		/// <summary>The full size.</summary>
		public Vector3 size
		{
			get { return extents * 2f; }
			set { extents = value * 0.5f; }
		}

		/// <summary>The lowest corner.</summary>
		public Vector3 min { get { return center - extents; } }

		/// <summary>The highest corner.</summary>
		public Vector3 max { get { return center + extents; } }

		/// <summary>True when the point lies inside.</summary>
		public bool Contains(Vector3 point)
		{
			Vector3 lo = min;
			Vector3 hi = max;
			return point.x >= lo.x && point.x <= hi.x && point.y >= lo.y && point.y <= hi.y && point.z >= lo.z && point.z <= hi.z;
		}

		/// <summary>Grows the box to hold the point.</summary>
		public void Encapsulate(Vector3 point)
		{
			Vector3 lo = Vector3.Min(min, point);
			Vector3 hi = Vector3.Max(max, point);
			center = (lo + hi) * 0.5f;
			extents = (hi - lo) * 0.5f;
		}
	}

	/// <summary>
	/// A half-line: an origin and a unit direction.
	/// </summary>
	public struct Ray
	{
		private Vector3 _direction;

		/// <summary>Makes a ray; the direction is normalized.</summary>
		public Ray(Vector3 origin, Vector3 direction)
		{
			this.origin = origin;
			_direction = direction.normalized;
		}

		/// <summary>The start point.</summary>
		public Vector3 origin { get; set; }

		/// <summary>The unit direction.</summary>
		public Vector3 direction
		{
			get { return _direction; }
			set { _direction = value.normalized; }
		}

		/// <summary>The point at the distance along the ray.</summary>
		public Vector3 GetPoint(float distance)
		{
			return origin + _direction * distance;
		}
	}

	/// <summary>
	/// A plane: a unit normal and the distance from the origin.
	/// </summary>
	public struct Plane
	{
		/// <summary>Makes the plane with the normal through the point.</summary>
		public Plane(Vector3 inNormal, Vector3 inPoint)
		{
			normal = inNormal.normalized;
			distance = -Vector3.Dot(normal, inPoint);
		}

		/// <summary>The unit normal.</summary>
		public Vector3 normal { get; set; }

		/// <summary>Distance from the origin along the normal.</summary>
		public float distance { get; set; }

		/// <summary>Signed distance of the point from the plane.</summary>
		public float GetDistanceToPoint(Vector3 point)
		{
			return Vector3.Dot(normal, point) + distance;
		}

		/// <summary>Where the ray meets the plane: true and the distance along the ray when it does ahead.</summary>
		public bool Raycast(Ray ray, out float enter)
		{
			float a = Vector3.Dot(ray.direction, normal);
			float num = -Vector3.Dot(ray.origin, normal) - distance;
			if (Math.Abs(a) < 1E-06f)
			{
				enter = 0f;
				return false;
			}
			enter = num / a;
			return enter > 0f;
		}
	}

	/// <summary>
	/// What a raycast hit (here nothing ever is).
	/// </summary>
	public struct RaycastHit
	{
		/// <summary>Point hit.</summary>
		public Vector3 point { get; set; }

		/// <summary>Normal of the surface hit.</summary>
		public Vector3 normal { get; set; }

		/// <summary>Distance from the ray's origin.</summary>
		public float distance { get; set; }

		/// <summary>Triangle hit, or -1.</summary>
		public int triangleIndex { get; set; }

		/// <summary>Collider hit.</summary>
		public Collider collider { get; set; }

		/// <summary>Transform of the collider hit.</summary>
		public Transform transform
		{
			get { return collider != null ? collider.transform : null; }
		}
	}

	/// <summary>
	/// A 4x4 matrix (column vectors: M * point).
	/// </summary>
	public struct Matrix4x4
	{
		/// <summary>Element row 0, column 0.</summary>
		public float m00;
		/// <summary>Element row 0, column 1.</summary>
		public float m01;
		/// <summary>Element row 0, column 2.</summary>
		public float m02;
		/// <summary>Element row 0, column 3.</summary>
		public float m03;
		/// <summary>Element row 1, column 0.</summary>
		public float m10;
		/// <summary>Element row 1, column 1.</summary>
		public float m11;
		/// <summary>Element row 1, column 2.</summary>
		public float m12;
		/// <summary>Element row 1, column 3.</summary>
		public float m13;
		/// <summary>Element row 2, column 0.</summary>
		public float m20;
		/// <summary>Element row 2, column 1.</summary>
		public float m21;
		/// <summary>Element row 2, column 2.</summary>
		public float m22;
		/// <summary>Element row 2, column 3.</summary>
		public float m23;
		/// <summary>Element row 3, column 0.</summary>
		public float m30;
		/// <summary>Element row 3, column 1.</summary>
		public float m31;
		/// <summary>Element row 3, column 2.</summary>
		public float m32;
		/// <summary>Element row 3, column 3.</summary>
		public float m33;

		/// <summary>The element at row, column.</summary>
		public float this[int row, int column]
		{
			get
			{
				switch (row * 4 + column)
				{
					case 0: return m00; case 1: return m01; case 2: return m02; case 3: return m03;
					case 4: return m10; case 5: return m11; case 6: return m12; case 7: return m13;
					case 8: return m20; case 9: return m21; case 10: return m22; case 11: return m23;
					case 12: return m30; case 13: return m31; case 14: return m32; case 15: return m33;
					default: throw new IndexOutOfRangeException("Invalid matrix index!");
				}
			}
			set
			{
				switch (row * 4 + column)
				{
					case 0: m00 = value; break; case 1: m01 = value; break; case 2: m02 = value; break; case 3: m03 = value; break;
					case 4: m10 = value; break; case 5: m11 = value; break; case 6: m12 = value; break; case 7: m13 = value; break;
					case 8: m20 = value; break; case 9: m21 = value; break; case 10: m22 = value; break; case 11: m23 = value; break;
					case 12: m30 = value; break; case 13: m31 = value; break; case 14: m32 = value; break; case 15: m33 = value; break;
					default: throw new IndexOutOfRangeException("Invalid matrix index!");
				}
			}
		}

		/// <summary>The identity matrix.</summary>
		public static Matrix4x4 identity
		{
			get { return new Matrix4x4 { m00 = 1f, m11 = 1f, m22 = 1f, m33 = 1f }; }
		}

		/// <summary>Translation, rotation and scale in one matrix (scale first).</summary>
		public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
		{
			Vector3 r = q * Vector3.right;
			Vector3 u = q * Vector3.up;
			Vector3 f = q * Vector3.forward;
			return new Matrix4x4
			{
				m00 = r.x * s.x, m01 = u.x * s.y, m02 = f.x * s.z, m03 = pos.x,
				m10 = r.y * s.x, m11 = u.y * s.y, m12 = f.y * s.z, m13 = pos.y,
				m20 = r.z * s.x, m21 = u.z * s.y, m22 = f.z * s.z, m23 = pos.z,
				m33 = 1f
			};
		}

		/// <summary>The point transformed (with projection).</summary>
		public Vector3 MultiplyPoint(Vector3 p)
		{
			Vector3 v = MultiplyPoint3x4(p);
			float w = m30 * p.x + m31 * p.y + m32 * p.z + m33;
			return w != 0f && w != 1f ? v / w : v;
		}

		/// <summary>The point transformed (affine part only).</summary>
		public Vector3 MultiplyPoint3x4(Vector3 p)
		{
			return new Vector3(
				m00 * p.x + m01 * p.y + m02 * p.z + m03,
				m10 * p.x + m11 * p.y + m12 * p.z + m13,
				m20 * p.x + m21 * p.y + m22 * p.z + m23);
		}

		/// <summary>The direction transformed (no translation).</summary>
		public Vector3 MultiplyVector(Vector3 v)
		{
			return new Vector3(
				m00 * v.x + m01 * v.y + m02 * v.z,
				m10 * v.x + m11 * v.y + m12 * v.z,
				m20 * v.x + m21 * v.y + m22 * v.z);
		}

		/// <summary>Matrix product.</summary>
		public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b)
		{
			Matrix4x4 result = new Matrix4x4();
			for (int row = 0; row < 4; row++)
			{
				for (int column = 0; column < 4; column++)
				{
					float sum = 0f;
					for (int k = 0; k < 4; k++)
					{
						sum += a[row, k] * b[k, column];
					}
					result[row, column] = sum;
				}
			}
			return result;
		}

		/// <summary>The inverse matrix (identity when not invertible).</summary>
		public Matrix4x4 inverse
		{
			get
			{
				double[] m = new double[16];
				double[] inv = new double[16];
				for (int i = 0; i < 16; i++)
				{
					m[i] = this[i / 4, i % 4];
				}
				for (int i = 0; i < 16; i++)
				{
					inv[i] = i / 4 == i % 4 ? 1d : 0d;
				}
				for (int column = 0; column < 4; column++)
				{
					int pivot = column;
					for (int row = column + 1; row < 4; row++)
					{
						if (Math.Abs(m[row * 4 + column]) > Math.Abs(m[pivot * 4 + column]))
						{
							pivot = row;
						}
					}
					if (Math.Abs(m[pivot * 4 + column]) < 1e-12)
					{
						return identity;
					}
					for (int k = 0; k < 4; k++)
					{
						(m[column * 4 + k], m[pivot * 4 + k]) = (m[pivot * 4 + k], m[column * 4 + k]);
						(inv[column * 4 + k], inv[pivot * 4 + k]) = (inv[pivot * 4 + k], inv[column * 4 + k]);
					}
					double d = m[column * 4 + column];
					for (int k = 0; k < 4; k++)
					{
						m[column * 4 + k] /= d;
						inv[column * 4 + k] /= d;
					}
					for (int row = 0; row < 4; row++)
					{
						if (row == column)
						{
							continue;
						}
						double f = m[row * 4 + column];
						for (int k = 0; k < 4; k++)
						{
							m[row * 4 + k] -= f * m[column * 4 + k];
							inv[row * 4 + k] -= f * inv[column * 4 + k];
						}
					}
				}
				Matrix4x4 result = new Matrix4x4();
				for (int i = 0; i < 16; i++)
				{
					result[i / 4, i % 4] = (float)inv[i];
				}
				return result;
			}
		}
	}
}
