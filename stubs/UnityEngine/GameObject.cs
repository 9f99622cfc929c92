// Stand-in for the Unity engine: GameObject, the holder of a Transform and components, with tags, layers, activation and messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// An object of the scene: it holds a Transform and components, can be active or not and receives messages.
	/// </summary>
	public sealed class GameObject : Object
	{
		internal readonly List<Component> _components = new List<Component>();
		internal bool _activeSelf = true;
		private Transform _transform;

		/// <summary>True for a prefab asset (loaded by Resources): it is not in the scene and runs no callbacks.</summary>
		internal bool _isAsset;

		/// <summary>True when the root of this object was kept by DontDestroyOnLoad.</summary>
		internal bool _keepOnLoad;

		/// <summary>Makes a GameObject named "New Game Object".</summary>
		public GameObject() : this("New Game Object")
		{
		}

		/// <summary>Makes a GameObject with the name, with a Transform, in the scene.</summary>
		public GameObject(string name) : this(name, false)
		{
		}

		internal GameObject(string name, bool isAsset)
		{
			this.name = name;
			_isAsset = isAsset;
			_transform = new Transform();
			_transform._gameObject = this;
			_components.Add(_transform);
			if (!isAsset)
			{
				Scene.Register(this);
			}
		}

		/// <summary>The Transform of this object.</summary>
		public Transform transform
		{
			get { return _transform; }
		}

		/// <summary>This object.</summary>
		public GameObject gameObject
		{
			get { return this; }
		}

		/// <summary>The tag ("Untagged" by default).</summary>
		public string tag { get; set; } = "Untagged";

		/// <summary>The layer (0 by default).</summary>
		public int layer { get; set; }

		/// <summary>The object's own active flag.</summary>
		public bool activeSelf
		{
			get { return _activeSelf; }
		}

		/// <summary>True when this object and all its parents are active.</summary>
		public bool activeInHierarchy
		{
			get
			{
				if (!_activeSelf)
				{
					return false;
				}
				Transform parent = _transform.parent;
				return ReferenceEquals(parent, null) || parent.gameObject.activeInHierarchy;
			}
		}

		/// <summary>Sets the active flag; behaviours get Awake/OnEnable or OnDisable as their objects come and go.</summary>
		public void SetActive(bool value)
		{
			if (_activeSelf == value)
			{
				return;
			}
			List<GameObject> tree = Scene.Subtree(this);
			List<bool> before = tree.Select(go => go.activeInHierarchy).ToList();
			_activeSelf = value;
			Scene.ApplyActivation(tree, before);
		}

		#region Components

		/// <summary>Adds a component of the type; a MonoBehaviour gets Awake and OnEnable at once if the object is active.</summary>
		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		/// <summary>Adds a component of the type.</summary>
		public Component AddComponent(Type componentType)
		{
			Component component = Scene.CreateComponent(this, componentType);
			Scene.AwakeAdded(component);
			return component;
		}

		/// <summary>The first component of the type (or implementing the interface), or null.</summary>
		public T GetComponent<T>()
		{
			return _components.OfType<T>().FirstOrDefault();
		}

		/// <summary>The first component of the type, or null.</summary>
		public Component GetComponent(Type type)
		{
			return _components.FirstOrDefault(type.IsInstanceOfType);
		}

		/// <summary>The first component whose class has the name, or null.</summary>
		public Component GetComponent(string type)
		{
			return _components.FirstOrDefault(c => c.GetType().Name == type || c.GetType().FullName == type);
		}

		/// <summary>Every component of the type.</summary>
		public T[] GetComponents<T>()
		{
			return _components.OfType<T>().ToArray();
		}

		/// <summary>The first component of the type on this object or an active child, depth first.</summary>
		public T GetComponentInChildren<T>()
		{
			return GetComponentsInChildren<T>(false).FirstOrDefault();
		}

		/// <summary>The components of the type on this object and its children (active ones unless includeInactive).</summary>
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			return Scene.Subtree(this)
				.Where(go => includeInactive || go.activeInHierarchy)
				.SelectMany(go => go._components.OfType<T>())
				.ToArray();
		}

		/// <summary>The first component of the type on this object or a parent.</summary>
		public T GetComponentInParent<T>()
		{
			for (Transform t = _transform; !ReferenceEquals(t, null); t = t.parent)
			{
				T found = t.gameObject.GetComponent<T>();
				if (found != null)
				{
					return found;
				}
			}
			return default(T);
		}

		/// <summary>The Camera component, or null.</summary>
		public Camera camera
		{
			get { return GetComponent<Camera>(); }
		}

		/// <summary>The Collider component, or null.</summary>
		public Collider collider
		{
			get { return GetComponent<Collider>(); }
		}

		/// <summary>The Renderer component, or null.</summary>
		public Renderer renderer
		{
			get { return GetComponent<Renderer>(); }
		}

		/// <summary>The ParticleSystem component, or null.</summary>
		public ParticleSystem particleSystem
		{
			get { return GetComponent<ParticleSystem>(); }
		}

		#endregion

		#region Messages

		/// <summary>Calls the method of that name on every MonoBehaviour of this object.</summary>
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			Scene.SendMessage(new[] { this }, methodName, value, options);
		}

		/// <summary>Calls the method of that name on every MonoBehaviour of this object, with no receiver required.</summary>
		public void SendMessage(string methodName, SendMessageOptions options)
		{
			Scene.SendMessage(new[] { this }, methodName, null, options);
		}

		/// <summary>Calls the method of that name on every MonoBehaviour of this object and its active children.</summary>
		public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			Scene.SendMessage(Scene.Subtree(this).Where(go => go.activeInHierarchy).ToList(), methodName, parameter, options);
		}

		/// <summary>Calls the method of that name on this object and its active children, with the options.</summary>
		public void BroadcastMessage(string methodName, SendMessageOptions options)
		{
			BroadcastMessage(methodName, null, options);
		}

		#endregion

		#region Find

		/// <summary>The active object with the name, or at the path "a/b/c" ("/a" from a root), or null.</summary>
		public static GameObject Find(string name)
		{
			return Scene.Find(name);
		}

		/// <summary>Every active object with the tag.</summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return Scene.Objects().Where(go => go.activeInHierarchy && go.tag == tag).ToArray();
		}

		/// <summary>An active object with the tag, or null.</summary>
		public static GameObject FindGameObjectWithTag(string tag)
		{
			return FindGameObjectsWithTag(tag).FirstOrDefault();
		}

		#endregion
	}

	/// <summary>Whether SendMessage complains when nobody has the method.</summary>
	public enum SendMessageOptions
	{
		/// <summary>Logs an error when no component has the method.</summary>
		RequireReceiver,

		/// <summary>Says nothing when no component has the method.</summary>
		DontRequireReceiver
	}
}
