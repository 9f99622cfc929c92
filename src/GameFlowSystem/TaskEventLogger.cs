/*
 * Task event handler that logs one line per start, termination, pause and resume event through its
 * log system. Each callback formats the task's Name with the event name.
 */
namespace GameFlowSystem
{
	public class TaskEventLogger : Task.IClassEventHandler
	{
		private ILogSystem mLogSystem;

		public TaskEventLogger(ILogSystem aLogSystem = null)
		{
			LogSystem = aLogSystem;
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
		public void OnStart(Task aObject)
		{
			// For a task named Timer this logs [Task::Event]->["Timer"::"OnStart"].
			mLogSystem.Log(string.Format("[Task::Event]->[\"{0}\"::\"OnStart\"]",
				aObject.Name));
		}

		public void OnTerminated(Task aObject)
		{
			mLogSystem.Log(string.Format("[Task::Event]->[\"{0}\"::\"OnTerminated\"]",
				aObject.Name));
		}

		public void OnPause(Task aObject)
		{
			mLogSystem.Log(string.Format("[Task::Event]->[\"{0}\"::\"OnPause\"]",
				aObject.Name));
		}

		public void OnResume(Task aObject)
		{
			mLogSystem.Log(string.Format("[Task::Event]->[\"{0}\"::\"OnResume\"]",
				aObject.Name));
		}
	}
}
