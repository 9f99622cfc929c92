/*
 * Lets an object be registered with a RunnableList by Start and removed by Stop, so that the list
 * calls its Run once per frame. The list must be set before Start, and it cannot be changed while
 * the object is running.
 */
namespace GameFlowSystem
{

public abstract class Runnable
{

	protected Runnable() 
	{
	}

	public void Start()
	{
		if (mIsRunning)
			throw new System.InvalidOperationException("Object is already running.");

		if (mRunnableList == null)
			throw new System.InvalidOperationException("The RunnableList property was not set.");

		// The list queues the object as new, so its first Run happens on the next RunnableList.Run
		// call rather than on the current one.
		mRunnableList.Add(this);
		mIsRunning = true;
	}

	public void Stop()
	{
		if (!mIsRunning)
			throw new System.InvalidOperationException("Object is not running.");

		mRunnableList.Remove(this);
		mIsRunning = false;
	}

	public RunnableList RunnableList
	{
		get { return mRunnableList; }

		set 
		{
			if (mIsRunning)
				throw new System.InvalidOperationException("Cannot set this property when the object is running.");

			mRunnableList = value; 
		}
	}

	public bool IsRunning
	{
		get { return mIsRunning; }
	}

	public abstract void Run();

	private RunnableList mRunnableList = null;
	private bool mIsRunning = false;
}

} // namespace GameFlowSystem
