// Stand-in for the Unity engine: Component, Behaviour and MonoBehaviour (life cycle, coroutines, Invoke).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// A part of a GameObject.
	/// </summary>
	public class Component : Object
	{
		internal GameObject _gameObject;

		/// <summary>The GameObject holding this component.</summary>
		public GameObject gameObject
		{
			get { return _gameObject; }
		}

		/// <summary>The Transform of the GameObject.</summary>
		public Transform transform
		{
			get { return _gameObject.transform; }
		}

		/// <summary>The GameObject's name.</summary>
		public override string name
		{
			get { return _gameObject != null ? _gameObject.name : base.name; }
			set
			{
				if (_gameObject != null)
				{
					_gameObject.name = value;
				}
				else
				{
					base.name = value;
				}
			}
		}

		/// <summary>The GameObject's tag.</summary>
		public string tag
		{
			get { return _gameObject.tag; }
			set { _gameObject.tag = value; }
		}

		internal override bool IsDestroyed
		{
			get { return _destroyed || (!ReferenceEquals(_gameObject, null) && _gameObject._destroyed); }
		}

		/// <summary>The first component of the type on the same GameObject.</summary>
		public T GetComponent<T>()
		{
			return _gameObject.GetComponent<T>();
		}

		/// <summary>The first component of the type on the same GameObject.</summary>
		public Component GetComponent(Type type)
		{
			return _gameObject.GetComponent(type);
		}

		/// <summary>The first component with the class name on the same GameObject.</summary>
		public Component GetComponent(string type)
		{
			return _gameObject.GetComponent(type);
		}

		/// <summary>Every component of the type on the same GameObject.</summary>
		public T[] GetComponents<T>()
		{
			return _gameObject.GetComponents<T>();
		}

		/// <summary>The first component of the type here or on an active child.</summary>
		public T GetComponentInChildren<T>()
		{
			return _gameObject.GetComponentInChildren<T>();
		}

		/// <summary>The components of the type here and on the children.</summary>
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			return _gameObject.GetComponentsInChildren<T>(includeInactive);
		}

		/// <summary>The first component of the type here or on a parent.</summary>
		public T GetComponentInParent<T>()
		{
			return _gameObject.GetComponentInParent<T>();
		}

		/// <summary>Calls the method on every MonoBehaviour of the GameObject.</summary>
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			_gameObject.SendMessage(methodName, value, options);
		}

		/// <summary>Calls the method on every MonoBehaviour of the GameObject and its active children.</summary>
		public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			_gameObject.BroadcastMessage(methodName, parameter, options);
		}

		/// <summary>The Camera of the GameObject, or null.</summary>
		public Camera camera
		{
			get { return GetComponent<Camera>(); }
		}

		/// <summary>The Collider of the GameObject, or null.</summary>
		public Collider collider
		{
			get { return GetComponent<Collider>(); }
		}

		/// <summary>The Renderer of the GameObject, or null.</summary>
		public Renderer renderer
		{
			get { return GetComponent<Renderer>(); }
		}

		/// <summary>The Rigidbody of the GameObject, or null.</summary>
		public Rigidbody rigidbody
		{
			get { return GetComponent<Rigidbody>(); }
		}

		/// <summary>The ParticleSystem of the GameObject, or null.</summary>
		public ParticleSystem particleSystem
		{
			get { return GetComponent<ParticleSystem>(); }
		}
	}

	/// <summary>
	/// A component that can be enabled or disabled.
	/// </summary>
	public class Behaviour : Component
	{
		[SerializeField]
		private bool _enabled = true;

		/// <summary>Whether the behaviour is enabled; a MonoBehaviour gets OnEnable/OnDisable when this changes on an active object.</summary>
		public bool enabled
		{
			get { return _enabled; }
			set
			{
				if (_enabled == value)
				{
					return;
				}
				_enabled = value;
				Scene.EnabledChanged(this);
			}
		}

		/// <summary>True when enabled and its GameObject is active in the hierarchy.</summary>
		public bool isActiveAndEnabled
		{
			get { return _enabled && _gameObject != null && _gameObject.activeInHierarchy; }
		}
	}

	/// <summary>
	/// The base of the game's scripts: the engine calls Awake, OnEnable, Start, Update, LateUpdate, OnDisable and OnDestroy
	/// by name, and runs its coroutines and Invokes.
	/// </summary>
	public class MonoBehaviour : Behaviour
	{
		/// <summary>Awake has run.</summary>
		internal bool _awoken;

		/// <summary>Start has run.</summary>
		internal bool _started;

		/// <summary>OnEnable ran last (not OnDisable).</summary>
		internal bool _onEnableSent;

		#region Coroutines

		/// <summary>Starts a coroutine: runs it to its first yield now, then the engine resumes it.</summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Scheduler.Start(this, routine);
		}

		/// <summary>Stops a coroutine started by this behaviour.</summary>
		public void StopCoroutine(Coroutine routine)
		{
			Scheduler.Stop(this, routine);
		}

		/// <summary>Stops the coroutine running this enumerator.</summary>
		public void StopCoroutine(IEnumerator routine)
		{
			Scheduler.Stop(this, routine);
		}

		/// <summary>Stops every coroutine of this behaviour.</summary>
		public void StopAllCoroutines()
		{
			Scheduler.StopAll(this);
		}

		#endregion

		#region Invoke

		/// <summary>Calls the method of this behaviour with that name after time seconds of game time.</summary>
		public void Invoke(string methodName, float time)
		{
			Scheduler.Invoke(this, methodName, time, -1f);
		}

		/// <summary>Calls the method after time seconds, then every repeatRate seconds.</summary>
		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			Scheduler.Invoke(this, methodName, time, repeatRate);
		}

		/// <summary>Cancels every Invoke of this behaviour.</summary>
		public void CancelInvoke()
		{
			Scheduler.CancelInvoke(this, null);
		}

		/// <summary>Cancels the Invokes of the method.</summary>
		public void CancelInvoke(string methodName)
		{
			Scheduler.CancelInvoke(this, methodName);
		}

		/// <summary>True while an Invoke of the method is waiting.</summary>
		public bool IsInvoking(string methodName)
		{
			return Scheduler.IsInvoking(this, methodName);
		}

		/// <summary>True while any Invoke of this behaviour is waiting.</summary>
		public bool IsInvoking()
		{
			return Scheduler.IsInvoking(this, null);
		}

		#endregion

		/// <summary>Writes to the console, as Debug.Log.</summary>
		public static void print(object message)
		{
			Debug.Log(message);
		}
	}
}
