/*
 * Owns a set of context groups keyed by uid and runs their shared session on one Domain. Groups
 * and the entry point can be set only while idle. Start goes active, requests the entry transition
 * and returns a session handle; Update advances the domain each frame. Terminate switches to
 * shutting down, which makes the groups' transition and back requests return empty handle groups.
 * It then queues three steps in order: end every group's context, an unload step, and a final step
 * that returns to idle and completes the session handle.
 */
using System;
using System.Collections.Generic;

namespace GameFlowSystem
{
	public class ContextSystem
	{
		/// <summary>
		/// Created by Start; completed and cleared by the final termination step.
		/// </summary>
		private MasterTaskHandle mSessionTask;
		private Dictionary<uint, ContextGroup> mContextGroupMap =
			new Dictionary<uint, ContextGroup>();
		private EntryPoint mEntryPoint;
		private ContextSystemStatus mStatus;
		private Domain mDomain = new Domain();
		private TaskQueue mTaskQueue;
		private LeaveAllContextsTask mLeaveAllContextsTask;
		private UnloadAllContextsTask mUnloadAllContextsTask;
		private PostTerminateSessionTask mPostTerminateSessionTask;

		// Constructor/methods

		public ContextSystem()
		{
			mTaskQueue = new TaskQueue(Domain);
			mLeaveAllContextsTask = new LeaveAllContextsTask(this);
			mUnloadAllContextsTask = new UnloadAllContextsTask(this);
			mPostTerminateSessionTask = new PostTerminateSessionTask(this);
		}

		public void Add(uint aContextGroupUid, ContextGroup aContextGroup)
		{
			if (aContextGroup == null)
			{
				throw new ArgumentNullException("aContextGroup");
			}

			if (mStatus != ContextSystemStatus.eIdle)
			{
				throw new InvalidOperationException(
					"Context system must be idle to add a context group.");
			}

			// A group can belong to one system only; its link is set below and is not cleared on
			// termination.
			if (aContextGroup.mContextSystem != null)
			{
				throw new InvalidOperationException(
					"Context group already belongs to a context system.");
			}

			if (mContextGroupMap.ContainsKey(aContextGroupUid))
			{
				throw new ArgumentException(
					"Context group uid is already used.", "aContextGroupUid");
			}

			mContextGroupMap[aContextGroupUid] = aContextGroup;
			aContextGroup.mContextSystem = this;
		}

		public void SetEntryPoint(uint aInitialContextGroupUid, uint aInitialContextUid)
		{
			if (mStatus != ContextSystemStatus.eIdle)
			{
				throw new InvalidOperationException(
					"Context system must be idle to set the entry point.");
			}

			if (!mContextGroupMap.ContainsKey(aInitialContextGroupUid))
			{
				throw new ArgumentException(
					"Context group was not added to this object.",
					"aInitialContextGroupUid");
			}

			// The context uid is not checked here; Start passes it to RequestTransition, which
			// rejects 0.
			mEntryPoint = new EntryPoint(aInitialContextGroupUid, aInitialContextUid);
		}

		public TaskHandle Start()
		{
			if (mStatus != ContextSystemStatus.eIdle)
			{
				throw new InvalidOperationException(
					"Context system must be idle to be started.");
			}

			mStatus = ContextSystemStatus.eActive;
			mSessionTask = new MasterTaskHandle(Domain);

			// Without an entry point the system is active but no group enters a context until one
			// is requested.
			if (mEntryPoint != null)
			{
				ContextGroup contextGroup = GetContextGroup(
					mEntryPoint.mInitialContextGroupUid);
				
				// Uses transition id 0 and pushes the context on the group's navigation stack.
				contextGroup.RequestTransition(mEntryPoint.mInitialContextUid);
			}

			return mSessionTask;
		}

		public void Update(float aFrameDuration)
		{
			mDomain.Update(aFrameDuration);
		}

		public void Terminate()
		{
			if (mStatus != ContextSystemStatus.eActive)
			{
				throw new InvalidOperationException(
					"Context system is not active.");
			}

			// The status changes at once, so new transition requests are refused even before the
			// leave step runs.
			mStatus = ContextSystemStatus.eShuttingDown;
			mTaskQueue.Push(mLeaveAllContextsTask);
			mTaskQueue.Push(mUnloadAllContextsTask);
			mTaskQueue.Push(mPostTerminateSessionTask);
		}

		public ContextGroup GetContextGroup(uint aContextGroupUid)
		{
			if (!mContextGroupMap.ContainsKey(aContextGroupUid))
			{
				throw new ArgumentException("Invalid context group uid",
					"aContextGroupUid");
			}

			return mContextGroupMap[aContextGroupUid];
		}

		// Accessors

		public ContextSystemStatus Status
		{
			get
			{
				return mStatus;
			}
		}

		public Domain Domain
		{
			get
			{
				return mDomain;
			}
		}

		public RunnableList RunnableList
		{
			get
			{
				return Domain.RunnableList;
			}
		}

		// Task handling

		private class LeaveAllContextsTask : Task
		{
			private ContextSystem mOwner;

			public LeaveAllContextsTask(ContextSystem aOwner) : base(aOwner.Domain)
			{
				mOwner = aOwner;
			}

			protected override TaskHandle OnStart()
			{
				return mOwner.OnLeaveAllContextsTaskExecute();
			}
		}

		private class UnloadAllContextsTask : Task
		{
			private ContextSystem mOwner;

			public UnloadAllContextsTask(ContextSystem aOwner) : base(aOwner.Domain)
			{
				mOwner = aOwner;
			}

			protected override TaskHandle OnStart()
			{
				return mOwner.OnUnloadAllContextsTaskExecute();
			}
		}

		private class PostTerminateSessionTask : Task
		{
			private ContextSystem mOwner;

			public PostTerminateSessionTask(ContextSystem aOwner) : base(aOwner.Domain)
			{
				mOwner = aOwner;
			}

			protected override TaskHandle OnStart()
			{
				return mOwner.OnPostTerminateSessionTaskExecute();
			}
		}

		private class EntryPoint
		{
			public uint mInitialContextGroupUid;
			public uint mInitialContextUid;

			public EntryPoint(uint aInitialContextGroupUid, uint aInitialContextUid)
			{
				mInitialContextGroupUid = aInitialContextGroupUid;
				mInitialContextUid = aInitialContextUid;
			}
		}

		private TaskHandle OnLeaveAllContextsTaskExecute()
		{
			// Combines every group's end handle; TerminateCreation closes the group after all are
			// added.
			TaskHandleGroup handleGroup = new TaskHandleGroup(Domain);

			foreach (ContextGroup group in mContextGroupMap.Values)
			{
				handleGroup.Add(group.RequestContextEnd());
			}

			handleGroup.TerminateCreation();
			return handleGroup;
		}

		private TaskHandle OnUnloadAllContextsTaskExecute()
		{
			// Returns the done handle, so the sequence passes this step at once.
			return Domain.DoneTaskHandle;
		}

		private TaskHandle OnPostTerminateSessionTaskExecute()
		{
			// Back to idle, so Add, SetEntryPoint and Start are allowed again.
			mStatus = ContextSystemStatus.eIdle;
			mSessionTask.TerminateTask(true);
			mSessionTask = null;
			return Domain.DoneTaskHandle;
		}
	}
}
