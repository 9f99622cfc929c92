// Stand-in for the Unity engine: UnityEngine.Object, the base of every engine object (names, ids, destroy, instantiate, find).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Base class of every object the engine knows. A destroyed object compares equal to null.
	/// </summary>
	public class Object
	{
		private static int _nextInstanceId;

		private int _instanceId = ++_nextInstanceId;
		private string _name = string.Empty;

		/// <summary>True once the engine has destroyed this object.</summary>
		internal bool _destroyed;

		/// <summary>True while a Destroy waits for the end of the frame.</summary>
		internal bool _destroyPending;

		/// <summary>The object's name.</summary>
		public virtual string name
		{
			get { return _name; }
			set { _name = value; }
		}

		/// <summary>A number unique to this object.</summary>
		public int GetInstanceID()
		{
			return _instanceId;
		}

		/// <summary>True while the object exists (not null and not destroyed).</summary>
		public static implicit operator bool(Object obj)
		{
			return !IsDead(obj);
		}

		/// <summary>Compares two objects; a destroyed object equals null.</summary>
		public static bool operator ==(Object a, Object b)
		{
			bool aDead = IsDead(a);
			bool bDead = IsDead(b);
			if (aDead || bDead)
			{
				return aDead && bDead;
			}
			return ReferenceEquals(a, b);
		}

		/// <summary>Compares two objects; a destroyed object equals null.</summary>
		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		/// <summary>Same as ==.</summary>
		public override bool Equals(object other)
		{
			return other is Object o ? this == o : other == null && IsDead(this);
		}

		/// <summary>The instance id.</summary>
		public override int GetHashCode()
		{
			return _instanceId;
		}

		/// <summary>The name and type, as Unity prints objects.</summary>
		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		/// <summary>A field-by-field copy with its own instance id.</summary>
		internal Object ShallowCopy()
		{
			Object copy = (Object)MemberwiseClone();
			copy._instanceId = ++_nextInstanceId;
			return copy;
		}

		private static bool IsDead(Object obj)
		{
			return ReferenceEquals(obj, null) || obj.IsDestroyed;
		}

		/// <summary>True once this object (or the GameObject holding it) is destroyed.</summary>
		internal virtual bool IsDestroyed
		{
			get { return _destroyed; }
		}

		#region Instantiate

		/// <summary>Copies an object: a GameObject with its children and components, or a component with its GameObject.</summary>
		public static Object Instantiate(Object original)
		{
			return Scene.Clone(original, null, null);
		}

		/// <summary>Copies an object and places the copy at a position and rotation.</summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Scene.Clone(original, position, rotation);
		}

		/// <summary>Copies an object, keeping its type.</summary>
		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Scene.Clone(original, null, null);
		}

		/// <summary>Copies an object, keeping its type, and places the copy.</summary>
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			return (T)Scene.Clone(original, position, rotation);
		}

		#endregion

		#region Destroy

		/// <summary>Destroys the object at the end of the frame.</summary>
		public static void Destroy(Object obj)
		{
			Scene.Destroy(obj, 0f);
		}

		/// <summary>Destroys the object after t seconds of game time.</summary>
		public static void Destroy(Object obj, float t)
		{
			Scene.Destroy(obj, t);
		}

		/// <summary>Destroys the object now.</summary>
		public static void DestroyImmediate(Object obj)
		{
			Scene.DestroyNow(obj);
		}

		/// <summary>Keeps the object (its root GameObject) when a level loads.</summary>
		public static void DontDestroyOnLoad(Object target)
		{
			Scene.KeepOnLoad(target);
		}

		#endregion

		#region Find

		/// <summary>The first live, active object of the type.</summary>
		public static T FindObjectOfType<T>() where T : Object
		{
			return (T)FindObjectOfType(typeof(T));
		}

		/// <summary>The first live, active object of the type.</summary>
		public static Object FindObjectOfType(Type type)
		{
			return Scene.FindObjects(type).FirstOrDefault();
		}

		/// <summary>Every live, active object of the type.</summary>
		public static Object[] FindObjectsOfType(Type type)
		{
			Object[] found = Scene.FindObjects(type).ToArray();
			// An array of the asked type, as Unity gives, so callers may cast it to that type's array.
			Object[] typed = (Object[])Array.CreateInstance(type, found.Length);
			Array.Copy(found, typed, found.Length);
			return typed;
		}

		/// <summary>Every live, active object of the type.</summary>
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return Scene.FindObjects(typeof(T)).Cast<T>().ToArray();
		}

		#endregion
	}
}
