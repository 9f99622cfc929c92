/*
 * Holds what the tasks of one system share: the runnable list, the event sender, an optional log
 * system, a uid counter, and preset done and failed handles with tasks that return them. Update
 * runs the runnable list for the frame, then drains events until none remain, including any
 * registered while draining.
 */
namespace GameFlowSystem
{
	public class Domain
	{
		private TaskHandle mDoneTaskHandle;
		private TaskHandle mFailedTaskHandle;
		private Task mDoneTask;
		private Task mFailedTask;
		private ILogSystem mLogSystem;
		private EventSender mEventSender = new EventSender();
		private RunnableList mRunnableList = new RunnableList();
		/// <summary>
		/// Starts at 1, so the first CreateUid call returns 1 and the counter then reads 2.
		/// </summary>
		private uint mNextUidToCreate = 1;

		public Domain()
		{
			mDoneTaskHandle = new TaskHandle(this, TaskHandle.Status.eDone);
			mFailedTaskHandle = new TaskHandle(this, TaskHandle.Status.eFailed);
			mDoneTask = new TerminatedTask(this, mDoneTaskHandle);
			mFailedTask = new TerminatedTask(this, mFailedTaskHandle);
		}

		public void Update(float aFrameDuration)
		{
			mRunnableList.Run(aFrameDuration);

			// A handler that registers another during Run leaves a nonzero count, so the loop runs
			// another round.
			while (mEventSender.EventCount > 0)
			{
				mEventSender.Run();
			}
		}

		// Accessors

		public RunnableList RunnableList
		{
			get
			{
				return mRunnableList;
			}
		}
		
		public EventSender EventSender
		{
			get
			{
				return mEventSender;
			}
		}

		public ILogSystem LogSystem
		{
			get
			{
				return mLogSystem;
			}
			set
			{
				mLogSystem = value;
			}
		}

		public float FrameDuration
		{
			get
			{
				return RunnableList.FrameDuration;
			}
		}

		public TaskHandle DoneTaskHandle
		{
			get
			{
				return mDoneTaskHandle;
			}
		}

		public TaskHandle FailedTaskHandle
		{
			get
			{
				return mFailedTaskHandle;
			}
		}

		public Task DoneTask
		{
			get
			{
				return mDoneTask;
			}
		}

		public Task FailedTask
		{
			get
			{
				return mFailedTask;
			}
		}

		public uint CreateUid()
		{
			return mNextUidToCreate++;
		}

		// Subclasses

		private class TerminatedTask : Task
		{
			// Data

			private TaskHandle mTaskHandle;

			// Methods

			public TerminatedTask(Domain aDomain, TaskHandle aTaskHandle)
				: base(aDomain)
			{
				mTaskHandle = aTaskHandle;
			}

			/// <summary>
			/// Starting returns the preset handle, so DoneTask and FailedTask finish as soon as
			/// they start.
			/// </summary>
			protected override TaskHandle OnStart()
			{
				return mTaskHandle;
			}
		}
	}
}
