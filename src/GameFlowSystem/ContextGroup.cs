/*
 * Manages one group of contexts, of which at most one is entered at a time, and moves between them
 * through tasks pushed on a transition queue. The request methods (transition, back, refresh, end)
 * only push tasks; the actual enter and leave happen later when those tasks start. For that reason
 * mFinalContextUid tracks the target after all queued work, while mCurrentContextUid tracks what
 * has actually been entered. A session begins when the first transition queues activation of the
 * focus priority node. It ends when a leave finds no pending transition, which deactivates the
 * node, completes the session-leave handle and clears the navigation history.
 */
using System;
using System.Collections.Generic;

namespace GameFlowSystem
{
	public abstract class ContextGroup
	{
		private Domain mDomain;
		internal ContextSystem mContextSystem;
		/// <summary>
		/// Uid of the context actually entered, set when an enter task starts and reset to 0 after
		/// its leave.
		/// </summary>
		private uint mCurrentContextUid;
		private uint mPreviousContextUid;
		/// <summary>
		/// Target of the most recent request, set as soon as it is queued; 0 means nothing is
		/// entered or pending, which PrepareTransition uses to decide whether a leave must be
		/// queued first.
		/// </summary>
		private uint mFinalContextUid;
		/// <summary>
		/// True when mFinalContextUid sits on top of mNavigationStack; it decides whether a back
		/// transition with uid 0 pops it and which entry BackTransitionContextUid reports.
		/// </summary>
		private bool mWasFinalContextPushedToNavigationStack;
		private Context mCurrentContext;
		/// <summary>
		/// Leave handle of the entered context, completed in PostLeaveCurrentContext.
		/// </summary>
		private MasterTaskHandle mCurrentContextLeaveTask;
		/// <summary>
		/// One handle shared by every transition of a session; created lazily in PrepareTransition
		/// and closed when the session ends.
		/// </summary>
		private TaskHandleGroup mLeaveSessionTask;
		private ContextUidStack mNavigationStack = new ContextUidStack();
		/// <summary>
		/// Uids queued but not yet entered, in request order; each enter dequeues one, so the count
		/// is the number of pending transitions.
		/// </summary>
		private Queue<uint> mPendingContextUidQueue = new Queue<uint>();
		private ContextCreator mContextCreator;
		private TaskQueue mTaskQueue;
		/// <summary>
		/// Kept apart from mTaskQueue, whose pause counter UnfocusGroup raises, so focus steps are
		/// pushed on a queue that counter does not touch.
		/// </summary>
		private TaskQueue mFocusTaskQueue;
		/// <summary>
		/// eNotEntered until the first transition of a session queues the focus-node activation;
		/// reset when the session ends.
		/// </summary>
		private EnterStatus mPendingSessionStatus;
		private FocusAsyncPriorityNode mFocusPriorityNode;
		/// <summary>
		/// Set only when an unfocus was sent to an active context, so the matching focus is sent
		/// only then.
		/// </summary>
		private bool mMustFocusCurrentContext;
		/// <summary>
		/// Preallocated step tasks, each pushed again whenever its step is needed.
		/// </summary>
		private GenericTask mActivateFocusPriorityNodeTask;
		private GenericTask mDeactivateFocusPriorityNodeTask;
		private GenericTask mFocusCurrentContextTask;
		private GenericTask mUnfocusCurrentContextTask;
		private GenericTask mResumeTaskQueueTask;
		private GenericTask mLeaveContextTask;
		private GenericTask mPostLeaveContextTask;
		/// <summary>
		/// Shared by every group and told of each request before it is acted on; null disables the
		/// notification.
		/// </summary>
		private static IClassEventHandler msClassEventHandler;
		// Constructor/methods

		public ContextGroup(Domain aDomain)
		{
			mDomain = aDomain;
			mTaskQueue = new TaskQueue(Domain);
			mActivateFocusPriorityNodeTask = new GenericTask(this,
				GenericTask.TaskId.ActivatePriorityNode);
			mDeactivateFocusPriorityNodeTask = new GenericTask(this,
				GenericTask.TaskId.DeactivatePriorityNode);
			mLeaveContextTask = new GenericTask(this,
				GenericTask.TaskId.LeaveCurrentContext);
			mPostLeaveContextTask = new GenericTask(this,
				GenericTask.TaskId.PostLeaveCurrentContext);
			mFocusTaskQueue = new TaskQueue(Domain);
			mFocusCurrentContextTask = new GenericTask(this,
				GenericTask.TaskId.FocusCurrentContext);
			mUnfocusCurrentContextTask = new GenericTask(this,
				GenericTask.TaskId.UnfocusCurrentContext);
			mResumeTaskQueueTask = new GenericTask(this,
				GenericTask.TaskId.ResumeContextTransitions);
			mContextCreator = new ContextCreator(this);
			mFocusPriorityNode = new FocusAsyncPriorityNode(this);
		}

		public void RegisterContextUid(uint aContextUid)
		{
			// Zero is reserved as "no context" by the uid fields and the stack getters, so it
			// cannot be registered.
			if (aContextUid == 0)
			{
				throw new InvalidOperationException("The context uid cannot be zero.");
			}
			
			mContextCreator.RegisterContextUid(aContextUid);
		}

		public TaskHandle CreateAllContexts()
		{
			return mContextCreator.CreateAllContexts();
		}

		public Context GetContext(uint aContextUid)
		{
			return mContextCreator.GetContext(aContextUid);
		}

		public List<uint> GetContextUidList()
		{
			return mContextCreator.GetContextUidList();
		}
		
		// Accessors

		public ContextSystem ContextSystem
		{
			get
			{
				return mContextSystem;
			}
		}

		public Domain Domain
		{
			get
			{
				return mDomain;
			}
		}

		public PriorityNode FocusPriorityNode
		{
			get
			{
				return mFocusPriorityNode;
			}
		}

		// Context

		public TaskHandle LoadContext(uint aContextUid)
		{
			// Load and unload go straight to the context and are not ordered with transitions on
			// mTaskQueue.
			return mContextCreator.GetContext(aContextUid).
				PushLoadActionRequestIfNecessary();
		}

		public TaskHandle UnloadContext(uint aContextUid)
		{
			if (aContextUid == mCurrentContextUid)
			{
				throw new InvalidOperationException(
					"Cannot unload an active context. Please review your flow.");
			}
			
			return mContextCreator.GetContext(aContextUid).
				PushUnloadActionRequestIfNecessary();
		}

		// Transition

		public class TransitionHandleGroup
		{
			/// <summary>
			/// Enter is the handle from queuing the enter task, Leave is completed in
			/// PostLeaveCurrentContext once that context is left, and SessionLeave is the shared
			/// handle completed when the session ends.
			/// </summary>
			internal TaskHandle mEnterTaskHandle;
			internal TaskHandle mLeaveTaskHandle;
			internal TaskHandle mSessionLeaveTaskHandle;

			internal TransitionHandleGroup()
			{
			}

			public TaskHandle Enter
			{
				get
				{
					return mEnterTaskHandle;
				}
			}

			public TaskHandle Leave
			{
				get
				{
					return mLeaveTaskHandle;
				}
			}

			public TaskHandle SessionLeave
			{
				get
				{
					return mSessionLeaveTaskHandle;
				}
			}
		};

		public TransitionHandleGroup RequestTransition(uint aContextUid,
			uint aTransitionId = 0,
			bool aPushToNavigationStack = true)
		{
			// While shutting down, this empty group (all handles null) is returned and nothing is
			// queued.
			TransitionHandleGroup transitionHandles = new TransitionHandleGroup();

			if (ContextSystem.Status != ContextSystemStatus.eShuttingDown)
			{
				if (aContextUid == 0)
				{
					throw new InvalidOperationException(
						"Context uid cannot be zero.");
				}

				if (msClassEventHandler != null)
				{
					msClassEventHandler.OnRequestTransition(this, aContextUid,
						aTransitionId, aPushToNavigationStack);
				}
				
				// The flag records whether this target is now on the stack top, which
				// RequestBackTransition needs to know whether to pop it.
				if (aPushToNavigationStack)
				{
					mNavigationStack.Push(aContextUid);
				}

				mWasFinalContextPushedToNavigationStack = aPushToNavigationStack;
				transitionHandles = PrepareTransition(aContextUid, aTransitionId);
			}

			return transitionHandles;
		}

		public TransitionHandleGroup RequestBackTransition(uint aContextUid = 0,
			uint aTransitionId = 0)
		{
			// Example with stack A,B,C, C on top and pushed: back with 0 pops C and enters B; back
			// with A pops C and B and enters A.
			TransitionHandleGroup transitionHandles = new TransitionHandleGroup();

			if (ContextSystem.Status != ContextSystemStatus.eShuttingDown)
			{
				if (msClassEventHandler != null)
				{
					msClassEventHandler.OnRequestBackTransition(this, aContextUid,
						aTransitionId);
				}

				if (aContextUid != 0)
				{
					mNavigationStack.PopByContextUid(aContextUid);
				}
				else if (mWasFinalContextPushedToNavigationStack)
				{
					mNavigationStack.PopByContextCount(1);
				}

				uint contextUid = mNavigationStack.GetLastContextUid();

				// Reached when popping leaves the stack empty, so there is nowhere to go back to.
				if (contextUid == 0)
				{
					throw new InvalidOperationException("There is no last context.");
				}
				
				// The re-entered target stays on the stack, so it counts as pushed.
				mWasFinalContextPushedToNavigationStack = true;
				transitionHandles = PrepareTransition(contextUid, aTransitionId);
			}
			
			return transitionHandles;
		}

		public TaskHandle RequestContextEnd()
		{
			if (msClassEventHandler != null)
			{
				msClassEventHandler.OnRequestContextEnd(this);
			}

			TaskHandle leaveTaskHandle;

			// Leaving is queued only when a context is entered or pending; otherwise the returned
			// handle comes from pushing Domain.DoneTask.
			if (mFinalContextUid != 0)
			{
				// Clearing the target first means the next request queues no extra leave, and the
				// post-leave step ends the session if nothing else is pending.
				mFinalContextUid = 0;
				mWasFinalContextPushedToNavigationStack = false;
				mTaskQueue.Push(mLeaveContextTask);
				leaveTaskHandle = mTaskQueue.Push(mPostLeaveContextTask);
			}
			else
			{
				leaveTaskHandle = mTaskQueue.Push(Domain.DoneTask);
			}

			return leaveTaskHandle;
		}

		public TransitionHandleGroup RequestRefreshTransition(uint aTransitionId = 0)
		{
			// Refresh leaves and re-enters the current target through PrepareTransition; the
			// navigation stack is not touched.
			if (mFinalContextUid == 0)
			{
				throw new InvalidOperationException("No context to refresh.");
			}

			if (msClassEventHandler != null)
			{
				msClassEventHandler.OnRequestRefreshTransition(this, aTransitionId);
			}
			
			return PrepareTransition(mFinalContextUid, aTransitionId);
		}

		// Accessors

		public uint CurrentContextUid
		{
			get
			{
				return mCurrentContextUid;
			}
		}

		public uint PreviousContextUid
		{
			get
			{
				return mPreviousContextUid;
			}
		}

		public uint NextContextUid
		{
			get
			{
				return mPendingContextUidQueue.Count > 0 ? mPendingContextUidQueue.Peek()
					: 0;
			}
		}
		
		public uint FinalContextUid
		{
			get
			{
				return mFinalContextUid;
			}
		}

		public uint BackTransitionContextUid
		{
			get
			{
				// Predicts where a back transition with uid 0 goes: the entry under the top if the
				// target was pushed, otherwise the top, and 0 if there is none.
				return mWasFinalContextPushedToNavigationStack ?
					mNavigationStack.GetNextToLastContextUid()
					: mNavigationStack.GetLastContextUid();
			}
		}

		public uint PendingTransitionCount
		{
			get
			{
				return (uint)mPendingContextUidQueue.Count;
			}
		}

		public virtual string Name
		{
			get
			{
				return GetType().Name;
			}
		}

		public void AddFocusPriority(ContextGroup aChildGroup)
		{
			FocusPriorityNode.AddChild(aChildGroup.FocusPriorityNode);
		}

		// Sub-classes, event handler, etc

		private class GenericTask : Task
		{
			public enum TaskId
			{
				ActivatePriorityNode,
				DeactivatePriorityNode,
				FocusCurrentContext,
				UnfocusCurrentContext,
				ResumeContextTransitions,
				LeaveCurrentContext,
				PostLeaveCurrentContext
			}
			// Data

			private ContextGroup mOwner;
			private TaskId mTaskId;

			// Methods

			public GenericTask(ContextGroup aOwner, TaskId aTaskId) : base(aOwner.Domain)
			{
				mOwner = aOwner;
				mTaskId = aTaskId;
			}
			
			protected override TaskHandle OnStart()
			{
				// The failed handle is returned only if no case below matches mTaskId.
				TaskHandle taskHandle = Domain.FailedTaskHandle;
				
				switch (mTaskId)
				{
				case TaskId.ActivatePriorityNode:
					taskHandle = mOwner.mFocusPriorityNode.PushActivateRequest();
					break;
				case TaskId.DeactivatePriorityNode:
					taskHandle = mOwner.mFocusPriorityNode.PushDeactivateRequest();
					break;
				case TaskId.FocusCurrentContext:
					taskHandle = mOwner.FocusCurrentContext();
					break;
				case TaskId.UnfocusCurrentContext:
					taskHandle = mOwner.UnfocusCurrentContext();
					break;
				case TaskId.ResumeContextTransitions:
					// Undoes the increment made in UnfocusGroup; FocusGroup queues this after the
					// focus step.
					mOwner.mTaskQueue.DecrementPauseCounter();
					taskHandle = Domain.DoneTaskHandle;
					break;
				case TaskId.LeaveCurrentContext:
					taskHandle = mOwner.LeaveCurrentContext();
					break;
				case TaskId.PostLeaveCurrentContext:
					// Runs at once, so the done handle is returned.
					mOwner.PostLeaveCurrentContext();
					taskHandle = Domain.DoneTaskHandle;
					break;
				}

				return taskHandle;
			}
		}

		/// <summary>
		/// Created per transition; its leave handle exists from construction so PrepareTransition
		/// can return it before the task runs.
		/// </summary>
		private class EnterContextTask : Task
		{
			// Data
			
			internal MasterTaskHandle mContextLeaveTask;
			private ContextGroup mOwner;
			private uint mContextUid;
			private uint mTransitionId;
			
			// Methods
			
			public EnterContextTask(ContextGroup aOwner, uint aContextUid,
				uint aTransitionId) : base(aOwner.Domain)
			{
				mOwner = aOwner;
				mContextUid = aContextUid;
				mTransitionId = aTransitionId;
				mContextLeaveTask = new MasterTaskHandle(aOwner.Domain);
			}
			
			protected override TaskHandle OnStart()
			{
				return mOwner.EnterContext(mContextUid, mTransitionId, mContextLeaveTask);
			}
		}

		private class ContextCreator : ContextFactory
		{
			public ContextCreator(ContextGroup aOwner) : base(aOwner)
			{
			}

			protected override Context CreateContext(uint aContextUid)
			{
				return ContextGroup.CreateContext(aContextUid);
			}
		}

		/// <summary>
		/// Routes the priority node's pause and resume callbacks to the owner's unfocus and focus
		/// steps.
		/// </summary>
		private class FocusAsyncPriorityNode : PriorityNode
		{
			private ContextGroup mOwner;

			public FocusAsyncPriorityNode(ContextGroup aOwner) : base(aOwner.Domain)
			{
				mOwner = aOwner;
			}

			protected override TaskHandle OnPause()
			{
				return mOwner.UnfocusGroup();
			}

			protected override TaskHandle OnResume()
			{
				return mOwner.FocusGroup();
			}
		}

		/// <summary>
		/// aShouldSaveToHistory receives the aPushToNavigationStack argument of RequestTransition.
		/// </summary>
		public interface IClassEventHandler
		{
			void OnRequestTransition(ContextGroup aContextGroup, uint aContextUid,
				uint aTransitionId, bool aShouldSaveToHistory);
			void OnRequestBackTransition(ContextGroup aContextGroup, uint aContextUid,
				uint aTransitionId);
			void OnRequestContextEnd(ContextGroup aContextGroup);
			void OnRequestRefreshTransition(ContextGroup aContextGroup,
				uint aTransitionId);
		}

		public static IClassEventHandler ClassEventHandler
		{
			get
			{
				return msClassEventHandler;
			}
			set
			{
				msClassEventHandler = value;
			}
		}

		public void ClearNavigationStack()
		{
			mNavigationStack.Clear();
		}

		// Privates

		private TransitionHandleGroup PrepareTransition(uint aContextUid, uint aTransitionId)
		{
			// With a target set, that context must be left first, so leave and post-leave are
			// queued ahead of the enter; otherwise the session's first transition queues the focus
			// activation. Example: going from A to B queues Leave, PostLeave, Enter(B).
			if (mFinalContextUid != 0)
			{
				mTaskQueue.Push(mLeaveContextTask);
				mTaskQueue.Push(mPostLeaveContextTask);
			}
			else if (mPendingSessionStatus == EnterStatus.eNotEntered)
			{
				mTaskQueue.Push(mActivateFocusPriorityNodeTask);
				mPendingSessionStatus = EnterStatus.eEntered;
			}
			
			TransitionHandleGroup transitionHandles = new TransitionHandleGroup();
			EnterContextTask enterTask = new EnterContextTask(this, aContextUid,
				aTransitionId);
			
			transitionHandles.mEnterTaskHandle = mTaskQueue.Push(enterTask);
			// Target and pending queue are updated now, before the enter runs, so a further
			// request in the same frame treats this uid as the one to leave.
			mFinalContextUid = aContextUid;
			mPendingContextUidQueue.Enqueue(aContextUid);
			transitionHandles.mLeaveTaskHandle = enterTask.mContextLeaveTask;
			
			// Reused by later transitions until PostLeaveCurrentContext ends the session and nulls
			// it.
			if (mLeaveSessionTask == null)
			{
				mLeaveSessionTask = new TaskHandleGroup(Domain);
			}
			transitionHandles.mSessionLeaveTaskHandle = mLeaveSessionTask;
			
			return transitionHandles;
		}

		private TaskHandle EnterContext(uint aContextUid, uint aTransitionId,
			MasterTaskHandle aContextLeaveTask)
		{
			mCurrentContextLeaveTask = aContextLeaveTask;
			mCurrentContextUid = aContextUid;
			mCurrentContext = GetContext(aContextUid);
			// Removes the oldest pending uid, which is this task's as long as enter tasks start in
			// the order they were queued.
			mPendingContextUidQueue.Dequeue();
			
			return mCurrentContext.PushEnterActionRequest(aTransitionId);
		}

		private TaskHandle LeaveCurrentContext()
		{
			return mCurrentContext.PushLeaveActionRequest();
		}

		private void PostLeaveCurrentContext()
		{
			mPreviousContextUid = mCurrentContextUid;
			mCurrentContextUid = 0;
			mCurrentContext = null;
			// Completes the Leave handle that PrepareTransition handed out for this context.
			mCurrentContextLeaveTask.TerminateTask(true);
			mCurrentContextLeaveTask = null;
			
			// No waiting transition means the session ends: deactivation is queued and added to
			// the session handle, which is then closed, and history is reset so the next request
			// starts a new session.
			if (PendingTransitionCount == 0)
			{
				mLeaveSessionTask.Add(
					mTaskQueue.Push(mDeactivateFocusPriorityNodeTask));
				mLeaveSessionTask.TerminateCreation();
				mLeaveSessionTask = null;
				mPendingSessionStatus = EnterStatus.eNotEntered;
				mNavigationStack.Clear();
				mPreviousContextUid = 0;
			}
		}

		private TaskHandle UnfocusGroup()
		{
			// Raises the transition queue's pause counter before the unfocus is queued; the resume
			// task from FocusGroup lowers it again.
			mTaskQueue.IncrementPauseCounter();
			return mFocusTaskQueue.Push(mUnfocusCurrentContextTask);
		}

		private TaskHandle FocusGroup()
		{
			mFocusTaskQueue.Push(mFocusCurrentContextTask);
			return mFocusTaskQueue.Push(mResumeTaskQueueTask);
		}

		private TaskHandle UnfocusCurrentContext()
		{
			TaskHandle taskHandle = Domain.DoneTaskHandle;

			// A missing or inactive context is not unfocused and returns the done handle, so no
			// refocus follows.
			if (mCurrentContext != null && mCurrentContext.IsActive)
			{
				taskHandle = mCurrentContext.PushUnfocusActionRequest();
				mMustFocusCurrentContext = true;
			}

			return taskHandle;
		}

		private TaskHandle FocusCurrentContext()
		{
			// Focus is sent only if the matching unfocus was; clearing the flag keeps a second
			// resume from refocusing.
			TaskHandle taskHandle = mMustFocusCurrentContext ?
				mCurrentContext.PushFocusActionRequest() : Domain.DoneTaskHandle;

			mMustFocusCurrentContext = false;

			return taskHandle;
		}

		/// <summary>
		/// Builds the context for a registered uid.
		/// </summary>
		protected abstract Context CreateContext(uint aContextUid);
	}
}
