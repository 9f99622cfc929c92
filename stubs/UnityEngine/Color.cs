// Stand-in for the Unity engine: Color (floats 0..1) and Color32 (bytes 0..255).
using System;
using System.Globalization;

namespace UnityEngine
{
	/// <summary>
	/// An RGBA colour with float components 0..1.
	/// </summary>
	[Serializable]
	public struct Color
	{
		/// <summary>Red.</summary>
		public float r;

		/// <summary>Green.</summary>
		public float g;

		/// <summary>Blue.</summary>
		public float b;

		/// <summary>Alpha.</summary>
		public float a;

		/// <summary>Makes a colour.</summary>
		public Color(float r, float g, float b, float a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		/// <summary>Makes an opaque colour.</summary>
		public Color(float r, float g, float b) : this(r, g, b, 1f)
		{
		}

		/// <summary>Opaque white.</summary>
		public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }

		/// <summary>Opaque black.</summary>
		public static Color black { get { return new Color(0f, 0f, 0f, 1f); } }

		/// <summary>Opaque grey.</summary>
		public static Color gray { get { return new Color(0.5f, 0.5f, 0.5f, 1f); } }

		/// <summary>Opaque grey.</summary>
		public static Color grey { get { return new Color(0.5f, 0.5f, 0.5f, 1f); } }

		/// <summary>Opaque red.</summary>
		public static Color red { get { return new Color(1f, 0f, 0f, 1f); } }

		/// <summary>Opaque green.</summary>
		public static Color green { get { return new Color(0f, 1f, 0f, 1f); } }

		/// <summary>Opaque blue.</summary>
		public static Color blue { get { return new Color(0f, 0f, 1f, 1f); } }

		/// <summary>Opaque yellow (1, 0.92, 0.016).</summary>
		public static Color yellow { get { return new Color(1f, 0.921568632f, 0.0156862754f, 1f); } }

		/// <summary>Opaque cyan.</summary>
		public static Color cyan { get { return new Color(0f, 1f, 1f, 1f); } }

		/// <summary>Opaque magenta.</summary>
		public static Color magenta { get { return new Color(1f, 0f, 1f, 1f); } }

		/// <summary>Fully transparent black.</summary>
		public static Color clear { get { return new Color(0f, 0f, 0f, 0f); } }

		/// <summary>From a to b by t in [0, 1].</summary>
		public static Color Lerp(Color a, Color b, float t)
		{
			t = Mathf.Clamp01(t);
			return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
		}

		/// <summary>Sum.</summary>
		public static Color operator +(Color a, Color b) { return new Color(a.r + b.r, a.g + b.g, a.b + b.b, a.a + b.a); }

		/// <summary>Difference.</summary>
		public static Color operator -(Color a, Color b) { return new Color(a.r - b.r, a.g - b.g, a.b - b.b, a.a - b.a); }

		/// <summary>Component-wise product.</summary>
		public static Color operator *(Color a, Color b) { return new Color(a.r * b.r, a.g * b.g, a.b * b.b, a.a * b.a); }

		/// <summary>Scaled by f.</summary>
		public static Color operator *(Color a, float f) { return new Color(a.r * f, a.g * f, a.b * f, a.a * f); }

		/// <summary>Scaled by f.</summary>
		public static Color operator *(float f, Color a) { return new Color(a.r * f, a.g * f, a.b * f, a.a * f); }

		/// <summary>Divided by f.</summary>
		public static Color operator /(Color a, float f) { return new Color(a.r / f, a.g / f, a.b / f, a.a / f); }

		/// <summary>True when the colours are (almost) the same.</summary>
		public static bool operator ==(Color lhs, Color rhs)
		{
			Vector4 d = new Vector4(lhs.r - rhs.r, lhs.g - rhs.g, lhs.b - rhs.b, lhs.a - rhs.a);
			return d.x * d.x + d.y * d.y + d.z * d.z + d.w * d.w < 9.99999944E-11f;
		}

		/// <summary>True when the colours differ.</summary>
		public static bool operator !=(Color lhs, Color rhs) { return !(lhs == rhs); }

		/// <summary>The bytes of the colour.</summary>
		public static implicit operator Color32(Color c)
		{
			return new Color32(ToByte(c.r), ToByte(c.g), ToByte(c.b), ToByte(c.a));
		}

		/// <summary>The colour as a vector (r, g, b, a).</summary>
		public static implicit operator Vector4(Color c) { return new Vector4(c.r, c.g, c.b, c.a); }

		/// <summary>The vector (x, y, z, w) as a colour.</summary>
		public static implicit operator Color(Vector4 v) { return new Color(v.x, v.y, v.z, v.w); }

		private static byte ToByte(float f)
		{
			return (byte)Math.Round(Mathf.Clamp01(f) * 255f);
		}

		/// <summary>Exact equality of the components.</summary>
		public override bool Equals(object other)
		{
			return other is Color c && r.Equals(c.r) && g.Equals(c.g) && b.Equals(c.b) && a.Equals(c.a);
		}

		/// <summary>Hash of the components.</summary>
		public override int GetHashCode() { return HashCode.Combine(r, g, b, a); }

		/// <summary>"RGBA(r, g, b, a)" with three decimals.</summary>
		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
		}
	}

	/// <summary>
	/// An RGBA colour with byte components 0..255.
	/// </summary>
	[Serializable]
	public struct Color32
	{
		/// <summary>Red.</summary>
		public byte r;

		/// <summary>Green.</summary>
		public byte g;

		/// <summary>Blue.</summary>
		public byte b;

		/// <summary>Alpha.</summary>
		public byte a;

		/// <summary>Makes a colour.</summary>
		public Color32(byte r, byte g, byte b, byte a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		/// <summary>The float colour.</summary>
		public static implicit operator Color(Color32 c)
		{
			return new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
		}

		/// <summary>"RGBA(r, g, b, a)".</summary>
		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "RGBA({0}, {1}, {2}, {3})", r, g, b, a);
		}
	}
}
