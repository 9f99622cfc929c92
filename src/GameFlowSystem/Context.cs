using System;
using System.Collections.Generic;

namespace GameFlowSystem
{
	/// <summary>
	/// One screen of a context group. Its components add their tasks per action (load, enter,
	/// leave...). The action requests run one after another in the context's own queue; within an
	/// action, a task starts once every task it depends on is done, and tasks that depend on nothing
	/// start together.
	/// </summary>
	public class Context
	{
		internal ContextGroup mContextGroup;
		internal uint mContextUid;
		private Domain mDomain;
		private TaskQueue mTaskQueue;
		private List<ContextComponent> mComponentList = new List<ContextComponent>();
		private ActionTasks[] mActionTasksArray =
			new ActionTasks[Enum.GetValues(typeof(ContextAction)).Length];
		private ActionTask[] mActionTaskArray =
			new ActionTask[Enum.GetValues(typeof(ContextAction)).Length];
		private LoadStatus mLoadStatus;
		private EnterStatus mEnterStatus;
		private FocusStatus mFocusStatus;
		/// <summary>
		/// Set when a load is queued and cleared when an unload is queued, so "if necessary"
		/// requests follow the queued order rather than the current status.
		/// </summary>
		private bool mIsLoadRequested;

		// Constructor/methods

		public Context(Domain aDomain)
		{
			mDomain = aDomain;
			mTaskQueue = new TaskQueue(aDomain);

			foreach (ContextAction action in Enum.GetValues(typeof(ContextAction)))
			{
				mActionTasksArray[(uint)action] = new ActionTasks();
				mActionTaskArray[(uint)action] = new ActionTask(this, action);
			}
		}

		/// <summary>
		/// Attaches the component, which adds its action tasks to this context.
		/// </summary>
		public void Add(ContextComponent aContextComponent)
		{
			if (aContextComponent == null)
			{
				throw new ArgumentNullException("aContextComponent");
			}

			if (aContextComponent.Context != null)
			{
				throw new ArgumentException("Component already belongs to a context.",
					"aContextComponent");
			}

			mComponentList.Add(aContextComponent);
			aContextComponent.AttachToContext(this);
		}

		/// <summary>
		/// The action of aSecondComponent starts only once the same action of aFirstComponent is
		/// done.
		/// </summary>
		public void CreateDependency(ContextAction aAction, ContextComponent aFirstComponent,
			ContextComponent aSecondComponent)
		{
			CreateTaskDependency(aAction, aFirstComponent.GetActionDoneTask(aAction),
				aSecondComponent.GetStartActionTask(aAction));
		}

		public void AddTask(ContextAction aAction, Task aTask)
		{
			if (aTask == null)
			{
				throw new ArgumentNullException("aTask");
			}

			mActionTasksArray[(uint)aAction].mTaskList.Add(aTask);
		}

		/// <summary>
		/// Within the action, aSecondTask starts only once aFirstTask is done.
		/// </summary>
		public void CreateTaskDependency(ContextAction aAction, Task aFirstTask, Task aSecondTask)
		{
			ActionTasks actionTasks = mActionTasksArray[(uint)aAction];

			if (!actionTasks.mTaskList.Contains(aFirstTask) ||
				!actionTasks.mTaskList.Contains(aSecondTask))
			{
				throw new ArgumentException("Both tasks must be added to the action first.");
			}

			actionTasks.mDependencyList.Add(new TaskDependency(aFirstTask, aSecondTask));
		}

		public TaskHandle PushLoadActionRequestIfNecessary()
		{
			if (mIsLoadRequested)
			{
				return Domain.DoneTaskHandle;
			}

			mIsLoadRequested = true;
			return PushActionRequest(ContextAction.eLoad);
		}

		public TaskHandle PushUnloadActionRequestIfNecessary()
		{
			if (!mIsLoadRequested)
			{
				return Domain.DoneTaskHandle;
			}

			mIsLoadRequested = false;
			return PushActionRequest(ContextAction.eUnload);
		}

		/// <summary>
		/// Loads the context first if needed. No context in this game reads the transition id.
		/// </summary>
		public TaskHandle PushEnterActionRequest(uint aTransitionId)
		{
			PushLoadActionRequestIfNecessary();
			return PushActionRequest(ContextAction.eEnter);
		}

		public TaskHandle PushLeaveActionRequest()
		{
			return PushActionRequest(ContextAction.eLeave);
		}

		public TaskHandle PushUnfocusActionRequest()
		{
			return PushActionRequest(ContextAction.eUnfocus);
		}

		public TaskHandle PushFocusActionRequest()
		{
			return PushActionRequest(ContextAction.eFocus);
		}

		// Accessors

		public ContextGroup ContextGroup
		{
			get
			{
				return mContextGroup;
			}
		}

		public Domain Domain
		{
			get
			{
				return mDomain;
			}
		}

		public LoadStatus LoadStatus
		{
			get
			{
				return mLoadStatus;
			}
		}

		public EnterStatus EnterStatus
		{
			get
			{
				return mEnterStatus;
			}
		}

		public FocusStatus FocusStatus
		{
			get
			{
				return mFocusStatus;
			}
		}

		/// <summary>
		/// Active from the start of enter until leave is done.
		/// </summary>
		public bool IsActive
		{
			get
			{
				return mEnterStatus != EnterStatus.eNotEntered;
			}
		}

		// Privates

		private TaskHandle PushActionRequest(ContextAction aAction)
		{
			return mTaskQueue.Push(mActionTaskArray[(uint)aAction]);
		}

		/// <summary>
		/// Moves the status of the action's category: to the transitional value at the start, to
		/// the final one at the end.
		/// </summary>
		private void SetActionStatus(ContextAction aAction, bool aIsDone)
		{
			switch (aAction)
			{
			case ContextAction.eLoad:
				mLoadStatus = aIsDone ? LoadStatus.eLoaded : LoadStatus.eLoading;
				break;
			case ContextAction.eUnload:
				mLoadStatus = aIsDone ? LoadStatus.eNotLoaded : LoadStatus.eUnloading;
				break;
			case ContextAction.eEnter:
				mEnterStatus = aIsDone ? EnterStatus.eEntered : EnterStatus.eEntering;
				break;
			case ContextAction.eLeave:
				mEnterStatus = aIsDone ? EnterStatus.eNotEntered : EnterStatus.eLeaving;
				break;
			case ContextAction.eUnfocus:
				mFocusStatus = aIsDone ? FocusStatus.eUnfocused : FocusStatus.eUnfocusing;
				break;
			case ContextAction.eFocus:
				mFocusStatus = aIsDone ? FocusStatus.eFocused : FocusStatus.eFocusing;
				break;
			}
		}

		private TaskHandle StartAction(ContextAction aAction)
		{
			SetActionStatus(aAction, false);
			ActionRun actionRun = new ActionRun(this, aAction, mActionTasksArray[(uint)aAction]);
			actionRun.Start();
			return actionRun.mHandle;
		}

		private class TaskDependency
		{
			public TaskDependency(Task aFirstTask, Task aSecondTask)
			{
				mFirstTask = aFirstTask;
				mSecondTask = aSecondTask;
			}

			public Task mFirstTask;
			public Task mSecondTask;
		}

		private class ActionTasks
		{
			public List<Task> mTaskList = new List<Task>();
			public List<TaskDependency> mDependencyList = new List<TaskDependency>();
		}

		/// <summary>
		/// The queued request of one action; it runs the action's task graph.
		/// </summary>
		private class ActionTask : Task
		{
			private Context mOwner;
			private ContextAction mAction;

			public ActionTask(Context aOwner, ContextAction aAction) : base(aOwner.Domain)
			{
				mOwner = aOwner;
				mAction = aAction;
			}

			protected override TaskHandle OnStart()
			{
				return mOwner.StartAction(mAction);
			}
		}

		/// <summary>
		/// One execution of an action: counts, for each task, the dependencies not yet done and
		/// starts the task when the count reaches zero. A failed task fails the action and nothing
		/// after it starts.
		/// </summary>
		private class ActionRun
		{
			public MasterTaskHandle mHandle;
			private Context mOwner;
			private ContextAction mAction;
			private ActionTasks mActionTasks;
			private Dictionary<Task, uint> mWaitCountMap = new Dictionary<Task, uint>();
			private uint mRunningOrWaitingCount;

			public ActionRun(Context aOwner, ContextAction aAction, ActionTasks aActionTasks)
			{
				mOwner = aOwner;
				mAction = aAction;
				mActionTasks = aActionTasks;
				mHandle = new MasterTaskHandle(aOwner.Domain);
			}

			public void Start()
			{
				foreach (Task task in mActionTasks.mTaskList)
				{
					mWaitCountMap[task] = 0;
				}

				foreach (TaskDependency dependency in mActionTasks.mDependencyList)
				{
					mWaitCountMap[dependency.mSecondTask]++;
				}

				mRunningOrWaitingCount = (uint)mActionTasks.mTaskList.Count;

				if (mRunningOrWaitingCount == 0)
				{
					Terminate(true);
					return;
				}

				foreach (Task task in mActionTasks.mTaskList)
				{
					if (mWaitCountMap[task] == 0)
					{
						ExecuteTask(task);
					}
				}
			}

			private void ExecuteTask(Task aTask)
			{
				aTask.Execute().AddEventHandler(new TaskEventHandler(this, aTask));
			}

			private void OnTaskEnded(Task aTask, TaskHandle aTaskHandle)
			{
				if (mHandle.TaskStatus != TaskHandle.Status.eActive)
				{
					return;
				}

				if (!aTaskHandle.IsDone)
				{
					Terminate(false);
					return;
				}

				mRunningOrWaitingCount--;

				if (mRunningOrWaitingCount == 0)
				{
					Terminate(true);
					return;
				}

				foreach (TaskDependency dependency in mActionTasks.mDependencyList)
				{
					if (ReferenceEquals(dependency.mFirstTask, aTask) &&
						--mWaitCountMap[dependency.mSecondTask] == 0)
					{
						ExecuteTask(dependency.mSecondTask);
					}
				}
			}

			private void Terminate(bool aSuccess)
			{
				if (aSuccess)
				{
					mOwner.SetActionStatus(mAction, true);
				}

				mHandle.TerminateTask(aSuccess);
			}

			private class TaskEventHandler : TaskHandle.IEventHandler
			{
				private ActionRun mOwner;
				private Task mTask;

				public TaskEventHandler(ActionRun aOwner, Task aTask)
				{
					mOwner = aOwner;
					mTask = aTask;
				}

				public void OnTaskStatusChanged(TaskHandle aTaskHandle)
				{
					mOwner.OnTaskEnded(mTask, aTaskHandle);
				}
			}
		}
	}
}
