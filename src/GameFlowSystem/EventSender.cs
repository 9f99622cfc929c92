/*
 * Calls each registered handler once per Run, using two lists that swap roles. Run first points
 * registration at the other list, so handlers added during the run wait for the next one, then
 * calls and clears the old list.
 */
using System.Collections.Generic;

namespace GameFlowSystem
{
	public class EventSender
	{
		private List<IEventHandler> mEventHandlerListA = new List<IEventHandler>();
		private List<IEventHandler> mEventHandlerListB = new List<IEventHandler>();
		private List<IEventHandler> mRegistrationList;
		
		// Constructor/methods

		public EventSender()
		{
			mRegistrationList = mEventHandlerListA;
		}
		
		public void Register(IEventHandler aEventHandler)
		{
			mRegistrationList.Add(aEventHandler);
		}
		
		public void Run()
		{
			List<IEventHandler> eventList = mRegistrationList;
			
			if (ReferenceEquals(mRegistrationList, mEventHandlerListA))
			{
				mRegistrationList = mEventHandlerListB;
			}
			else
			{
				mRegistrationList = mEventHandlerListA;
			}
			
			foreach (IEventHandler eventHandler in eventList)
			{
				eventHandler.OnProcessEvent();
			}

			eventList.Clear();
		}

		// Accessors
		
		public long EventCount
		{
			get
			{
				// Outside Run, only the registration list can hold entries, because the other was
				// cleared when it was processed.
				return mEventHandlerListA.Count + mEventHandlerListB.Count;
			}
		}
		
		// Subclasses
		
		public interface IEventHandler
		{
			void OnProcessEvent();
		}
	}
}
