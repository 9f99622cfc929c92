// Stand-in for the Unity engine: Mathf, float math helpers.
using System;

namespace UnityEngine
{
	/// <summary>
	/// Float math helpers.
	/// </summary>
	public struct Mathf
	{
		/// <summary>Pi.</summary>
		public const float PI = (float)Math.PI;

		/// <summary>Positive infinity.</summary>
		public const float Infinity = float.PositiveInfinity;

		/// <summary>Negative infinity.</summary>
		public const float NegativeInfinity = float.NegativeInfinity;

		/// <summary>Degrees to radians factor.</summary>
		public const float Deg2Rad = PI / 180f;

		/// <summary>Radians to degrees factor.</summary>
		public const float Rad2Deg = 180f / PI;

		/// <summary>The smallest positive float.</summary>
		public static readonly float Epsilon = float.Epsilon;

		/// <summary>Sine.</summary>
		public static float Sin(float f) { return (float)Math.Sin(f); }

		/// <summary>Cosine.</summary>
		public static float Cos(float f) { return (float)Math.Cos(f); }

		/// <summary>Tangent.</summary>
		public static float Tan(float f) { return (float)Math.Tan(f); }

		/// <summary>Arc sine.</summary>
		public static float Asin(float f) { return (float)Math.Asin(f); }

		/// <summary>Arc cosine.</summary>
		public static float Acos(float f) { return (float)Math.Acos(f); }

		/// <summary>Arc tangent.</summary>
		public static float Atan(float f) { return (float)Math.Atan(f); }

		/// <summary>Angle of (x, y) in radians.</summary>
		public static float Atan2(float y, float x) { return (float)Math.Atan2(y, x); }

		/// <summary>Square root.</summary>
		public static float Sqrt(float f) { return (float)Math.Sqrt(f); }

		/// <summary>Absolute value.</summary>
		public static float Abs(float f) { return Math.Abs(f); }

		/// <summary>Absolute value.</summary>
		public static int Abs(int value) { return Math.Abs(value); }

		/// <summary>The smaller value.</summary>
		public static float Min(float a, float b) { return a < b ? a : b; }

		/// <summary>The smallest value.</summary>
		public static float Min(params float[] values)
		{
			float m = values.Length > 0 ? values[0] : 0f;
			foreach (float v in values) { if (v < m) { m = v; } }
			return m;
		}

		/// <summary>The smaller value.</summary>
		public static int Min(int a, int b) { return a < b ? a : b; }

		/// <summary>The larger value.</summary>
		public static float Max(float a, float b) { return a > b ? a : b; }

		/// <summary>The largest value.</summary>
		public static float Max(params float[] values)
		{
			float m = values.Length > 0 ? values[0] : 0f;
			foreach (float v in values) { if (v > m) { m = v; } }
			return m;
		}

		/// <summary>The larger value.</summary>
		public static int Max(int a, int b) { return a > b ? a : b; }

		/// <summary>f raised to p.</summary>
		public static float Pow(float f, float p) { return (float)Math.Pow(f, p); }

		/// <summary>e raised to power.</summary>
		public static float Exp(float power) { return (float)Math.Exp(power); }

		/// <summary>Natural logarithm.</summary>
		public static float Log(float f) { return (float)Math.Log(f); }

		/// <summary>Logarithm in a base.</summary>
		public static float Log(float f, float p) { return (float)Math.Log(f, p); }

		/// <summary>Base 10 logarithm.</summary>
		public static float Log10(float f) { return (float)Math.Log10(f); }

		/// <summary>Smallest integer not below f.</summary>
		public static float Ceil(float f) { return (float)Math.Ceiling(f); }

		/// <summary>Largest integer not above f.</summary>
		public static float Floor(float f) { return (float)Math.Floor(f); }

		/// <summary>Nearest integer (halves to even).</summary>
		public static float Round(float f) { return (float)Math.Round(f); }

		/// <summary>Ceil as int.</summary>
		public static int CeilToInt(float f) { return (int)Math.Ceiling(f); }

		/// <summary>Floor as int.</summary>
		public static int FloorToInt(float f) { return (int)Math.Floor(f); }

		/// <summary>Round as int (halves to even).</summary>
		public static int RoundToInt(float f) { return (int)Math.Round(f); }

		/// <summary>1 for zero or positive, -1 for negative.</summary>
		public static float Sign(float f) { return f >= 0f ? 1f : -1f; }

		/// <summary>value limited to [min, max].</summary>
		public static float Clamp(float value, float min, float max)
		{
			if (value < min) { value = min; }
			else if (value > max) { value = max; }
			return value;
		}

		/// <summary>value limited to [min, max].</summary>
		public static int Clamp(int value, int min, int max)
		{
			if (value < min) { value = min; }
			else if (value > max) { value = max; }
			return value;
		}

		/// <summary>value limited to [0, 1].</summary>
		public static float Clamp01(float value) { return Clamp(value, 0f, 1f); }

		/// <summary>From a to b by t in [0, 1].</summary>
		public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }

		/// <summary>From a to b by t, not clamped.</summary>
		public static float LerpUnclamped(float a, float b, float t) { return a + (b - a) * t; }

		/// <summary>Lerp of angles in degrees, the short way round.</summary>
		public static float LerpAngle(float a, float b, float t)
		{
			float delta = Repeat(b - a, 360f);
			if (delta > 180f) { delta -= 360f; }
			return a + delta * Clamp01(t);
		}

		/// <summary>Where value lies between a and b, in [0, 1].</summary>
		public static float InverseLerp(float a, float b, float value)
		{
			return a != b ? Clamp01((value - a) / (b - a)) : 0f;
		}

		/// <summary>Moves current towards target by at most maxDelta.</summary>
		public static float MoveTowards(float current, float target, float maxDelta)
		{
			if (Abs(target - current) <= maxDelta) { return target; }
			return current + Sign(target - current) * maxDelta;
		}

		/// <summary>MoveTowards for angles in degrees.</summary>
		public static float MoveTowardsAngle(float current, float target, float maxDelta)
		{
			float delta = DeltaAngle(current, target);
			if (-maxDelta < delta && delta < maxDelta) { return target; }
			return MoveTowards(current, current + delta, maxDelta);
		}

		/// <summary>Smooth Hermite interpolation from from to to by t.</summary>
		public static float SmoothStep(float from, float to, float t)
		{
			t = Clamp01(t);
			t = -2f * t * t * t + 3f * t * t;
			return to * t + from * (1f - t);
		}

		/// <summary>Moves current towards target like a damped spring, taking about smoothTime.</summary>
		public static float SmoothDamp(float current, float target, ref float currentVelocity, float smoothTime, float maxSpeed = Infinity)
		{
			return SmoothDamp(current, target, ref currentVelocity, smoothTime, maxSpeed, Time.deltaTime);
		}

		/// <summary>Moves current towards target like a damped spring over deltaTime.</summary>
		public static float SmoothDamp(float current, float target, ref float currentVelocity, float smoothTime, float maxSpeed, float deltaTime)
		{
			smoothTime = Max(0.0001f, smoothTime);
			float omega = 2f / smoothTime;
			float x = omega * deltaTime;
			float exp = 1f / (1f + x + 0.48f * x * x + 0.235f * x * x * x);
			float change = current - target;
			float originalTo = target;
			float maxChange = maxSpeed * smoothTime;
			change = Clamp(change, -maxChange, maxChange);
			target = current - change;
			float temp = (currentVelocity + omega * change) * deltaTime;
			currentVelocity = (currentVelocity - omega * temp) * exp;
			float output = target + (change + temp) * exp;
			if (originalTo - current > 0f == output > originalTo)
			{
				output = originalTo;
				currentVelocity = (output - originalTo) / deltaTime;
			}
			return output;
		}

		/// <summary>t wrapped into [0, length).</summary>
		public static float Repeat(float t, float length)
		{
			return Clamp(t - Floor(t / length) * length, 0f, length);
		}

		/// <summary>t going back and forth between 0 and length.</summary>
		public static float PingPong(float t, float length)
		{
			t = Repeat(t, length * 2f);
			return length - Abs(t - length);
		}

		/// <summary>Shortest difference between two angles in degrees.</summary>
		public static float DeltaAngle(float current, float target)
		{
			float delta = Repeat(target - current, 360f);
			if (delta > 180f) { delta -= 360f; }
			return delta;
		}

		/// <summary>True when a and b are equal up to float precision.</summary>
		public static bool Approximately(float a, float b)
		{
			return Abs(b - a) < Max(1E-06f * Max(Abs(a), Abs(b)), Epsilon * 8f);
		}

		/// <summary>True when value is a power of two.</summary>
		public static bool IsPowerOfTwo(int value) { return value > 0 && (value & (value - 1)) == 0; }
	}
}
