/// <summary>
/// Plain copies of Unity's math types that serialize as their components only, for the data the
/// game sends to the server and saves (replays, match settings).
/// </summary>
public static class WWWSerializable
{
	public class Vector3
	{
		public float X;
		public float Y;
		public float Z;

		public Vector3()
		{
		}

		public Vector3(float x, float y, float z)
		{
			X = x;
			Y = y;
			Z = z;
		}

		public Vector3(UnityEngine.Vector3 vector)
			: this(vector.x, vector.y, vector.z)
		{
		}

		public UnityEngine.Vector3 ToUEVector3()
		{
			return new UnityEngine.Vector3(X, Y, Z);
		}
	}

	public class Quaternion
	{
		public float X;
		public float Y;
		public float Z;
		public float W = 1f;

		public Quaternion()
		{
		}

		public Quaternion(UnityEngine.Quaternion rotation)
		{
			X = rotation.x;
			Y = rotation.y;
			Z = rotation.z;
			W = rotation.w;
		}

		public UnityEngine.Quaternion ToUEQuaternion()
		{
			return new UnityEngine.Quaternion(X, Y, Z, W);
		}
	}
}
