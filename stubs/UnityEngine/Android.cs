// Stand-in for the Unity engine: Android Java calls, which do nothing and return default values (an empty Java object where one is asked for).
namespace UnityEngine
{
	/// <summary>A Java object (there is no Java here: calls do nothing).</summary>
	public class AndroidJavaObject
	{
		/// <summary>Does nothing.</summary>
		public void Call(string methodName, params object[] args)
		{
		}

		/// <summary>Default of T; an empty Java object when T is one.</summary>
		public T Call<T>(string methodName, params object[] args)
		{
			return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject() : default(T);
		}

		/// <summary>Does nothing.</summary>
		public void CallStatic(string methodName, params object[] args)
		{
		}

		/// <summary>Default of T.</summary>
		public T CallStatic<T>(string methodName, params object[] args)
		{
			return default(T);
		}

		/// <summary>Default of T; an empty Java object when T is one.</summary>
		public T GetStatic<T>(string fieldName)
		{
			return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject() : default(T);
		}
	}

	/// <summary>A Java class (calls do nothing).</summary>
	public class AndroidJavaClass : AndroidJavaObject
	{
		/// <summary>The class with the name.</summary>
		public AndroidJavaClass(string className)
		{
		}
	}
}
