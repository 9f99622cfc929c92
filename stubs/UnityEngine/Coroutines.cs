// Stand-in for the Unity engine: coroutines, the things a coroutine can wait for, and Invoke by name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>Base of the instructions a coroutine can yield.</summary>
	public class YieldInstruction
	{
	}

	/// <summary>Waits the given seconds of game time (scaled by Time.timeScale).</summary>
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float _seconds;

		/// <summary>Waits the given seconds of game time.</summary>
		public WaitForSeconds(float seconds)
		{
			_seconds = seconds;
		}
	}

	/// <summary>Waits until the end of the frame, after LateUpdate.</summary>
	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	/// <summary>An operation that ends later (a level load, an unload); a coroutine yielding it resumes when it is done.</summary>
	public class AsyncOperation : YieldInstruction
	{
		private bool _isDone;

		/// <summary>True once the operation ended.</summary>
		public bool isDone
		{
			get { return _isDone; }
		}

		/// <summary>0 until done, then 1.</summary>
		public float progress
		{
			get { return _isDone ? 1f : 0f; }
		}

		/// <summary>Whether a loaded level may show at once (it always does here).</summary>
		public bool allowSceneActivation { get; set; } = true;

		internal void Finish()
		{
			_isDone = true;
		}
	}

	/// <summary>A running coroutine; yielding it waits until it ends.</summary>
	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour _owner;
		internal readonly IEnumerator _routine;
		internal bool _done;
		internal object _waitFor;
		internal int _resumeFrame;
		internal float _resumeTime;
		internal bool _endOfFrame;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			_owner = owner;
			_routine = routine;
		}
	}

	/// <summary>
	/// Runs the coroutines and Invokes of every behaviour, from the frame loop.
	/// </summary>
	internal static class Scheduler
	{
		private sealed class Invocation
		{
			public MonoBehaviour Owner;
			public string Method;
			public float Time;
			public float Repeat;
		}

		private static readonly List<Coroutine> _coroutines = new List<Coroutine>();
		private static readonly List<Invocation> _invocations = new List<Invocation>();

		#region Coroutines

		/// <summary>Starts the routine: runs it to its first yield now.</summary>
		public static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null)
			{
				throw new NullReferenceException("routine is null");
			}
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine coroutine = new Coroutine(owner, routine);
			_coroutines.Add(coroutine);
			Step(coroutine);
			return coroutine;
		}

		/// <summary>Stops the coroutine.</summary>
		public static void Stop(MonoBehaviour owner, Coroutine coroutine)
		{
			if (coroutine != null && coroutine._owner == owner)
			{
				End(coroutine);
			}
		}

		/// <summary>Stops the coroutine running the enumerator.</summary>
		public static void Stop(MonoBehaviour owner, IEnumerator routine)
		{
			foreach (Coroutine coroutine in _coroutines.Where(c => ReferenceEquals(c._owner, owner) && c._routine == routine).ToList())
			{
				End(coroutine);
			}
		}

		/// <summary>Stops every coroutine of the behaviour.</summary>
		public static void StopAll(MonoBehaviour owner)
		{
			foreach (Coroutine coroutine in _coroutines.Where(c => ReferenceEquals(c._owner, owner)).ToList())
			{
				End(coroutine);
			}
		}

		private static void End(Coroutine coroutine)
		{
			coroutine._done = true;
			_coroutines.Remove(coroutine);
		}

		private static void Step(Coroutine coroutine)
		{
			bool more;
			try
			{
				more = coroutine._routine.MoveNext();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				more = false;
			}
			if (!more || coroutine._done)
			{
				End(coroutine);
				return;
			}
			object current = coroutine._routine.Current;
			coroutine._waitFor = null;
			coroutine._endOfFrame = false;
			coroutine._resumeTime = 0f;
			coroutine._resumeFrame = Time.frameCount + 1;
			if (current is WaitForSeconds wait)
			{
				coroutine._resumeTime = Time.time + wait._seconds;
			}
			else if (current is WaitForEndOfFrame)
			{
				coroutine._endOfFrame = true;
				coroutine._resumeFrame = Time.frameCount;
			}
			else if (current is IEnumerator nested)
			{
				coroutine._waitFor = Start(coroutine._owner, nested);
			}
			else if (current is Coroutine || current is AsyncOperation || current is WWW)
			{
				coroutine._waitFor = current;
			}
		}

		private static bool Waiting(object waitFor)
		{
			switch (waitFor)
			{
				case Coroutine c:
					return !c._done;
				case AsyncOperation a:
					return !a.isDone;
				case WWW w:
					return !w.isDone;
				default:
					return false;
			}
		}

		/// <summary>Resumes the coroutines whose wait is over: those waiting for the end of frame when endOfFrame, the rest otherwise.</summary>
		public static void Resume(bool endOfFrame)
		{
			foreach (Coroutine coroutine in _coroutines.ToList())
			{
				if (coroutine._done || coroutine._endOfFrame != endOfFrame)
				{
					continue;
				}
				if (coroutine._owner.IsDestroyed)
				{
					End(coroutine);
					continue;
				}
				if (Time.frameCount >= coroutine._resumeFrame && Time.time >= coroutine._resumeTime && !Waiting(coroutine._waitFor))
				{
					Step(coroutine);
				}
			}
		}

		#endregion

		#region Invoke

		/// <summary>Calls the method by name after delay seconds, then every repeat seconds when repeat > 0.</summary>
		public static void Invoke(MonoBehaviour owner, string method, float delay, float repeat)
		{
			_invocations.Add(new Invocation { Owner = owner, Method = method, Time = Time.time + delay, Repeat = repeat });
		}

		/// <summary>Cancels the behaviour's Invokes of the method (all of them when method is null).</summary>
		public static void CancelInvoke(MonoBehaviour owner, string method)
		{
			_invocations.RemoveAll(i => ReferenceEquals(i.Owner, owner) && (method == null || i.Method == method));
		}

		/// <summary>True while an Invoke of the method (any when null) waits.</summary>
		public static bool IsInvoking(MonoBehaviour owner, string method)
		{
			return _invocations.Any(i => ReferenceEquals(i.Owner, owner) && (method == null || i.Method == method));
		}

		/// <summary>Calls the Invokes that are due.</summary>
		public static void RunInvokes()
		{
			foreach (Invocation invocation in _invocations.ToList())
			{
				if (!_invocations.Contains(invocation) || invocation.Time > Time.time)
				{
					continue;
				}
				if (invocation.Owner.IsDestroyed)
				{
					_invocations.Remove(invocation);
					continue;
				}
				if (invocation.Repeat > 0f)
				{
					invocation.Time += invocation.Repeat;
				}
				else
				{
					_invocations.Remove(invocation);
				}
				MethodInfo method = Scene.FindMethod(invocation.Owner.GetType(), invocation.Method, false);
				if (method == null || method.GetParameters().Length != 0)
				{
					Debug.LogError("Trying to Invoke method: " + invocation.Owner.GetType().Name + "." + invocation.Method + " couldn't be called.");
					continue;
				}
				Scene.Call(invocation.Owner, invocation.Method);
			}
		}

		#endregion

		/// <summary>Forgets every coroutine and Invoke.</summary>
		public static void Reset()
		{
			_coroutines.Clear();
			_invocations.Clear();
		}
	}
}
