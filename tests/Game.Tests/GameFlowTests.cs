using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using GameFlowSystem;
using GameServer;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The game flow run by engine frames: GameFlowService's GameFlowContextSystem from its entry
	/// point Boot, and the task queue and context rules it rests on.
	/// </summary>
	[Collection("Engine")]
	public class GameFlowTests
	{
		private static readonly List<string> Log = new List<string>();

		public GameFlowTests()
		{
			Engine.Reset();
			Log.Clear();
		}

		[Fact]
		public void BootEntersItsLogosInChainOrderThenTheBootComponentAndBackReturnsToTheStackedContext()
		{
			EnterLog enterLog = new EnterLog();
			ContextComponent.ClassEventHandler = enterLog;
			try
			{
				using (BootedGame game = new BootedGame())
				{
					Assert.Equal(GameFlowContextGroup.ContextID.Loading, game.Boot());
					Assert.Equal(new[] { "enter LogoScreenContextComponent", "done LogoScreenContextComponent", "enter BootContextComponent", "done BootContextComponent" }, Log);

					// Loading reads its scene's menu from its first frame; a returning player's boot ends in
					// Main, whose component looks for its menu until the scene is there.
					UnityService<PersistentManager>.Instance.ProfilePlayerStats.SetHasCompletedFtue();
					UnityService<PersistentManager>.Instance.ProfilePlayerStats.SetHasSeenGenderSelectionMenu();
					Engine.Run(5, 1f / 30f);
					Assert.Equal(GameFlowContextGroup.ContextID.Main, game.Boot());

					GameFlowService flow = UnityService<GameFlowService>.Instance;
					flow.RequestTransition(GameFlowContextGroup.kContextGroupID, (uint)GameFlowContextGroup.ContextID.Settings);
					Engine.Run(10, 1f / 30f);
					Assert.Equal(GameFlowContextGroup.ContextID.Settings, flow.GetCurrentContext(GameFlowContextGroup.kContextGroupID));

					flow.RequestBackTransition(GameFlowContextGroup.kContextGroupID);
					Engine.Run(10, 1f / 30f);
					Assert.Equal(GameFlowContextGroup.ContextID.Main, flow.GetCurrentContext(GameFlowContextGroup.kContextGroupID));
					Assert.Equal((uint)GameFlowContextGroup.ContextID.Settings, flow.GetPreviousContextUid(GameFlowContextGroup.kContextGroupID));
				}
			}
			finally
			{
				ContextComponent.ClassEventHandler = null;
			}
		}

		[Fact]
		public void PausedTaskQueueStartsNoFurtherTaskUntilResumed()
		{
			Domain domain = new Domain();
			TaskQueue queue = new TaskQueue(domain);
			TaskHandle first = queue.Push(new TimerTask(0f, domain));
			queue.IncrementPauseCounter();
			TaskHandle second = queue.Push(new TimerTask(0f, domain));

			for (int i = 0; i < 3; i++)
			{
				domain.Update(0.1f);
			}
			Assert.True(first.IsDone);
			Assert.Equal(TaskHandle.Status.eActive, second.TaskStatus);
			Assert.True(queue.AreTasksPending());

			queue.DecrementPauseCounter();
			for (int i = 0; i < 3; i++)
			{
				domain.Update(0.1f);
			}
			Assert.True(second.IsDone);
			Assert.False(queue.AreTasksPending());
		}

		[Fact]
		public void FailedComponentFailsTheActionAndItsDependentNeverEnters()
		{
			Domain domain = new Domain();
			Context context = new Context(domain);
			LogComponent failing = new LogComponent("failing", false);
			LogComponent dependent = new LogComponent("dependent", true);
			context.Add(failing);
			context.Add(dependent);
			context.CreateDependency(ContextAction.eEnter, failing, dependent);

			TaskHandle enter = context.PushEnterActionRequest(0);
			for (int i = 0; i < 5; i++)
			{
				domain.Update(0.1f);
			}

			Assert.Equal(TaskHandle.Status.eFailed, enter.TaskStatus);
			Assert.Equal(new[] { "enter failing" }, Log);
			Assert.Equal(EnterStatus.eEntering, context.EnterStatus);
		}

		/// <summary>
		/// Logs the enter of the boot context's components, as they start and end.
		/// </summary>
		private class EnterLog : ContextComponent.IClassEventHandler
		{
			public void OnActionStart(ContextComponent aContextComponent, ContextAction aAction)
			{
				if (aAction == ContextAction.eEnter && aContextComponent.Context is BootContext)
				{
					Log.Add("enter " + aContextComponent.GetType().Name);
				}
			}

			public void OnActionDone(ContextComponent aContextComponent, ContextAction aAction)
			{
				if (aAction == ContextAction.eEnter && aContextComponent.Context is BootContext)
				{
					Log.Add("done " + aContextComponent.GetType().Name);
				}
			}

			public void OnActionTask(ContextComponent aContextComponent, ContextAction aAction, uint aActionTaskUid)
			{
			}

			public void OnStartRunning(ContextComponent aContextComponent)
			{
			}

			public void OnStopRunning(ContextComponent aContextComponent)
			{
			}
		}

		/// <summary>
		/// Logs its enter, which succeeds at once or fails.
		/// </summary>
		private class LogComponent : ContextComponent
		{
			private readonly string _name;
			private readonly bool _succeeds;

			public LogComponent(string name, bool succeeds)
			{
				_name = name;
				_succeeds = succeeds;
				SetActionTaskCount(ContextAction.eEnter, 1);
			}

			protected override TaskHandle Enter(uint aActionTaskUid)
			{
				Log.Add("enter " + _name);
				return _succeeds ? Domain.DoneTaskHandle : Domain.FailedTaskHandle;
			}
		}
	}

	/// <summary>
	/// The game as host/ starts it, with its saved data in a folder of its own and the game
	/// server's stand-in on a free loopback port.
	/// </summary>
	internal sealed class BootedGame : IDisposable
	{
		private readonly string _dataPath;
		private readonly string _previousDataPath = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
		private readonly GameServerHost _server;

		public BootedGame()
		{
			_dataPath = Path.Combine(Path.GetTempPath(), "BootedGame-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(_dataPath);
			Environment.SetEnvironmentVariable("GAME_DATA_PATH", _dataPath);

			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			_server = new GameServerHost(port);
			_server.Start();
			Environment.SetEnvironmentVariable(WWWCache.kServerUrlSetting, _server.Url);
		}

		public void Dispose()
		{
			_server.Stop();
			Environment.SetEnvironmentVariable(WWWCache.kServerUrlSetting, null);
			WWWCache.Instance.Reset();
			Engine.Reset();
			Environment.SetEnvironmentVariable("GAME_DATA_PATH", _previousDataPath);
			Directory.Delete(_dataPath, true);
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
}
