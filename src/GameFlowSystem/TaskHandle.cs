/*
 * Carries a task status that starts as eActive and can change once, to eDone or eFailed. Handlers
 * are notified through the domain's EventSender rather than from inside SetStatus. Handlers added
 * while the handle is active wait for the status change. Handlers added after it has finished go
 * to a pending list and cause a notification to be scheduled.
 */
namespace GameFlowSystem
{
using System;
using System.Collections.Generic;

public class TaskHandle
{
	public interface IEventHandler
	{
		void OnTaskStatusChanged(TaskHandle aTask);
	}

	public enum Status
	{
		eActive,
		eDone,
		eFailed
	}

	/// <summary>
	/// Passing a status other than eActive creates a handle that has already finished.
	/// </summary>
	public TaskHandle(Domain aDomain, Status aStatus = Status.eActive)
	{
		mDomain = aDomain;
		mEventHandlerNotifier = new EventHandlerNotifier(this);
		mStatus = aStatus;
	}
	
	public void AddEventHandler(IEventHandler aEventHandler)
	{
		if (HasEventHandler(aEventHandler))
		{
			// Duplicates are detected by reference across both lists.
			throw new ArgumentException("Already an event handler of this object", "aEventHandler");
		}

		if (mStatus == Status.eActive)
		{
			mEventHandlerList.Add(aEventHandler);
		}
		else
		{
			mPendingEventHandlerList.Add(aEventHandler);
			RegisterNotificationEvent();
		}
	}
	
	public Status TaskStatus
	{
		get { return mStatus; }
	}

	public bool IsDone
	{
		get { return (mStatus == Status.eDone); }
	}

	public Domain Domain
	{
		get { return mDomain; }
	}

	protected void SetDone()
	{
		SetStatus(Status.eDone);
	}

	protected void SetFailed()
	{
		SetStatus(Status.eFailed);
	}

	private void SetStatus(Status aStatus)
	{
		// Only one transition is allowed, so a second SetDone or SetFailed throws.
		if (mStatus != Status.eActive)
			throw new InvalidOperationException("Task is not active.");

		mStatus = aStatus;
		RegisterNotificationEvent();
	}

	private void NotifyEventHandlers()
	{
		if (mPendingEventHandlerList.Count > 0)
		{
			// The pending list is merged so that handlers added after completion are called too.
			mEventHandlerList.AddRange(mPendingEventHandlerList);
			mPendingEventHandlerList.Clear();
		}

		foreach (IEventHandler eventHandler in mEventHandlerList)
		{
			eventHandler.OnTaskStatusChanged(this);
		}

		// Clearing the list means each handler is called at most once, and any later notification
		// event finds nothing to do.
		mEventHandlerList.Clear();
	}

	private bool HasEventHandler(IEventHandler aEventHandler)
	{
		return mEventHandlerList.Exists(delegate(IEventHandler eventHandler) { return ReferenceEquals(eventHandler, aEventHandler); }) || 
			mPendingEventHandlerList.Exists(delegate(IEventHandler eventHandler) { return ReferenceEquals(eventHandler, aEventHandler); });
	}

	private void RegisterNotificationEvent()
	{
		// No event is registered while there are no handlers; a handler added later registers the
		// event itself in AddEventHandler.
		if (mEventHandlerList.Count > 0 || mPendingEventHandlerList.Count > 0)
		{
			this.Domain.EventSender.Register(mEventHandlerNotifier);
		}
	}

	private class EventHandlerNotifier : EventSender.IEventHandler
	{
		public EventHandlerNotifier(TaskHandle aOwner)
		{
			mOwner = aOwner;
		}

		public void OnProcessEvent()
		{
			mOwner.NotifyEventHandlers();
		}

		TaskHandle mOwner;
	}

	private Status mStatus;
	private List<IEventHandler> mEventHandlerList = new List<IEventHandler>();
	private List<IEventHandler> mPendingEventHandlerList = new List<IEventHandler>();
	private EventHandlerNotifier mEventHandlerNotifier;
	private Domain mDomain;
}

} // namespace GameFlowSystem 
