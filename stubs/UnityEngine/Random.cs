// Stand-in for the Unity engine: Random numbers.
using System;

namespace UnityEngine
{
	/// <summary>
	/// Random numbers from one generator; setting seed restarts it.
	/// </summary>
	public static class Random
	{
		private static System.Random _random = new System.Random();
		private static int _seed;

		/// <summary>The seed; setting it makes the numbers repeat.</summary>
		public static int seed
		{
			get { return _seed; }
			set
			{
				_seed = value;
				_random = new System.Random(value);
			}
		}

		/// <summary>A number in [0, 1].</summary>
		public static float value
		{
			get { return (float)_random.NextDouble(); }
		}

		/// <summary>A float in [min, max].</summary>
		public static float Range(float min, float max)
		{
			float t = (float)_random.NextDouble();
			return Math.Min(max, min + (max - min) * t);
		}

		/// <summary>An int in [min, max) (min when max &lt;= min).</summary>
		public static int Range(int min, int max)
		{
			return max <= min ? min : _random.Next(min, max);
		}

		/// <summary>A random point inside the unit sphere.</summary>
		public static Vector3 insideUnitSphere
		{
			get
			{
				Vector3 p;
				do
				{
					p = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
				}
				while (p.sqrMagnitude > 1f);
				return p;
			}
		}
	}
}
