/*
 * Calls Run on every registered Runnable once per Run call and stores the frame duration for them
 * to read. Additions wait in a pending list that is merged at the start of the next Run. Removals
 * only null the entry, and the list is compacted on the next Run. As a result, the list being
 * iterated is never resized by Runnables that start or stop during a frame.
 */
namespace GameFlowSystem
{
using System;
using System.Collections.Generic;

public class RunnableList
{
	public RunnableList() 
	{
	}

	public void Run(float aFrameDuration)
	{
		// Guards against a Runnable calling Run from inside its own Run.
		if (mIsRunning)
			throw new InvalidOperationException("The RunnableList.Run() method was called recursively.");

		mIsRunning = true;

		mFrameDuration = aFrameDuration;

		// copy new elements in main list
		if (mNewRunnableList.Count > 0)
		{
			// The merge happens before compaction, so pending entries that were nulled before they
			// ever ran are removed too.
			mMainRunnableList.AddRange(mNewRunnableList);
			mNewRunnableList.Clear();
		}

		// check if any element in the main list has been removed
		// if so, remove the null pointers from the main list
		if (mNullPointerCount > 0)
		{
			mMainRunnableList.RemoveAll(delegate(Runnable runnable) { return runnable == null; });
			mNullPointerCount = 0;
		}

		RunList(mMainRunnableList);
	
		mIsRunning = false;
	}

	public float FrameDuration
	{
		get { return mFrameDuration; }
	}

	internal void Add(Runnable aRunnable) 
	{
		mNewRunnableList.Add(aRunnable);
	}
	
	internal void Remove(Runnable aRunnable) 
	{
		// Searches the main list first and falls back to the pending list.
		int index = mMainRunnableList.FindIndex(delegate(Runnable runnable) { return object.ReferenceEquals(runnable, aRunnable); });

		if (index > -1)
		{
			mMainRunnableList[index] = null;
		}
		else
		{
			index = mNewRunnableList.FindIndex(delegate(Runnable runnable) { return object.ReferenceEquals(runnable, aRunnable); });

			if (index > -1)
			{
				mNewRunnableList[index] = null;
			}
			else
			{
				// ignore if not found
			}
		}

		// The count is raised even when nothing was found, which at worst causes a RemoveAll pass
		// that removes nothing.
		mNullPointerCount ++;
	}
	
	private void RunList(List<Runnable> aRunnableList)
	{
		for (int Node = 0; Node < aRunnableList.Count; Node++)
		{
			Runnable runnable = aRunnableList[Node];

			// Skips slots nulled by Remove during this frame.
			if (runnable != null)
				runnable.Run();
		}
	}	
	
	
	private bool mIsRunning = false;
	private List<Runnable> mMainRunnableList = new List<Runnable>();
	private List<Runnable> mNewRunnableList = new List<Runnable>();
	private uint mNullPointerCount = 0;
	private float mFrameDuration;
}

} // namespace GameFlowSystem
