/*
 * Builds a tree of nodes in which activating a node pauses all of its descendants, and
 * deactivating it resumes them. Activate and deactivate requests are pushed onto the node's
 * TaskQueue, and the nested task classes call back into the private Activate and Deactivate. Each
 * node's counter holds one unit for every active ancestor, because an increment travels down the
 * whole subtree. OnPause runs only when a counter goes from zero to one, and OnResume only when it
 * returns to zero. Every step returns a TaskHandleGroup that gathers the handles of those hooks
 * and of the whole subtree.
 */
namespace GameFlowSystem 
{

using System;

public class PriorityNode
{
	public PriorityNode(Domain aDomain)
	{
		mTaskQueue = new TaskQueue(aDomain);
		mActivateNodeTask = new ActivateNodeTask(this);
		mDeactivateNodeTask = new DeactivateNodeTask(this);
	}

	public bool IsPaused
	{
		// The counter equals the number of active ancestors; for example, if a parent and a
		// grandparent are both active, a grandchild's counter is 2.
		get { return (mCounter != 0); }
	} 

	public Domain Domain
	{
		get { return mTaskQueue.Domain; }
	}

	public void AddChild(PriorityNode aChild)
	{
		if (aChild == null)
			throw new ArgumentNullException("aChild");

		// Children can only be attached while neither node is active or paused, so a new subtree
		// never misses increments that were already pushed down.
		if (mIsNodeActive || aChild.mIsNodeActive)
			throw new InvalidOperationException("The current node and the child node must be inactive to perform this operation.");

		if (mCounter > 0 || aChild.mCounter > 0)
			throw new InvalidOperationException("The current node or the child node cannot be paused to perform this operation.");

		// Duplicate children are not rejected, so a child added twice is incremented twice per
		// activation.
		mChildren.Add(aChild);
	}

	public TaskHandle PushActivateRequest()
	{
		return mTaskQueue.Push(mActivateNodeTask);
	}

	public TaskHandle PushDeactivateRequest()
	{
		return mTaskQueue.Push(mDeactivateNodeTask);
	}

	protected virtual TaskHandle OnPause()
	{
		return mTaskQueue.Domain.DoneTaskHandle;
	}

	protected virtual TaskHandle OnResume()
	{
		return mTaskQueue.Domain.DoneTaskHandle;
	}		
		
	/// <summary>
	/// Activating a node never pauses the node itself; it only raises the counters of its
	/// descendants.
	/// </summary>
	private TaskHandle Activate()
	{
		if (mIsNodeActive)
			throw new InvalidOperationException("Node is already active.");

		mIsNodeActive = true;
		return IncrementChildrenCounters();
	}

	private TaskHandle Deactivate()
	{
		if (!mIsNodeActive)
			throw new InvalidOperationException("Node is not active.");

		mIsNodeActive = false;
		return DecrementChildrenCounters();
	}
	
	private TaskHandle IncrementCounter()
	{
		// Throws when this node's own queue still has work pending.
		if (mTaskQueue.AreTasksPending())
			throw new InvalidOperationException("Cannot increment the counter of this node while an operation is pending on it.");

		TaskHandleGroup taskHandleGroup = new TaskHandleGroup(this.Domain);

		mCounter++;

		// The pause hook fires only on the transition from 0 to 1, so nested activations do not
		// pause the node again. Children are still incremented every time so that their counts
		// stay in step.
		if (mCounter == 1)
		{
			taskHandleGroup.Add(OnPause());
		}

		taskHandleGroup.Add(IncrementChildrenCounters());

		// The group is closed only after the hook's handle and all of the descendants' handles
		// have been added.
		taskHandleGroup.TerminateCreation();

		return taskHandleGroup;
	}

	private TaskHandle DecrementCounter()
	{
		if (mTaskQueue.AreTasksPending())
			throw new InvalidOperationException("Cannot decrement the counter of this node while an operation is pending on it.");

		TaskHandleGroup taskHandleGroup = new TaskHandleGroup(this.Domain);

		mCounter--;

		// The resume hook fires only when the last active ancestor is gone, that is, when the
		// counter goes from 1 to 0.
		if (mCounter == 0)
		{
			taskHandleGroup.Add(OnResume());
		}

		taskHandleGroup.Add(DecrementChildrenCounters());

		taskHandleGroup.TerminateCreation();

		return taskHandleGroup;
	}
	
	private TaskHandle IncrementChildrenCounters()
	{
		TaskHandleGroup taskHandleGroup = new TaskHandleGroup(this.Domain);

		foreach (PriorityNode childNode in mChildren)
		{
			taskHandleGroup.Add(childNode.IncrementCounter());
		}

		taskHandleGroup.TerminateCreation();
		return taskHandleGroup;
	}

	private TaskHandle DecrementChildrenCounters()
	{
		TaskHandleGroup taskHandleGroup = new TaskHandleGroup(this.Domain);

		foreach (PriorityNode childNode in mChildren)
		{
			taskHandleGroup.Add(childNode.DecrementCounter());
		}

		taskHandleGroup.TerminateCreation();
		return taskHandleGroup;
	}	
		
	/// <summary>
	/// Wraps Activate in a Task so that activation runs in order through the node's queue.
	/// </summary>
	private class ActivateNodeTask : Task
	{
		PriorityNode mOwner;

		public ActivateNodeTask(PriorityNode aOwner) : base(aOwner.Domain)
		{
			mOwner = aOwner;
		}

		protected override TaskHandle OnStart()
		{
			return mOwner.Activate();
		}
	}

	private class DeactivateNodeTask : Task
	{
		PriorityNode mOwner;

		public DeactivateNodeTask(PriorityNode aOwner) : base(aOwner.Domain)
		{
			mOwner = aOwner;
		}

		protected override TaskHandle OnStart()
		{
			return mOwner.Deactivate();
		}
	}

	private bool mIsNodeActive = false;
	/// <summary>
	/// The number of active ancestors; zero means the node is not paused.
	/// </summary>
	private uint mCounter;
	private TaskQueue mTaskQueue;
	private ActivateNodeTask mActivateNodeTask;
	private DeactivateNodeTask mDeactivateNodeTask;

	private System.Collections.Generic.List<PriorityNode> mChildren = new System.Collections.Generic.List<PriorityNode>();
}

} // namespace GameFlowSystem 
