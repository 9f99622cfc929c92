using System.Collections.Generic;
using GameFlowSystem;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The game flow run by engine frames. GameFlowContextSystem and BootContext do not build yet (the
	/// logo and boot components need the login, profile and popup types of other tasks), so the boot
	/// flow here is the smallest that builds: a service like GameFlowService drives a context system
	/// whose Boot context chains one logo component per splash scene of the "GameFlow" asset, then the
	/// boot component, as BootContext does.
	/// </summary>
	[Collection("Engine")]
	public class GameFlowTests
	{
		private const uint kBoot = 1;
		private const uint kMain = 2;
		private const uint kMap = 3;

		private static readonly List<string> Log = new List<string>();

		public GameFlowTests()
		{
			Engine.Reset();
			Log.Clear();
		}

		[Fact]
		public void BootEntersLogosInChainOrderThenBootComponentAndBackReturnsToStackedContext()
		{
			FlowHost.Instantiate();

			// Each logo holds its enter for one second of game time.
			Engine.Run(5, 0.1f);
			Assert.Equal(new[] { "enter LogoScreen" }, Log);
			Assert.Equal(kBoot, FlowHost.Instance.Group.CurrentContextUid);

			// The boot component enters after the last logo and asks for Main.
			Engine.Run(10, 0.1f);
			Assert.Equal(new[] { "enter LogoScreen", "enter boot", "enter 2" }, Log);
			Assert.Equal(kMain, FlowHost.Instance.Group.CurrentContextUid);

			FlowHost.Instance.Group.RequestTransition(kMap);
			Engine.Run(2, 0.1f);
			Assert.Equal(kMap, FlowHost.Instance.Group.CurrentContextUid);

			FlowHost.Instance.Group.RequestBackTransition();
			Engine.Run(2, 0.1f);
			Assert.Equal(new[] { "enter LogoScreen", "enter boot", "enter 2", "enter 3", "enter 2" }, Log);
			Assert.Equal(kMain, FlowHost.Instance.Group.CurrentContextUid);
			Assert.Equal(kMap, FlowHost.Instance.Group.PreviousContextUid);
			Assert.Equal(EnterStatus.eNotEntered, FlowHost.Instance.Group.GetContext(kMap).EnterStatus);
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
			LogComponent dependent = new LogComponent("dependent");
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
		/// Logs its enter and may ask for the next context; it holds the enter for a time, or fails it.
		/// </summary>
		private class LogComponent : ContextComponent
		{
			private readonly string _name;
			private readonly bool _succeeds;
			private readonly float _holdTime;
			private readonly uint _nextContextUid;

			public LogComponent(string name, bool succeeds = true, float holdTime = 0f, uint nextContextUid = 0)
			{
				_name = name;
				_succeeds = succeeds;
				_holdTime = holdTime;
				_nextContextUid = nextContextUid;
				SetActionTaskCount(ContextAction.eEnter, 1);
			}

			protected override TaskHandle Enter(uint aActionTaskUid)
			{
				Log.Add("enter " + _name);
				if (_nextContextUid != 0)
				{
					ContextGroup.RequestTransition(_nextContextUid);
				}
				if (!_succeeds)
				{
					return Domain.FailedTaskHandle;
				}
				return new TimerTask(_holdTime, Domain).Execute();
			}
		}

		/// <summary>
		/// Built like BootContext: a logo per splash scene, each entering after the one before, the
		/// last before the boot component.
		/// </summary>
		private class TestBootContext : Context
		{
			public TestBootContext(Domain domain) : base(domain)
			{
				SceneLoaderConfig config = AssetCreator.GetAsset<SceneLoaderConfig>("GameFlow");
				LogComponent bootComponent = new LogComponent("boot", true, 0f, kMain);
				Add(bootComponent);

				List<LogComponent> logos = new List<LogComponent>();
				foreach (string sceneName in config.SplashScreenNames)
				{
					LogComponent logo = new LogComponent(sceneName, true, 1.0f);
					logos.Add(logo);
					Add(logo);
				}

				for (int i = 0; i < logos.Count; ++i)
				{
					CreateDependency(ContextAction.eEnter, logos[i], i == logos.Count - 1 ? bootComponent : logos[i + 1]);
				}
			}
		}

		private class TestGroup : ContextGroup
		{
			public TestGroup(Domain domain) : base(domain)
			{
				RegisterContextUid(kBoot);
				RegisterContextUid(kMain);
				RegisterContextUid(kMap);
			}

			protected override Context CreateContext(uint aContextUid)
			{
				if (aContextUid == kBoot)
				{
					return new TestBootContext(Domain);
				}
				Context context = new Context(Domain);
				context.Add(new LogComponent(aContextUid.ToString()));
				return context;
			}
		}

		/// <summary>
		/// Hosts the flow as GameFlowService does: built on Start, updated every frame.
		/// </summary>
		private class FlowHost : UnityService<FlowHost>
		{
			public TestGroup Group;
			private ContextSystem _contextSystem;

			public override void Start()
			{
				_contextSystem = new ContextSystem();
				Group = new TestGroup(_contextSystem.Domain);
				_contextSystem.Add(0, Group);
				_contextSystem.SetEntryPoint(0, kBoot);
				_contextSystem.Start();
			}

			public override void Update()
			{
				_contextSystem.Update(Time.deltaTime);
			}
		}
	}
}
