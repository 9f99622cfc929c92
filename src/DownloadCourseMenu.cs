/*
 * Shows the progress of a course download, fades in the course image once it loads, and routes on
 * when LevelDownloader reports completion. Awake subscribes to OnDownloadCompleted and OnDestroy
 * removes it. After a success the destination depends on whether the map or main menu is alive. A
 * failure goes back the same way, or to the main menu. Cancelling asks the downloader to stop and
 * hides the button, and the completion event still does the routing.
 */
using UnityEngine;

public class DownloadCourseMenu : BaseMenu
{
	public UILabel TitleLable;
	public UILabel CourseNameLable;
	public UILabel DownloadingStatusLabel;
	public UILabel CancelLabel;
	public UIButtonMessage CancelButton;
	public CourseTextureSwitcher CourseTexture;
	private float _timeToFade;
	private bool _fadeCompleted;
	
	void Awake()
	{
		// Free some memory before to allocate more
		Resources.UnloadUnusedAssets();
		UnityService<LevelDownloader>.Instance.OnDownloadCompleted += DownloadCompleted;
		_timeToFade = 0f;
		_fadeCompleted = false;
		CancelLabel.text = Localization.instance.Get("id_common_cancel");
		// The downloader's course number is 1-based, while the texture index is 0-based.
		CourseTexture.SetCourseTexture("GUI/Texture/ScreenCourseSmall_", UnityService<LevelDownloader>.Instance.GetDownloadCourseNumber()-1,false,true,true);
		TitleLable.text = string.Format(Localization.instance.Get("id_bundle_downloadingCourse"));
		CourseNameLable.text = UnityService<LevelDownloader>.Instance.GetDownloadCourseName();
	}
	
	void OnDestroy()
	{
		UnityService<LevelDownloader>.Instance.OnDownloadCompleted -= DownloadCompleted;
	}
		
	protected override void Update()
	{
		DownloadingStatusLabel.text = UnitConvertor.ToPercentageString(UnityService<LevelDownloader>.Instance.GetAllDownloadProgress());
		if (CourseTexture.IsReady && !_fadeCompleted)
		{
			float fadeFactor = 3.0f;
			// Fade time grows three times as fast as real time, so the image reaches full strength
			// about a third of a second after it is ready.
			_timeToFade += Time.deltaTime * fadeFactor;
			float fadeStrength = Mathf.Lerp(0.0f, 1.0f, _timeToFade);
			// Lerp clamps at 1, so once full strength is reached the flag stops further fading.
			if (fadeStrength >= 1.0f)
				_fadeCompleted = true;
			
			CourseTexture.FadeCourseTexture(fadeStrength);
		}
	}
	
	private void DownloadCompleted(DownloadResult result)
	{
		if(result == DownloadResult.Succeeded)
		{
			if(MapMenu.Instance != null)
			{
				RequestBackTransition(GameFlowContextGroup.ContextID.Map);
			}
			else if(MainMenu.Instance != null && UnityService<GameFlowService>.Instance.GetPreviousContextUid(GameFlowContextGroup.kContextGroupID) == (uint)GameFlowContextGroup.ContextID.Main)
			{
				RequestContextTransition(GameFlowContextGroup.ContextID.Map, true);
			}
			else
			{
				RequestContextTransition(GameFlowContextGroup.ContextID.Loading, true);
			}
		}
		else
		{
			if(MapMenu.Instance != null)
			{
				RequestBackTransition(GameFlowContextGroup.ContextID.Map);
			}
			else if(MainMenu.Instance != null && UnityService<GameFlowService>.Instance.GetPreviousContextUid(GameFlowContextGroup.kContextGroupID) == (uint)GameFlowContextGroup.ContextID.Main)
			{
				RequestBackTransition(GameFlowContextGroup.ContextID.Main);
			}
			else
			{
				RequestBackTransition(GameFlowContextGroup.ContextID.Main, true);
			}
		}
	}

	protected override void OnAnimTweenInFinished()
	{
		base.OnAnimTweenInFinished();
		// The downloader is told that the screen transition has finished.
		UnityService<LevelDownloader>.Instance.NotifyContextChangeDone();
	}

	private void OnCancelSelected()
	{
		UnityService<LevelDownloader>.Instance.CancelDownload();
		// The button is hidden so cancel cannot be pressed twice. Leaving the screen waits for the
		// completion callback.
		CancelButton.gameObject.SetActive(false);
		CancelLabel.text = Localization.instance.Get("id_common_canceling");
	}
}
