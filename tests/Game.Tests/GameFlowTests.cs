/*
 * Tests the game flow run by engine frames. The static Log is written by the nested EnterLog
 * handler and LogComponent, and is cleared along with the engine before each test. The first test
 * installs EnterLog as the class-wide ContextComponent handler and boots a BootedGame through
 * Loading, Main, Settings and back. The other two tests drive a bare Domain by hand: a paused
 * TaskQueue holds back its second task, and a failing component's enter blocks its dependent.
 */
using System.Collections.Generic;
using GameFlowSystem;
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
		/// <summary>
		/// Static, so both nested classes can write to it without a reference; xUnit runs the
		/// constructor before each test, which clears it.
		/// </summary>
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
			// The handler is static and process-wide, so the finally block resets it to null;
			// otherwise later tests would keep logging.
			ContextComponent.ClassEventHandler = enterLog;
			try
			{
				using (BootedGame game = new BootedGame())
				{
					// The enter log shows each component's start and done before the next one
					// starts: the logo component, then the boot component.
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

					// The back request pops to the context that was stacked before Settings
					// (Main), and Settings becomes the previous uid.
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
			// This first task is pushed before the pause, so it starts and finishes within the
			// first updates.
			TaskHandle first = queue.Push(new TimerTask(0f, domain));
			queue.IncrementPauseCounter();
			// Pushed while the pause counter is above zero, so this task stays queued as eActive
			// and is not started.
			TaskHandle second = queue.Push(new TimerTask(0f, domain));

			for (int i = 0; i < 3; i++)
			{
				domain.Update(0.1f);
			}
			Assert.True(first.IsDone);
			Assert.Equal(TaskHandle.Status.eActive, second.TaskStatus);
			Assert.True(queue.AreTasksPending());

			// Bringing the counter back down lets the queue start the held task in the next
			// updates.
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
			// The dependent's enter waits on the failing component's enter.
			context.CreateDependency(ContextAction.eEnter, failing, dependent);

			TaskHandle enter = context.PushEnterActionRequest(0);
			for (int i = 0; i < 5; i++)
			{
				domain.Update(0.1f);
			}

			// The failure propagates to the whole enter action. The dependent never logs, and the
			// context stays in eEntering.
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
				// Only enters of components in a BootContext are logged, so components of other
				// contexts stay out of the asserted sequence.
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
				// Declares one enter task, which the base class serves through Enter.
				SetActionTaskCount(ContextAction.eEnter, 1);
			}

			protected override TaskHandle Enter(uint aActionTaskUid)
			{
				Log.Add("enter " + _name);
				// Domain's prebuilt done or failed handles make the enter finish on the update
				// that starts it.
				return _succeeds ? Domain.DoneTaskHandle : Domain.FailedTaskHandle;
			}
		}
	}
}
