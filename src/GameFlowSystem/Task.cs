/*
 * Starts a task on a deferred event: Execute registers TaskStarter with the domain's EventSender
 * and immediately returns a MasterTaskHandle. When the event fires and the task is not paused,
 * OnStart runs, and the task's EventHandler is attached to the handle it returns. While that
 * handle is active, a RunnableProxy calls Run every frame. When the handle's status changes, the
 * proxy stops and the master handle is terminated with done or failed. The pause counter holds
 * back a start that has not yet run, and it calls OnPause and OnResume only while the OnStart work
 * is still going. A static ClassEventHandler observes every task.
 */
namespace GameFlowSystem
{
using System;

public abstract class Task
{
	public interface IClassEventHandler
	{
		void OnStart(Task aObject);

		void OnTerminated(Task aObject);

		void OnPause(Task aObject);

		void OnResume(Task aObject);
	}

	public Task(Domain aDomain)
	{
		mDomain = aDomain;
		mTaskStarter = new TaskStarter(this);
		mEventHandler = new EventHandler(this);
		mRunnableProxy = new RunnableProxy(this);
		// The proxy is bound to the domain's RunnableList here so that it can be started later
		// without further setup.
		mRunnableProxy.RunnableList = aDomain.RunnableList;
	}
	
	public TaskHandle Execute()
	{
		if (IsExecuting)
			throw new InvalidOperationException("Already executing a task.");

		// If the task is paused when the event fires, ExecutePendingTask does nothing and the flag
		// stays set, so DecrementPauseCounter can register the starter again.
		mIsStartTaskPending = true;
		this.Domain.EventSender.Register(mTaskStarter);
		mMasterTaskHandle = new MasterTaskHandle(this.Domain);
		return mMasterTaskHandle;
	}

	public void IncrementPauseCounter()
	{
		mPauseCounter ++;

		if (mPauseCounter == 1)
		{
			// OnPause runs only after OnStart has returned a handle that is not yet done. The flag
			// records whether it ran, so OnResume is called only to match it.
			mWasOnPauseMethodCalled = false;

			if (mOnStartTaskHandle != null && !mOnStartTaskHandle.IsDone)
			{
				mWasOnPauseMethodCalled = true;

				if (msClassEventHandler != null)
					msClassEventHandler.OnPause(this);

				OnPause();			
			}
		}
	}

	public void DecrementPauseCounter()
	{
		if (mPauseCounter == 0)
			throw new InvalidOperationException("Pause counter is already zero.");

		mPauseCounter --;

		if (mPauseCounter == 0)
		{
			if (mWasOnPauseMethodCalled)
			{
				if (msClassEventHandler != null)
					msClassEventHandler.OnResume(this);

				OnResume();

			}

			// The earlier start event may already have fired and been skipped during the pause, so
			// the starter is registered again.
			if (mIsStartTaskPending)
			{
				this.Domain.EventSender.Register(mTaskStarter);
			}
		}
	}
		
	public bool IsExecuting
	{
		get 
		{ 
			// Becomes false after termination, because OnTaskStatusChanged nulls the master
			// handle.
			return (mMasterTaskHandle != null) && !mMasterTaskHandle.IsDone; 
		}
	}	
	
	public uint PauseCounter
	{
		get { return mPauseCounter; }
	}

	public bool IsPaused
	{
		get { return (mPauseCounter != 0); }
	} 

	public virtual string Name
	{
		get { return this.GetType().Name; }
	}

	public Domain Domain
	{
		get { return mDomain; }
	}

	public static IClassEventHandler ClassEventHandler
	{
		get { return msClassEventHandler; }
		set { msClassEventHandler = value; }
	}
	
	protected abstract TaskHandle OnStart();

	protected virtual void OnPause()
	{
	}
	
	protected virtual void OnResume()
	{
	}
	
	protected virtual void Run()
	{
	}
	
	private void ExecutePendingTask()
	{
		if (mIsStartTaskPending && mPauseCounter == 0)
		{
			mIsStartTaskPending = false;

			if (msClassEventHandler != null)
				msClassEventHandler.OnStart(this);	
		
			mOnStartTaskHandle = OnStart();

			// OnStart must return a handle, even one that is already done.
			if (mOnStartTaskHandle == null)
				throw new InvalidOperationException("OnStart() method returned a null reference.");

			mOnStartTaskHandle.AddEventHandler(mEventHandler);

			// If OnStart returns a handle that has already finished, Run is never called.
			// Completion is still reported, because AddEventHandler on a handle that is not active
			// schedules a notification.
			if (mOnStartTaskHandle.TaskStatus == TaskHandle.Status.eActive)
			{
				mRunnableProxy.Start();
			}
		}
	}

	private void OnTaskStatusChanged(TaskHandle aTaskHandle)
	{
		if (mRunnableProxy.IsRunning)
		{
			mRunnableProxy.Stop();
		}

		// Passes true only for eDone, so an eFailed handle ends the task as not done.
		mMasterTaskHandle.TerminateTask(aTaskHandle.IsDone);
		mMasterTaskHandle = null;
		mOnStartTaskHandle = null;

		// OnTerminated is reported only for successful completion.
		if (msClassEventHandler != null && aTaskHandle.IsDone)
			msClassEventHandler.OnTerminated(this);
	}

	private class EventHandler : TaskHandle.IEventHandler
	{
		public EventHandler(Task aOwner)
		{
			mOwner = aOwner;
		}

		public void OnTaskStatusChanged(TaskHandle aTaskHandle)
		{
			mOwner.OnTaskStatusChanged(aTaskHandle);
		}

		private Task mOwner;
	}

	private class TaskStarter : EventSender.IEventHandler
	{
		public TaskStarter(Task aOwner)
		{
			mOwner = aOwner;
		}

		public void OnProcessEvent()
		{
			mOwner.ExecutePendingTask();
		}

		private Task mOwner;
	}
	
	private class RunnableProxy : Runnable
	{
		public RunnableProxy(Task aOwner)
		{
			mOwner = aOwner;
		}

		public override void Run()
		{
			// Status is checked every frame, because the handle can finish before its notification
			// stops the proxy.
			if (mOwner.mOnStartTaskHandle.TaskStatus == TaskHandle.Status.eActive)
				mOwner.Run();
		}

		Task mOwner;
	}

	private Domain mDomain;
	private RunnableProxy mRunnableProxy;
	private bool mWasOnPauseMethodCalled;
	private TaskStarter mTaskStarter;
	private uint mPauseCounter;
	private bool mIsStartTaskPending;
	private MasterTaskHandle mMasterTaskHandle;
	private TaskHandle mOnStartTaskHandle;
	private EventHandler mEventHandler;
	private static IClassEventHandler msClassEventHandler;
};

} // namespace GameFlowSystem
