namespace GameFlowSystem
{
using System;

/// <summary>
/// A handle that stands for several handles: it is done once creation is terminated and every
/// added handle is done, and failed as soon as one of them fails.
/// </summary>
public class TaskHandleGroup : TaskHandle
{
	public TaskHandleGroup(Domain aDomain) : base(aDomain, TaskHandle.Status.eActive)
	{
	}

	/// <summary>
	/// Adds a handle to wait for; handles can be added until TerminateCreation is called.
	/// </summary>
	public void Add(TaskHandle aTaskHandle)
	{
		if (aTaskHandle == null)
			throw new ArgumentNullException("aTaskHandle");

		if (mIsCreationTerminated)
			throw new InvalidOperationException("The creation of this group is terminated.");

		mPendingCount++;
		// One listener per added handle, so the same handle may be added more than once.
		aTaskHandle.AddEventHandler(new MemberEventHandler(this));
	}

	/// <summary>
	/// Closes the group; from here on it completes as soon as its handles are done, at once if it
	/// holds none.
	/// </summary>
	public void TerminateCreation()
	{
		if (mIsCreationTerminated)
			throw new InvalidOperationException("The creation of this group is already terminated.");

		mIsCreationTerminated = true;
		CompleteIfPossible();
	}

	private void OnMemberStatusChanged(TaskHandle aTaskHandle)
	{
		mPendingCount--;

		if (!aTaskHandle.IsDone)
			mHasFailedMember = true;

		CompleteIfPossible();
	}

	private void CompleteIfPossible()
	{
		if (TaskStatus != TaskHandle.Status.eActive || !mIsCreationTerminated)
			return;

		// A failure ends the group without waiting for the others.
		if (mHasFailedMember)
			SetFailed();
		else if (mPendingCount == 0)
			SetDone();
	}

	private class MemberEventHandler : TaskHandle.IEventHandler
	{
		public MemberEventHandler(TaskHandleGroup aOwner)
		{
			mOwner = aOwner;
		}

		public void OnTaskStatusChanged(TaskHandle aTaskHandle)
		{
			mOwner.OnMemberStatusChanged(aTaskHandle);
		}

		private TaskHandleGroup mOwner;
	}

	private bool mIsCreationTerminated;
	private bool mHasFailedMember;
	private uint mPendingCount;
}

} // namespace GameFlowSystem
