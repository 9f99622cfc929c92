// Stand-in for the Unity engine: the scene's bookkeeping (live objects, activation, messages by name, destroy, copies, level loads).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// The objects of the running scene and the engine's work on them.
	/// </summary>
	internal static class Scene
	{
		private static readonly List<GameObject> _objects = new List<GameObject>();
		private static readonly List<Object> _destroyQueue = new List<Object>();
		private static readonly List<KeyValuePair<Object, float>> _timedDestroys = new List<KeyValuePair<Object, float>>();
		private static readonly List<KeyValuePair<string, AsyncOperation>> _levelLoads = new List<KeyValuePair<string, AsyncOperation>>();
		private static readonly Dictionary<string, MethodInfo> _methods = new Dictionary<string, MethodInfo>();

		#region Objects

		/// <summary>Adds a new GameObject to the scene.</summary>
		public static void Register(GameObject go)
		{
			_objects.Add(go);
		}

		/// <summary>The live GameObjects of the scene, in creation order.</summary>
		public static List<GameObject> Objects()
		{
			return _objects.Where(go => !go._destroyed).ToList();
		}

		/// <summary>The object and all its children, depth first.</summary>
		public static List<GameObject> Subtree(GameObject go)
		{
			List<GameObject> list = new List<GameObject>();
			AddSubtree(go.transform, list);
			return list;
		}

		private static void AddSubtree(Transform t, List<GameObject> list)
		{
			list.Add(t.gameObject);
			foreach (Transform child in t._children.ToList())
			{
				AddSubtree(child, list);
			}
		}

		/// <summary>The MonoBehaviours of the live objects of the scene.</summary>
		public static List<MonoBehaviour> Behaviours()
		{
			return Objects().SelectMany(go => go._components.OfType<MonoBehaviour>()).ToList();
		}

		/// <summary>Live objects of the type on active GameObjects.</summary>
		public static IEnumerable<Object> FindObjects(Type type)
		{
			List<GameObject> active = Objects().Where(go => go.activeInHierarchy).ToList();
			if (type == typeof(GameObject))
			{
				return active.Cast<Object>();
			}
			return active.SelectMany(go => go._components).Where(c => type.IsInstanceOfType(c) && !c._destroyed).Cast<Object>();
		}

		/// <summary>GameObject.Find: by name, or by path "a/b" from a root, active objects only.</summary>
		public static GameObject Find(string name)
		{
			string[] parts = name.TrimStart('/').Split('/');
			foreach (GameObject go in Objects())
			{
				if (!go.activeInHierarchy || go.name != parts[0])
				{
					continue;
				}
				if (parts.Length == 1)
				{
					return go;
				}
				if (name.StartsWith("/") && !ReferenceEquals(go.transform.parent, null))
				{
					continue;
				}
				Transform found = go.transform.Find(string.Join("/", parts.Skip(1)));
				if (!ReferenceEquals(found, null) && found.gameObject.activeInHierarchy)
				{
					return found.gameObject;
				}
			}
			return null;
		}

		#endregion

		#region Components and life cycle

		/// <summary>Makes a component of the type on the object (and the components it requires first).</summary>
		public static Component CreateComponent(GameObject go, Type type)
		{
			foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				foreach (Type needed in new[] { require.m_Type0, require.m_Type1, require.m_Type2 })
				{
					if (needed != null && go.GetComponent(needed) == null)
					{
						go.AddComponent(needed);
					}
				}
			}
			Component component = (Component)Activator.CreateInstance(type, true);
			component._gameObject = go;
			go._components.Add(component);
			return component;
		}

		/// <summary>Awake and OnEnable of a component just added to an active object of the scene.</summary>
		public static void AwakeAdded(Component component)
		{
			MonoBehaviour mb = component as MonoBehaviour;
			GameObject go = component.gameObject;
			if (mb != null && !go._isAsset && go.activeInHierarchy)
			{
				Activate(mb);
			}
		}

		private static void Activate(MonoBehaviour mb)
		{
			if (!mb._awoken)
			{
				mb._awoken = true;
				Call(mb, "Awake");
			}
			if (mb.enabled && !mb._onEnableSent && !mb.IsDestroyed && mb.gameObject.activeInHierarchy)
			{
				mb._onEnableSent = true;
				Call(mb, "OnEnable");
			}
		}

		private static void Deactivate(MonoBehaviour mb)
		{
			if (mb._onEnableSent)
			{
				mb._onEnableSent = false;
				Call(mb, "OnDisable");
			}
		}

		/// <summary>Sends Awake/OnEnable or OnDisable to the objects whose activeInHierarchy changed.</summary>
		public static void ApplyActivation(List<GameObject> tree, List<bool> before)
		{
			for (int i = 0; i < tree.Count; i++)
			{
				GameObject go = tree[i];
				if (go._isAsset || go._destroyed || before[i] == go.activeInHierarchy)
				{
					continue;
				}
				foreach (MonoBehaviour mb in go._components.OfType<MonoBehaviour>().ToList())
				{
					if (go.activeInHierarchy)
					{
						Activate(mb);
					}
					else
					{
						Deactivate(mb);
						Scheduler.StopAll(mb);
					}
				}
			}
		}

		/// <summary>OnEnable/OnDisable when a behaviour's enabled flag changes.</summary>
		public static void EnabledChanged(Behaviour behaviour)
		{
			MonoBehaviour mb = behaviour as MonoBehaviour;
			if (mb == null || mb.gameObject == null || mb.gameObject._isAsset || !mb.gameObject.activeInHierarchy)
			{
				return;
			}
			if (mb.enabled)
			{
				Activate(mb);
			}
			else
			{
				Deactivate(mb);
			}
		}

		#endregion

		#region Messages

		/// <summary>The instance method of the type (or a base type, private too) with the name and 0 or 1 parameters.</summary>
		public static MethodInfo FindMethod(Type type, string name, bool withArgument)
		{
			string key = type.FullName + ":" + name + ":" + withArgument;
			lock (_methods)
			{
				if (_methods.TryGetValue(key, out MethodInfo cached))
				{
					return cached;
				}
				MethodInfo found = null;
				for (Type t = type; t != null && found == null; t = t.BaseType)
				{
					found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.Where(m => m.Name == name && !m.IsGenericMethodDefinition)
						.OrderBy(m => m.GetParameters().Length == (withArgument ? 1 : 0) ? 0 : 1)
						.FirstOrDefault(m => m.GetParameters().Length <= 1);
				}
				_methods[key] = found;
				return found;
			}
		}

		/// <summary>Calls the message method of the behaviour if it has one; an IEnumerator result runs as a coroutine. Errors are logged.</summary>
		public static bool Call(MonoBehaviour mb, string name, object argument = null, bool withArgument = false)
		{
			MethodInfo method = FindMethod(mb.GetType(), name, withArgument);
			if (method == null)
			{
				return false;
			}
			ParameterInfo[] parameters = method.GetParameters();
			object[] args = parameters.Length == 0 ? null : new[] { argument ?? DefaultOf(parameters[0].ParameterType) };
			try
			{
				object result = method.Invoke(mb, args);
				if (result is IEnumerator routine)
				{
					Scheduler.Start(mb, routine);
				}
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
			}
			catch (ArgumentException e)
			{
				Debug.LogException(e);
			}
			return true;
		}

		private static object DefaultOf(Type type)
		{
			return type.IsValueType ? Activator.CreateInstance(type) : null;
		}

		/// <summary>SendMessage/BroadcastMessage: calls the method on every MonoBehaviour of the objects.</summary>
		public static void SendMessage(IList<GameObject> objects, string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (GameObject go in objects)
			{
				foreach (MonoBehaviour mb in go._components.OfType<MonoBehaviour>().ToList())
				{
					received |= Call(mb, methodName, value, value != null);
				}
			}
			if (!received && options == SendMessageOptions.RequireReceiver && objects.Count > 0)
			{
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			}
		}

		/// <summary>Sends the message with no argument to every behaviour of the scene.</summary>
		public static void SendToAll(string methodName, object argument = null)
		{
			foreach (MonoBehaviour mb in Behaviours())
			{
				Call(mb, methodName, argument, argument != null);
			}
		}

		#endregion

		#region Destroy

		/// <summary>Destroys the object at the end of this frame, or after t seconds of game time.</summary>
		public static void Destroy(Object obj, float t)
		{
			if (ReferenceEquals(obj, null) || obj._destroyed)
			{
				return;
			}
			if (t > 0f)
			{
				_timedDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
				return;
			}
			if (!obj._destroyPending)
			{
				obj._destroyPending = true;
				_destroyQueue.Add(obj);
			}
		}

		/// <summary>Destroys the object now: OnDisable and OnDestroy for its behaviours, children first out of the scene.</summary>
		public static void DestroyNow(Object obj)
		{
			if (ReferenceEquals(obj, null) || obj._destroyed)
			{
				return;
			}
			if (obj is GameObject go)
			{
				List<GameObject> tree = Subtree(go);
				foreach (GameObject member in tree)
				{
					foreach (MonoBehaviour mb in member._components.OfType<MonoBehaviour>().ToList())
					{
						Deactivate(mb);
					}
				}
				foreach (GameObject member in tree)
				{
					foreach (Component component in member._components.ToList())
					{
						DestroyComponent(component);
					}
					member._destroyed = true;
				}
				Transform parent = go.transform._parent;
				if (!ReferenceEquals(parent, null))
				{
					parent._children.Remove(go.transform);
					go.transform._parent = null;
				}
				_objects.RemoveAll(o => o._destroyed);
			}
			else if (obj is Transform transform)
			{
				DestroyNow(transform.gameObject);
			}
			else if (obj is Component component)
			{
				if (component is MonoBehaviour mb)
				{
					Deactivate(mb);
				}
				DestroyComponent(component);
				component.gameObject._components.Remove(component);
			}
			else
			{
				obj._destroyed = true;
			}
		}

		private static void DestroyComponent(Component component)
		{
			if (component is MonoBehaviour mb)
			{
				Scheduler.StopAll(mb);
				Scheduler.CancelInvoke(mb, null);
				if (mb._awoken)
				{
					Call(mb, "OnDestroy");
				}
			}
			component._destroyed = true;
		}

		/// <summary>Marks the root of the object as kept when a level loads.</summary>
		public static void KeepOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null)
			{
				go.transform.root.gameObject._keepOnLoad = true;
			}
		}

		/// <summary>Destroys what Destroy(obj, t) timed for now.</summary>
		public static void RunTimedDestroys()
		{
			foreach (KeyValuePair<Object, float> pair in _timedDestroys.Where(p => p.Value <= Time.time).ToList())
			{
				_timedDestroys.Remove(pair);
				Destroy(pair.Key, 0f);
			}
		}

		/// <summary>Destroys what Destroy queued during the frame.</summary>
		public static void RunDestroyQueue()
		{
			while (_destroyQueue.Count > 0)
			{
				List<Object> queue = _destroyQueue.ToList();
				_destroyQueue.Clear();
				foreach (Object obj in queue)
				{
					DestroyNow(obj);
				}
			}
		}

		#endregion

		#region Levels

		/// <summary>Asks for a level load at the end of this frame; additive loads keep every object.</summary>
		public static AsyncOperation RequestLoad(string levelName, bool additive)
		{
			AsyncOperation operation = new AsyncOperation();
			_levelLoads.Add(new KeyValuePair<string, AsyncOperation>(additive ? null : levelName, operation));
			return operation;
		}

		/// <summary>Runs the asked loads: a plain load destroys every root not kept by DontDestroyOnLoad; no level holds anything.</summary>
		public static void RunLevelLoads()
		{
			List<KeyValuePair<string, AsyncOperation>> loads = _levelLoads.ToList();
			_levelLoads.Clear();
			foreach (KeyValuePair<string, AsyncOperation> load in loads)
			{
				if (load.Key != null)
				{
					foreach (GameObject go in Objects().Where(o => ReferenceEquals(o.transform.parent, null) && !o._keepOnLoad))
					{
						DestroyNow(go);
					}
					Application._loadedLevelName = load.Key;
				}
				load.Value.Finish();
			}
		}

		#endregion

		#region Copies

		/// <summary>Instantiate: copies a GameObject tree (or the tree of a component) into the scene, or copies any other object.</summary>
		public static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			if (ReferenceEquals(original, null))
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			if (source == null)
			{
				Object copy;
				if (original is ScriptableObject)
				{
					copy = (Object)Activator.CreateInstance(original.GetType(), true);
					Serialization.CopyFields(original, copy, new Dictionary<Object, Object>());
				}
				else
				{
					copy = original.ShallowCopy();
					copy._destroyed = false;
				}
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject root = CopyTree(source, map);
			foreach (KeyValuePair<Object, Object> pair in map.Where(p => p.Key is Component).ToList())
			{
				if (!(pair.Key is Transform))
				{
					Serialization.CopyFields(pair.Key, pair.Value, map);
				}
			}
			root.name = source.name + "(Clone)";
			if (position.HasValue)
			{
				root.transform.localPosition = position.Value;
				root.transform.localRotation = rotation.Value;
			}
			else
			{
				root.transform.localPosition = source.transform.position;
				root.transform.localRotation = source.transform.rotation;
			}
			List<GameObject> tree = Subtree(root);
			foreach (GameObject go in tree)
			{
				go._isAsset = false;
				Register(go);
			}
			ApplyActivation(tree, tree.Select(go => false).ToList());
			return map[original];
		}

		private static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(source.name, true);
			copy.tag = source.tag;
			copy.layer = source.layer;
			copy._activeSelf = source._activeSelf;
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localRotation = source.transform.localRotation;
			copy.transform.localScale = source.transform.localScale;
			map[source] = copy;
			map[source.transform] = copy.transform;
			foreach (Component component in source._components.Where(c => !(c is Transform)))
			{
				Component added = (Component)Activator.CreateInstance(component.GetType(), true);
				added._gameObject = copy;
				copy._components.Add(added);
				map[component] = added;
			}
			foreach (Transform child in source.transform._children)
			{
				GameObject childCopy = CopyTree(child.gameObject, map);
				childCopy.transform._parent = copy.transform;
				copy.transform._children.Add(childCopy.transform);
			}
			return copy;
		}

		#endregion

		/// <summary>Destroys every object and forgets every pending destroy and load.</summary>
		public static void Reset()
		{
			// An OnDestroy may make a new object (a singleton asked for again): those go too.
			for (int round = 0; round < 10 && Objects().Any(); round++)
			{
				foreach (GameObject go in Objects().Where(o => ReferenceEquals(o.transform.parent, null)).ToList())
				{
					DestroyNow(go);
				}
			}
			// Whatever the last round's OnDestroy made is only marked destroyed.
			foreach (GameObject go in _objects)
			{
				go._destroyed = true;
			}
			_objects.Clear();
			_destroyQueue.Clear();
			_timedDestroys.Clear();
			_levelLoads.Clear();
		}
	}
}
