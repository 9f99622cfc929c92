using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using GameServer;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// A saved-data folder of the test's own: GAME_DATA_PATH names a new temp folder until Dispose
	/// puts the previous value back and deletes the folder.
	/// </summary>
	internal sealed class TestDataFolder : IDisposable
	{
		private readonly string _previousDataPath = Environment.GetEnvironmentVariable("GAME_DATA_PATH");

		public TestDataFolder()
		{
			DataPath = Path.Combine(Path.GetTempPath(), "GameTests-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(DataPath);
			Environment.SetEnvironmentVariable("GAME_DATA_PATH", DataPath);
		}

		/// <summary>
		/// The folder.
		/// </summary>
		public string DataPath { get; }

		public void Dispose()
		{
			Environment.SetEnvironmentVariable("GAME_DATA_PATH", _previousDataPath);
			if (Directory.Exists(DataPath))
			{
				Directory.Delete(DataPath, true);
			}
		}
	}

	/// <summary>
	/// The game server's stand-in started in-process on a free loopback port and named by
	/// WWWCache.kServerUrlSetting until Dispose stops it, unsets the setting and resets WWWCache.
	/// </summary>
	internal sealed class TestServer : GameServerHost, IDisposable
	{
		public TestServer() : base(FreePort())
		{
			Start();
			Environment.SetEnvironmentVariable(WWWCache.kServerUrlSetting, Url);
		}

		public void Dispose()
		{
			Stop();
			Environment.SetEnvironmentVariable(WWWCache.kServerUrlSetting, null);
			WWWCache.Instance.Reset();
		}

		/// <summary>
		/// A loopback port that nothing listens on.
		/// </summary>
		public static int FreePort()
		{
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			return port;
		}

		/// <summary>
		/// Runs frames until done, for at most 20 seconds of real time (the answers come over HTTP).
		/// </summary>
		public static void RunUntil(Func<bool> done)
		{
			DateTime deadline = DateTime.UtcNow.AddSeconds(20);
			while (!done())
			{
				Assert.True(DateTime.UtcNow < deadline, "timed out");
				Engine.Run(1, 0.02f);
				Thread.Sleep(2);
			}
		}
	}

	/// <summary>
	/// What the game writes to the console.
	/// </summary>
	internal static class TestOutput
	{
		/// <summary>
		/// The console output written while the action runs.
		/// </summary>
		public static string CaptureConsole(Action action)
		{
			TextWriter original = Console.Out;
			StringWriter capture = new StringWriter();
			Console.SetOut(capture);
			try
			{
				action();
			}
			finally
			{
				Console.SetOut(original);
			}
			return capture.ToString();
		}
	}

	/// <summary>
	/// The game as host/ starts it, with its saved data in a folder of its own and the game
	/// server's stand-in on a free loopback port.
	/// </summary>
	internal sealed class BootedGame : IDisposable
	{
		private readonly TestDataFolder _data = new TestDataFolder();
		private readonly TestServer _server = new TestServer();

		public void Dispose()
		{
			_server.Dispose();
			Engine.Reset();
			_data.Dispose();
		}

		/// <summary>
		/// Starts the game from nothing but the saved data, answering each popup with its middle
		/// button as the host does, until the login is done and the flow has left Boot. Before
		/// each frame, the scene's part, if any, is done.
		/// </summary>
		public GameFlowContextGroup.ContextID Boot(Action scene = null)
		{
			Engine.Reset();
			WWWCache.Instance.Reset();
			WWWCache.Instance.InitServerURL();
			GameObject bootstrap = new GameObject("ContextSystemObject");
			bootstrap.AddComponent<ContextSystemObject>();

			DateTime deadline = DateTime.UtcNow.AddSeconds(30);
			while (true)
			{
				Assert.True(DateTime.UtcNow < deadline, "the boot did not leave Boot");
				scene?.Invoke();
				Engine.Run(1, 1f / 30f);
				Thread.Sleep(2);
				if (MessagePopup.IsActivated)
				{
					MessagePopup.Instance.OnMiddleButtonClick();
				}
				GameFlowContextGroup.ContextID context = UnityService<GameFlowService>.Instance.GetCurrentContext(GameFlowContextGroup.kContextGroupID);
				if (LogInManager.Instance.IsDone && context != GameFlowContextGroup.ContextID.Boot)
				{
					return context;
				}
			}
		}
	}

	/// <summary>
	/// A screen's object as its scene holds it: the component, with each widget field that the
	/// scene fills (objects, transforms, components, and the game's own components' widgets in
	/// turn) on an object of its own, then what the test fills, before the component wakes.
	/// </summary>
	internal static class SceneObjects
	{
		public static T Build<T>(Action<T> fill = null) where T : MonoBehaviour
		{
			return (T)Build(typeof(T), typeof(T).Name, 2, component => fill?.Invoke((T)component));
		}

		private static Component Build(Type type, string name, int depth, Action<Component> fill)
		{
			GameObject go = new GameObject(name);
			go.SetActive(false);
			Component component = go.AddComponent(type);
			for (Type declaring = type; declaring != typeof(MonoBehaviour); declaring = declaring.BaseType)
			{
				foreach (FieldInfo field in declaring.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					FillField(component, field, depth);
				}
			}
			fill?.Invoke(component);
			go.SetActive(true);
			return component;
		}

		private static void FillField(Component component, FieldInfo field, int depth)
		{
			if (!(field.IsPublic || field.IsDefined(typeof(SerializeField), false)) || (field.GetValue(component) != null && !(field.GetValue(component) is UnityEngine.Object)))
			{
				return;
			}
			if (field.FieldType == typeof(GameObject))
			{
				field.SetValue(component, new GameObject(field.Name));
			}
			else if (field.FieldType == typeof(Transform))
			{
				field.SetValue(component, new GameObject(field.Name).transform);
			}
			else if (typeof(Component).IsAssignableFrom(field.FieldType) && !field.FieldType.IsAbstract)
			{
				bool ownType = field.FieldType.Assembly == typeof(PersistentManager).Assembly;
				if (ownType && depth == 0)
				{
					return;
				}
				field.SetValue(component, ownType ? Build(field.FieldType, field.Name, depth - 1, null) : new GameObject(field.Name).AddComponent(field.FieldType));
			}
		}
	}
}
