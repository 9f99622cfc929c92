// Stand-in for the Unity engine: the frame runner that plays the engine's part for the start program and the tests.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Runs frames in Unity's order: Start for new behaviours, FixedUpdate and the trigger events, Update, Invokes, coroutines, LateUpdate,
	/// end-of-frame coroutines, level loads and the destroy queue.
	/// </summary>
	public static class Engine
	{
		private static float _fixedTime;

		/// <summary>Runs the given number of frames of deltaTime seconds each.</summary>
		public static void Run(int frames, float deltaTime)
		{
			for (int i = 0; i < frames; i++)
			{
				RunFrame(deltaTime);
			}
		}

		private static void RunFrame(float deltaTime)
		{
			Time.Advance(deltaTime);
			Scene.RunTimedDestroys();

			foreach (MonoBehaviour mb in Live())
			{
				if (!mb._started && mb._awoken && Running(mb))
				{
					mb._started = true;
					Scene.Call(mb, "Start");
				}
			}

			_fixedTime += Time.deltaTime;
			while (_fixedTime >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0f)
			{
				_fixedTime -= Time.fixedDeltaTime;
				Send("FixedUpdate");
				Physics.RunTriggers();
			}

			Send("Update");
			Scheduler.RunInvokes();
			Scheduler.Resume(false);
			Send("LateUpdate");
			Scheduler.Resume(true);
			Scene.RunLevelLoads();
			Scene.RunDestroyQueue();
		}

		private static List<MonoBehaviour> Live()
		{
			return Scene.Behaviours();
		}

		private static bool Running(MonoBehaviour mb)
		{
			return !mb.IsDestroyed && mb.enabled && mb.gameObject.activeInHierarchy;
		}

		private static void Send(string message)
		{
			foreach (MonoBehaviour mb in Live())
			{
				if (mb._started && Running(mb))
				{
					Scene.Call(mb, message);
				}
			}
		}

		/// <summary>Destroys every object, forgets overlapping triggers, stops every coroutine and Invoke, forgets loaded assets and unsaved prefs, and resets Time.</summary>
		public static void Reset()
		{
			Scene.Reset();
			Physics.Reset();
			Scheduler.Reset();
			Resources.Reset();
			PlayerPrefs.Reset();
			Application._loadedLevelName = string.Empty;
			Time.Reset();
			_fixedTime = 0f;
			Input.Fingers = new Touch[0];
		}
	}
}
