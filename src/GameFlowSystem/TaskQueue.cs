namespace GameFlowSystem
{
using System;
using System.Collections.Generic;

/// <summary>
/// Runs the pushed tasks one after another, in push order: a task starts only when the one before
/// it has ended. While the pause counter is above zero no further task starts; the running one
/// goes on.
/// </summary>
public class TaskQueue
{
	public TaskQueue(Domain aDomain)
	{
		mDomain = aDomain;
		mEventHandler = new EventHandler(this);
	}

	/// <summary>
	/// Queues the task; the returned handle ends, done or failed, as the task's own execution does.
	/// </summary>
	public TaskHandle Push(Task aTask)
	{
		if (aTask == null)
			throw new ArgumentNullException("aTask");

		QueuedTask queuedTask = new QueuedTask(aTask, new MasterTaskHandle(mDomain));
		mPendingTaskQueue.Enqueue(queuedTask);
		ExecuteNextTaskIfPossible();
		return queuedTask.mHandle;
	}

	/// <summary>
	/// True while a task runs or waits in the queue.
	/// </summary>
	public bool AreTasksPending()
	{
		return mCurrentTask != null || mPendingTaskQueue.Count > 0;
	}

	public void IncrementPauseCounter()
	{
		mPauseCounter++;
	}

	public void DecrementPauseCounter()
	{
		if (mPauseCounter == 0)
			throw new InvalidOperationException("Pause counter is already zero.");

		mPauseCounter--;
		ExecuteNextTaskIfPossible();
	}

	public Domain Domain
	{
		get { return mDomain; }
	}

	private void ExecuteNextTaskIfPossible()
	{
		if (mCurrentTask != null || mPauseCounter != 0 || mPendingTaskQueue.Count == 0)
			return;

		mCurrentTask = mPendingTaskQueue.Dequeue();
		mCurrentTask.mTask.Execute().AddEventHandler(mEventHandler);
	}

	private void OnTaskStatusChanged(TaskHandle aTaskHandle)
	{
		QueuedTask endedTask = mCurrentTask;
		mCurrentTask = null;
		endedTask.mHandle.TerminateTask(aTaskHandle.IsDone);
		ExecuteNextTaskIfPossible();
	}

	private class QueuedTask
	{
		public QueuedTask(Task aTask, MasterTaskHandle aHandle)
		{
			mTask = aTask;
			mHandle = aHandle;
		}

		public Task mTask;
		public MasterTaskHandle mHandle;
	}

	private class EventHandler : TaskHandle.IEventHandler
	{
		public EventHandler(TaskQueue aOwner)
		{
			mOwner = aOwner;
		}

		public void OnTaskStatusChanged(TaskHandle aTaskHandle)
		{
			mOwner.OnTaskStatusChanged(aTaskHandle);
		}

		private TaskQueue mOwner;
	}

	private Domain mDomain;
	private EventHandler mEventHandler;
	private Queue<QueuedTask> mPendingTaskQueue = new Queue<QueuedTask>();
	private QueuedTask mCurrentTask;
	private uint mPauseCounter;
}

} // namespace GameFlowSystem
