/*
 * Task handle that starts active and is completed by hand: done by default, failed when false is
 * passed.
 */
namespace GameFlowSystem
{
	public class MasterTaskHandle : TaskHandle
	{
		public MasterTaskHandle(Domain aDomain) :
			base(aDomain, TaskHandle.Status.eActive)
		{
		}

		public void TerminateTask(bool aSuccess = true)
		{
			if (aSuccess)
			{
				SetDone();
			}
			else
			{
				SetFailed();
			}
		}
	}
}
