using System.Collections.Generic;

/// <summary>
/// The loading steps that were completed at least once on this device, so analytics can tell a
/// first completion from later ones.
/// </summary>
public class LoadingStatistics
{
	/// <summary>
	/// The steps of the game's loading, in order.
	/// </summary>
	public enum LoadingSteps
	{
		L10_DownloadAssets,
		L20_StartRevisionCheck,
		L30_CheckCompatibleAndAuthenticatePlayer,
		L40_DetectDeviceGeneration,
		L60_LoadFTUE,
		L70_LoadMap,
		ShowLoadingTooSlowPopup
	}

	public List<LoadingSteps> StepsCompletedOnce = new List<LoadingSteps>();

	/// <summary>
	/// Gives loaded statistics without the step list an empty one.
	/// </summary>
	public void Init()
	{
		if (StepsCompletedOnce == null)
		{
			StepsCompletedOnce = new List<LoadingSteps>();
		}
	}

	public bool IsLoadingStepCompletedOnce(LoadingSteps step)
	{
		return StepsCompletedOnce.Contains(step);
	}

	public void SetLoadingStepCompletedOnce(LoadingSteps step)
	{
		if (!StepsCompletedOnce.Contains(step))
		{
			StepsCompletedOnce.Add(step);
		}
	}
}
