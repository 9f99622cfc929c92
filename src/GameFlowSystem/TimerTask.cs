/*
 * Task that completes after a set time: starting resets the countdown and returns a new active
 * handle, and each unpaused Run subtracts the frame duration. Example: 1.0 with 0.4-second frames
 * reaches -0.2 and completes on the third run.
 */
namespace GameFlowSystem
{
	public class TimerTask : Task
	{
		private MasterTaskHandle mMasterHandle;
		private float mTimerValue;
		private float mTimeLeft;
		
		public TimerTask(float aTimerValue, Domain aDomain) : base(aDomain)
		{
			mTimerValue = aTimerValue;
		}
		
		protected override TaskHandle OnStart()
		{
			mTimeLeft = mTimerValue;
			mMasterHandle = new MasterTaskHandle(Domain);
			return mMasterHandle;
		}
		
		protected override void Run()
		{
			if (!IsPaused)
			{
				mTimeLeft -= Domain.FrameDuration;
				
				if (mTimeLeft <= 0f)
				{
					mMasterHandle.TerminateTask();
				}
			}
		}
	}
}
