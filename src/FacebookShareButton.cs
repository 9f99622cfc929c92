/*
 * Shows a Facebook share button for a golf game and runs the share when it is pressed. Unity
 * lifecycle hooks and the public activation methods decide from login state, game mode and hole
 * score whether the button is visible. A click locks the button, checks in a coroutine that
 * Facebook can be reached, and then branches on the current game-flow context. In the golfer menu
 * it asks for consent, captures a screenshot, uploads it to the user's photos and opens a feed
 * dialog. In daily and tally contexts it fills the private OpenGraphCustomData holder, checks or
 * requests publish_actions permission, and posts an Open Graph action chosen by the holder's type.
 * The holder is shared between PostToFb and the Publish methods, and it is cleared in Awake and in
 * OnShareFacebookClickSuccess.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using MiniJSON;
using Facebook;

using WWWPlayer;

/// <summary>
/// Facebook share button.
/// </summary>
public class FacebookShareButton : MonoBehaviour
{
	//Constant
	private const string kTag = "FBS";
	private const string kFacebookUrl = "http://www.facebook.com/dialog/feed";
	
	/// <summary>
	/// These are localization keys, not literal text. PostToFbFeed passes kFbPostUrl, kLinkName and
	/// KDefaultPictureUrl through Localization.instance.Get to get the link, title and picture of
	/// the fallback feed post.
	/// </summary>
	private const string kFbPostUrl = "id_fb_share_url_google";
	private const string kLinkName = "id_fb_link_name";
	private const string KDefaultPictureUrl = "id_fb_share_picture";
	
	/// <summary>
	/// Format string for the link of an uploaded photo. PostToFbFeed puts the id returned by the
	/// me/photos upload into {0}.
	/// </summary>
	private const string kFbPictureUrl = "https://www.facebook.com/photo.php?fbid={0}";
	private const string kDescpription = "id_fb_share_description";
	/// <summary>
	/// Localization key for the caption of the photo feed post in PostToFbFeed.
	/// </summary>
	private const string kCaption = "id_fb_share_caption";
	
	/// <summary>
	/// Inspector setting. Only Complete is tested, in the Versus/Replay branch of PostToFb, where
	/// it and a finished match together select the ONE_ON_ONE_COMPLETE share instead of per-hole
	/// progress.
	/// </summary>
	public enum DataType
	{
		None,
		Partial,
		Complete
	}
	
	public static bool EndOfHole {get;set;}
	/// <summary>
	/// Static, so it outlives any one button instance. The fallback branch of PostToFbFeed resets
	/// it to empty after opening the feed dialog.
	/// </summary>
	public static string OpponentName {get;set;}
	
	/// <summary>
	/// Seconds that TakeScreenshotEnum waits after switching the main menu into screenshot mode and
	/// before reading pixels.
	/// </summary>
	public float DelayPicture;
	
	/// <summary>
	/// The label and collider are toggled together. A click shows the in-progress text and disables
	/// the collider so a second share cannot start, and the failure and refusal paths restore the
	/// share text and re-enable it.
	/// </summary>
	public UILabel BtnLabel;
	public Collider BtnCollider;
	
	public UILabel DescriptionTextButton;
	/// <summary>
	/// An empty id hides DescriptionTextButton in Awake. Any other value is looked up in
	/// Localization and shown.
	/// </summary>
	public string DescriptionTextId;
	public DataType ShareDataType;
	
	/// <summary>
	/// Written by OnApplicationPause and true while the application is paused.
	/// </summary>
	private bool HasLeftApp {get; set;}
	/// <summary>
	/// Read by OnPermissionsReceived to decide whether a permission result should resume a share.
	/// PostToFb and OnPermissionsReceived both clear it.
	/// </summary>
	private bool IsTryingToPost {get; set;}
	/// <summary>
	/// When non-empty, it replaces the localized link name as the title of the fallback feed post.
	/// PostToFbFeed then clears it.
	/// </summary>
	private static string Msg {get;set;}
	
	/// <summary>
	/// The reachability probe request is kept in a field so the coroutine CheckIfFbIsUpEnum can
	/// read its error after it completes. Each call to CheckIfFbIsUp replaces it.
	/// </summary>
	private static WWW wwwFb = null;
	
	/// <summary>
	/// Share payload built by PostToFb and read by the PublishHighscore methods after the
	/// asynchronous permission check. Null means there is nothing to publish, and PublishHighscore
	/// then sends nothing.
	/// </summary>
	private OpenGraphCustomData _openGraphCustomData = null;
	
	/// <summary>
	/// Flat holder for every Open Graph share variant. Each type reads only some of the fields, and
	/// the others keep the constructor defaults of empty strings and zero.
	/// </summary>
	private class OpenGraphCustomData
	{
		/// <summary>
		/// Each value maps to exactly one Publish method in the PublishHighscore switch.
		/// </summary>
		public enum OpenGraphCustomDataType
		{
			CAREER,
			DAILY_PROGRESS,
			DAILY_COMPLETE,
			ONE_ON_ONE_PROGRESS,
			ONE_ON_ONE_COMPLETE
		}
		
		public OpenGraphCustomDataType Type;
		public string PlayerName;
		public string HighscoreDescription;
		public int HoleNumber;
		public string CourseName;
		
		public string Day;
		public string HoleDescription;
		
		public string HighscoreNumber;
		
		public string OpponentPlayerName;
		public int Reward;
		public string GameVsType;
		
		/// <summary>
		/// Every parameter after playerName is optional, so callers pass by name only what their
		/// type needs. For example, DAILY_COMPLETE passes just day and highscoreNumber.
		/// </summary>
		public OpenGraphCustomData(OpenGraphCustomDataType type, string playerName, string highscoreDescription = "", int holeNumber = 0, string courseName = "", 
			string day = "", string holeDescription = "", string highscoreNumber = "", string opponentPlayerName = "", int reward = 0, string gameVsType = "")
		{
			Type = type;
			PlayerName = playerName;
			HighscoreDescription = highscoreDescription;
			HoleNumber = holeNumber;
			CourseName = courseName;
			Day = day;
			HoleDescription = holeDescription;
			HighscoreNumber = highscoreNumber;
			OpponentPlayerName = opponentPlayerName;
			Reward = reward;
			GameVsType = gameVsType;
		}
	}
	
	#region Unity Callback
	/// <summary>
	/// Shows the optional description label only when a localization id is set, and hides it when
	/// the id is empty. It also clears any share payload. DescriptionTextId is read through Length,
	/// so it must be non-null whenever the label is assigned.
	/// </summary>
	void Awake()
	{                            
		if(DescriptionTextButton != null)
		{
			if(DescriptionTextId.Length > 0)
			{
				DescriptionTextButton.text = Localization.instance.Get(DescriptionTextId);
				DescriptionTextButton.enabled = true;
			}
			else
			{
				DescriptionTextButton.enabled = false;
			}
		}
		
		ResetOpenGraphCustomData();
	}
	
	/// <summary>
	/// Removes the handlers that EnableFacebookSharedButton adds, so the manager's events no longer
	/// call into a destroyed button.
	/// </summary>
	void OnDestroy()
	{
		FacebookManager.Instance.OnPermissionsReceived -= OnPermissionsReceived;
		FacebookManager.Instance.OnLogoutCompleted -= OnLogout;
	}
	
	void OnApplicationPause(bool paused)
	{
		HasLeftApp = paused;
	}
	#endregion
	
	#region Public Method

	/// <summary>
	/// Hides the button when the user is logged out; otherwise it fully enables it through
	/// EnableFacebookSharedButton.
	/// </summary>
	public void RefreshButton()
	{
		if(!FacebookManager.Instance.IsLoggedIn())
		{
			gameObject.SetActive(false);
		}
		else
		{
			EnableFacebookSharedButton();
		}
	}
	
	/// <summary>
	/// Resets the label to the idle share text, then shows and arms the button. It subscribes to
	/// the permission and logout events. When the user is logged in without publish rights, it asks
	/// the manager for the permission list, and the answer arrives in OnPermissionsReceived.
	/// </summary>
	public void EnableFacebookSharedButton()
	{
		BtnLabel.text = Localization.instance.Get("id_fb_share");
		gameObject.SetActive(true);
		BtnCollider.enabled = true;

		FacebookManager.Instance.OnPermissionsReceived += OnPermissionsReceived;
		FacebookManager.Instance.OnLogoutCompleted += OnLogout;
		
		if(FacebookManager.Instance.IsLoggedIn() && !FacebookManager.Instance.CanPublish)
		{
			FacebookManager.Instance.RequestPermissionsList();
		}
	}
	
	/// <summary>
	/// Rule for the tally screen in career and daily play: the button appears only when the user is
	/// logged in, the mode is SinglePlayer or Daily, and the hole score is par or better. Every
	/// other case hides it.
	/// </summary>
	public void ActivateSharedButtonOnTallyForCareerOrDaily()
	{
		if(!FacebookManager.Instance.IsLoggedIn())
		{
			gameObject.SetActive(false);
		}
		else
		{
			if(UnityService<TransientDataManager>.Instance.CurrentGameMode == TransientDataManager.GameMode.SinglePlayer)
			{
				if(IsScoreBetterOrEqualThenPar())
				{
					EnableFacebookSharedButton();
				}
				else
				{
					gameObject.SetActive(false);
				}
			}
			else if(UnityService<TransientDataManager>.Instance.CurrentGameMode == TransientDataManager.GameMode.Daily)
			{
				if(IsScoreBetterOrEqualThenPar())
				{
					EnableFacebookSharedButton();
				}
				else
				{
					gameObject.SetActive(false);
				}
			}
			else
			{
				gameObject.SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// While the match is in progress (isCompleted false), a par-or-better hole shows the button,
	/// except in Replay mode. Once the match is completed, only a won match shows it.
	/// </summary>
	public void ActivateSharedButtonOnTallyForVersus(bool isCompleted)
	{
		if(!FacebookManager.Instance.IsLoggedIn())
		{
			gameObject.SetActive(false);
		}
		else
		{
			if(!isCompleted)
			{
				if(IsScoreBetterOrEqualThenPar() && UnityService<TransientDataManager>.Instance.CurrentGameMode != TransientDataManager.GameMode.Replay)
				{
					EnableFacebookSharedButton();
				}
				else
				{
					gameObject.SetActive(false);
				}
			}
			else
			{
				if(IsPlayerWinVersusGame())
				{
					EnableFacebookSharedButton();
				}
				else
				{
					gameObject.SetActive(false);
				}
			}
		}
	}
	
	/// <summary>
	/// Shows the button once per beaten daily highscore, because the flag is consumed (set false)
	/// before enabling. Unlike the other activators, it leaves the active state unchanged when the
	/// user is logged in but not in Daily mode or has no new highscore.
	/// </summary>
	public void ActivateSharedButtonInDailyMenu()
	{
		if(!FacebookManager.Instance.IsLoggedIn())
		{
			gameObject.SetActive(false);
		}
		else
		{
			if(UnityService<TransientDataManager>.Instance.CurrentGameMode == TransientDataManager.GameMode.Daily)
			{
				if(UnityService<TransientDataManager>.Instance.BeatPreviousDailyHighscore)
				{
					UnityService<TransientDataManager>.Instance.BeatPreviousDailyHighscore = false;
					EnableFacebookSharedButton();
				}
			}
		}
	}
	
	#endregion

	#region Checkings
	
	/// <summary>
	/// Par or better means one of the five listed results. Any other FinalScoreForLevel value falls
	/// through the switch and yields false.
	/// </summary>
	private bool IsScoreBetterOrEqualThenPar()
	{
		bool isBetterOrEqualThenPar = false;
		switch(UnityService<ScoreManager>.Instance.FinalScoreForLevel)
		{
		case ScoreManager.Score.HoleInOne:
		case ScoreManager.Score.Albatross:
		case ScoreManager.Score.Eagle:
		case ScoreManager.Score.Birdie:
		case ScoreManager.Score.Par:
			isBetterOrEqualThenPar = true;
			break;
		}
		return isBetterOrEqualThenPar;
	}

	/// <summary>
	/// A match counts as finished when it has an id and GetNextLevelToPlay returns -1 for both the
	/// logged-in user and the opponent. Only then is the winning state requested, and only Winning
	/// returns true.
	/// </summary>
	private bool IsPlayerWinVersusGame()
	{
		WWWPlayer.TurnBasedMatch turnBasedMatch = UnityService<TurnBasedMatchManager>.Instance.CurrentTurnBasedMatch;
		if (!string.IsNullOrEmpty(turnBasedMatch.Id) && UnityService<TurnBasedMatchManager>.Instance.GetNextLevelToPlay(turnBasedMatch.Id, WWWCache.Instance.LoginUserId) == -1
			&& UnityService<TurnBasedMatchManager>.Instance.GetNextLevelToPlay(turnBasedMatch.Id, turnBasedMatch.GetOpponentPlayerId()) == -1)
		{
			// The match is completed;
			TurnBasedMatchManager.TurnBasedMatchWinning winning = UnityService<TurnBasedMatchManager>.Instance.GetWinningOrLosing(turnBasedMatch.Id);
			if(winning == TurnBasedMatchManager.TurnBasedMatchWinning.Winning)
			{
				return true;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Uses the same completion test as IsPlayerWinVersusGame, without the winner check.
	/// </summary>
	private bool IsVersusGameCompleted()
	{
		WWWPlayer.TurnBasedMatch turnBasedMatch = UnityService<TurnBasedMatchManager>.Instance.CurrentTurnBasedMatch;
		if (!string.IsNullOrEmpty(turnBasedMatch.Id) && UnityService<TurnBasedMatchManager>.Instance.GetNextLevelToPlay(turnBasedMatch.Id, WWWCache.Instance.LoginUserId) == -1
			&& UnityService<TurnBasedMatchManager>.Instance.GetNextLevelToPlay(turnBasedMatch.Id, turnBasedMatch.GetOpponentPlayerId()) == -1)
		{
			return true;
		}
		
		return false;
	}
	
	#endregion
	
	#region Facebook Callbacks
	/// <summary>
	/// Resumes a pending share by calling OnFbShareClicked again only when the request succeeded
	/// and a post was being attempted. The pending flag is cleared in both branches.
	/// </summary>
	private void OnPermissionsReceived(bool successful)
	{
		if(successful && IsTryingToPost)
		{
			IsTryingToPost = false;
			OnFbShareClicked();
		}
		else
		{
			IsTryingToPost = false;
		}
	}

	private void OnLogout()
    {
    }
    #endregion
	
	#region OnFbShareClicked
	/// <summary>
	/// Entry point for the button click. It locks the button with in-progress text and starts the
	/// reachability probe; the flow then continues asynchronously in CheckIfFbIsUpEnum.
	/// </summary>
	public void OnFbShareClicked()
	{		
		BtnLabel.text = Localization.instance.Get("id_fb_share_inprogress");
		BtnCollider.enabled = false;

		//Check if server up
		CheckIfFbIsUp();
	}

	private void CheckIfFbIsUp()
	{
		wwwFb = new WWW("https://www.facebook.com/");
		StartCoroutine(CheckIfFbIsUpEnum());
	}

	/// <summary>
	/// Yields until the probe request finishes. Any error shows the offline popup and re-arms the
	/// button; otherwise PostToFb runs.
	/// </summary>
	IEnumerator CheckIfFbIsUpEnum()
	{
		yield return wwwFb;
	
		if(wwwFb.error != null)
		{
			MessagePopup.Instance.Show(Localization.instance.Get("id_daily_error_getting_result_offline"), 
	                    Localization.instance.Get("id_common_ok"), null, Localization.instance.Get("id_error_Title"), false);
			
			BtnLabel.text = Localization.instance.Get("id_fb_share");
			BtnCollider.enabled = true;
		}
		else
		{
			PostToFb();
		}
	}

	/// <summary>
	/// Builds the share for the current game-flow context. In MyGolfer it takes the screenshot path
	/// when publish rights are held. In DailyMain and Tally it fills _openGraphCustomData and hands
	/// over to CheckForPermission, with OnShareFacebookClickSuccess as the result handler.
	/// </summary>
	private void PostToFb()
	{
		if(FB.IsLoggedIn)
		{
			GameFlowContextGroup.ContextID currentContext = UnityService<GameFlowService>.Instance.GetCurrentContext(0u);
			switch(currentContext)
			{
			case GameFlowContextGroup.ContextID.MyGolfer:
	            if(FacebookManager.Instance.CanPublish)
	            {
	                CheckIfAllowedToUploadPictureToFb();
	            }
	            else
	            {
					// Without publish rights, the golfer path shows a popup whose only button
					// hides it.
					MessagePopup.Instance.Show(Localization.instance.Get("id_fb_missing_permission"),
					                           Localization.instance.Get("id_common_ok"),
	                                           (int button, string text) =>
	                                           {
	                                                MessagePopup.Instance.Hide();
	                                           },
	                                           Localization.instance.Get("id_error_Title"), false);
	            }
				
				break;
				
			case GameFlowContextGroup.ContextID.DailyMain:
			{
				// A positive daily total gets an explicit plus sign: 3 becomes "+3". A value of -2
				// stays "-2" and 0 stays "0", because ToString already supplies the minus.
				string score = string.Empty;
				Daily currentDaily = UnityService<DailyManager>.Instance.CurrentDaily;
				if(currentDaily.CurrentPlayerScore > 0)
				{
					score = "+" + currentDaily.CurrentPlayerScore.ToString();
				}
				else
				{
					score = currentDaily.CurrentPlayerScore.ToString();
				}
				
				 // Only the first space-separated word of the player name is shared. A name with
				 // no spaces is used whole, since Split always returns at least one element.
				 _openGraphCustomData = new OpenGraphCustomData(OpenGraphCustomData.OpenGraphCustomDataType.DAILY_COMPLETE,
				                                                UnityService<PersistentManager>.Instance.Players.ActivePlayer.Name.Split(new char[]{ ' ' })[0],
				                                                day:UnityService<DailyManager>.Instance.GetFBSharedCurrentDailyDayName(),
				                                                highscoreNumber: score);
				 CheckForPermission(OnShareFacebookClickSuccess);
			}
				
				break;
			case GameFlowContextGroup.ContextID.Tally:
			{
				string finalScoreDescription = GetFinalScoreDescription();
				switch(UnityService<TransientDataManager>.Instance.CurrentGameMode)
				{
				case TransientDataManager.GameMode.SinglePlayer:
				{
					// CurrentCourseIndex counts from zero, while GetCourseDescription expects 1 to
					// 8, hence the +1; index 0 becomes course 1.
					int courseIndex = UnityService<TransientDataManager>.Instance.CurrentCourseIndex + 1;
					_openGraphCustomData = new OpenGraphCustomData(OpenGraphCustomData.OpenGraphCustomDataType.CAREER,
						                                            UnityService<PersistentManager>.Instance.Players.ActivePlayer.Name.Split(new char[]{ ' ' })[0], // Remove the last name playerName
						                                            finalScoreDescription,
						                                            UnityService<TransientDataManager>.Instance.CurrentLevelInfo.GetDisplayIndexForCurrentHole(),
						                                            GetCourseDescription(courseIndex));
					CheckForPermission(OnShareFacebookClickSuccess);
				}
					break;
				
				case TransientDataManager.GameMode.Daily:
				{
					// The number of levels played in the current daily is used as the hole
					// position and mapped to its ordinal text.
					string holeDescription = GetFBSharedCurrentHoleDescription(UnityService<DailyManager>.Instance.CurrentDaily.GetLevelPlayedCount());
					_openGraphCustomData = new OpenGraphCustomData(OpenGraphCustomData.OpenGraphCustomDataType.DAILY_PROGRESS,
						                                            UnityService<PersistentManager>.Instance.Players.ActivePlayer.Name.Split(new char[]{ ' ' })[0],
						                                            finalScoreDescription, day:UnityService<DailyManager>.Instance.GetFBSharedCurrentDailyDayName(),
						                                            holeDescription:holeDescription);
					CheckForPermission(OnShareFacebookClickSuccess);
				}
					break;
				
				case TransientDataManager.GameMode.Versus:
				case TransientDataManager.GameMode.Replay:
				{
					WWWPlayer.TurnBasedMatch turnBasedMatch = UnityService<TurnBasedMatchManager>.Instance.CurrentTurnBasedMatch;
					// With a Complete setting and a finished match, the button posts the match
					// result. Any other setting, or an unfinished match, posts progress for the
					// hole just played.
					if(ShareDataType == DataType.Complete && IsVersusGameCompleted())
					{
						_openGraphCustomData = new OpenGraphCustomData(OpenGraphCustomData.OpenGraphCustomDataType.ONE_ON_ONE_COMPLETE,
						                                               UnityService<PersistentManager>.Instance.Players.ActivePlayer.Name.Split(new char[]{ ' ' })[0],
						                                               opponentPlayerName: UnityService<TransientDataManager>.Instance.CurrentOpponentName.Split(new char[]{ ' ' })[0],
						                                               reward: UnityService<TransientDataManager>.Instance.CurrentBettingReward);
						                                               
						// The reward and opponent name are copied into the payload and then
						// cleared in TransientDataManager, so a later share does not reuse them.
						UnityService<TransientDataManager>.Instance.CurrentBettingReward = 0;
						UnityService<TransientDataManager>.Instance.CurrentOpponentName = string.Empty;
					}
					else
					{
						WWWPlayer.TurnBasedMatchCreationData customData = UnityService<TurnBasedMatchManager>.Instance.CurrentTurnBasedMatch.CustomData;
						// The hole ordinal comes from the level's position within the match, not
						// from its level number.
						int levelOrderInMatch = turnBasedMatch.GetLevelOrderInMatch(UnityService<TransientDataManager>.Instance.CurrentLevelInfo.LevelNumber);
						string holeDescription = GetFBSharedCurrentHoleDescription(levelOrderInMatch);
						string gameVsType = ConfigPattern<VersusGameDataSettings, VersusGameSettings>.Instance.GetNameForGameType(customData.GameTypeId);
						
						_openGraphCustomData = new OpenGraphCustomData(OpenGraphCustomData.OpenGraphCustomDataType.ONE_ON_ONE_PROGRESS,
						                                               UnityService<PersistentManager>.Instance.Players.ActivePlayer.Name.Split(new char[]{ ' ' })[0],
						                                               finalScoreDescription,
						                                               holeDescription: holeDescription,
						                                               gameVsType: gameVsType);
					}
					CheckForPermission(OnShareFacebookClickSuccess);
				}
					break;
				}
			}
				break;
			}
			
			// Clears the pending flag once the share has been dispatched, so a later permission
			// callback does not restart it.
			IsTryingToPost = false;
		}
	}

	/// <summary>
	/// Maps a course number from 1 to 8 to its localized share name. Any other number returns a
	/// fixed English fallback instead of a key lookup.
	/// </summary>
	private string GetCourseDescription(int courseIndex)
	{
		switch(courseIndex)
		{
		case 1: return Localization.instance.Get("id_fb_shared_course_name1");
		case 2: return Localization.instance.Get("id_fb_shared_course_name2");
		case 3: return Localization.instance.Get("id_fb_shared_course_name3");
		case 4: return Localization.instance.Get("id_fb_shared_course_name4");
		case 5: return Localization.instance.Get("id_fb_shared_course_name5");
		case 6: return Localization.instance.Get("id_fb_shared_course_name6");
		case 7: return Localization.instance.Get("id_fb_shared_course_name7");
		case 8: return Localization.instance.Get("id_fb_shared_course_name8");
		default: return "Unknown Course name";
		}
	}

	/// <summary>
	/// Covers the same five results as IsScoreBetterOrEqualThenPar. Any other score yields a fixed
	/// English fallback.
	/// </summary>
	private string GetFinalScoreDescription()
	{
		switch(UnityService<ScoreManager>.Instance.FinalScoreForLevel)
		{
		case ScoreManager.Score.HoleInOne: return Localization.instance.Get("id_fb_share_hole_in_1");
		case ScoreManager.Score.Albatross: return Localization.instance.Get("id_fb_share_albatross");
		case ScoreManager.Score.Eagle: return Localization.instance.Get("id_fb_share_eagle");
		case ScoreManager.Score.Birdie: return Localization.instance.Get("id_fb_share_birdie");
		case ScoreManager.Score.Par: return Localization.instance.Get("id_fb_share_par");
		default: return "Unknown result";
		}
	}

	/// <summary>
	/// Maps a hole position from 1 to 18 to its localized ordinal text, for example 3 to the
	/// third-hole key. Values outside that range return a fixed English fallback.
	/// </summary>
	public string GetFBSharedCurrentHoleDescription(int levelIndex)
	{
		switch(levelIndex)
		{
		case 1: return Localization.instance.Get("id_fb_share_first_hole");
		case 2: return Localization.instance.Get("id_fb_share_second_hole");
		case 3: return Localization.instance.Get("id_fb_share_third_hole");
		case 4: return Localization.instance.Get("id_fb_share_fourth_hole");
		case 5: return Localization.instance.Get("id_fb_share_fifth_hole");
		case 6: return Localization.instance.Get("id_fb_share_sixth_hole");
		case 7: return Localization.instance.Get("id_fb_share_seventh_hole");
		case 8: return Localization.instance.Get("id_fb_share_eighth_hole");
		case 9: return Localization.instance.Get("id_fb_share_ninth_hole");
		case 10: return Localization.instance.Get("id_fb_share_tenth_hole");
		case 11: return Localization.instance.Get("id_fb_share_eleventh_hole");
		case 12: return Localization.instance.Get("id_fb_share_twelfth_hole");
		case 13: return Localization.instance.Get("id_fb_share_thirteenth_hole");
		case 14: return Localization.instance.Get("id_fb_share_fourteenth_hole");
		case 15: return Localization.instance.Get("id_fb_share_fifteenth_hole");
		case 16: return Localization.instance.Get("id_fb_share_sixteenth_hole");
		case 17: return Localization.instance.Get("id_fb_share_seventeenth_hole");
		case 18: return Localization.instance.Get("id_fb_share_eighteenth_hole");
		default: return "Unknown hole";
		}
	}
	#endregion
	
	#region PublishScore
	/// <summary>
	/// Queries the user's permissions through the Graph API and parses the reply with MiniJSON. If
	/// an entry has permission publish_actions and status granted, it publishes at once. Otherwise
	/// it runs a login that asks for publish_actions, publishes only if that returns no error, and
	/// reports failure through callback(false, false). A missing or unparsable data list counts as
	/// no permission.
	/// </summary>
	private void CheckForPermission(System.Action<bool, bool> callback)
	{
		FB.API("/me/permissions", HttpMethod.GET, delegate(FBResult permissionsResult) 
		{                       
			bool hasPermission = false;
			Dictionary<string, object> permissions = Json.Deserialize(permissionsResult.Text) as Dictionary<string, object>;
			if (permissions != null && permissions.ContainsKey("data")) 
			{
				List<object> permissionsList = permissions["data"] as List<object>;
				if (permissionsList != null) 
				{
					foreach (object perm in permissionsList) 
					{
						Dictionary<string, object> permissionsDictionary = perm as Dictionary<string, object>;
						if (permissionsDictionary != null) 
						{
							if ((string)permissionsDictionary["permission"] == "publish_actions" &&
								(string)permissionsDictionary["status"] == "granted") 
							{
								hasPermission = true;
								break;
							}
						}
					}
				}
			}
			
			if(hasPermission)
			{
				PublishHighscore(callback);
			}
			else
			{
				FB.Login("publish_actions", delegate(FBResult result)
				{
					if(result.Error != null)
					{
						callback(false, false);
					}
					else
					{
						PublishHighscore(callback);
					}
				});
			}
	     }, (Dictionary<string, string>)null);
	}
	
	/// <summary>
	/// Dispatches on the payload type to exactly one poster. With a null payload no request is sent
	/// and callback is not invoked.
	/// </summary>
	private void PublishHighscore(System.Action<bool, bool> callback)
	{
		if(_openGraphCustomData != null)
		{
			switch(_openGraphCustomData.Type)
			{
				case OpenGraphCustomData.OpenGraphCustomDataType.CAREER:
					PublishHighscoreCareer(callback);
					break;
				case OpenGraphCustomData.OpenGraphCustomDataType.DAILY_PROGRESS:
					PublishHighscoreDailyProgress(callback);
					break;
				case OpenGraphCustomData.OpenGraphCustomDataType.DAILY_COMPLETE:
					PublishHighscoreDailyComplete(callback);
					break;
				case OpenGraphCustomData.OpenGraphCustomDataType.ONE_ON_ONE_PROGRESS:
					PublishHighscoreOneOnOneProgress(callback);
					break;
				case OpenGraphCustomData.OpenGraphCustomDataType.ONE_ON_ONE_COMPLETE:
					PublishHighscoreOneOnOneComplete(callback);
					break;
			}
		}
	}
	
	/// <summary>
	/// Logs a marketing share event, then posts the highscore action with the career fields, the
	/// object id key and fb:explicitly_shared. The callback's first argument is true when the
	/// result carries no error; its second is false.
	/// </summary>
	private void PublishHighscoreCareer(System.Action<bool, bool> callback)
	{
		UnityService<MarketingServices>.Instance.LogFacebookShareScore();
		
		Dictionary<string, string> optionalParams = new Dictionary<string, string>()
		{  
			{ "player_name", _openGraphCustomData.PlayerName},
			{ "highscore_descript", _openGraphCustomData.HighscoreDescription},
			{ "hole_number", _openGraphCustomData.HoleNumber.ToString()},
			{ "course_name", _openGraphCustomData.CourseName},
			{ "career_highscore", "YOUR_CAREER_HIGHSCORE_OBJECT_ID"},
			{"fb:explicitly_shared", "true"}
		};
		
		FB.API("me/velsatiagolf:highscore", HttpMethod.POST,
		       delegate(FBResult result2) 
		{                                  
			callback(result2.Error == null, false);
		}, optionalParams);
	}
	
	/// <summary>
	/// Same as the career poster, but sends the hole description and day instead of the hole number
	/// and course.
	/// </summary>
	private void PublishHighscoreDailyProgress(System.Action<bool, bool> callback)
	{
		UnityService<MarketingServices>.Instance.LogFacebookShareScore();
		
		Dictionary<string, string> optionalParams = new Dictionary<string, string>()
		{  
			{"player_name", _openGraphCustomData.PlayerName},
			{"highscore_descript", _openGraphCustomData.HighscoreDescription},
			{"hole_description", _openGraphCustomData.HoleDescription},
			{"day", _openGraphCustomData.Day},
			{"daily_prog_highscore","YOUR_DAILY_PROGRESS_HIGHSCORE_OBJECT_ID"},
			{"fb:explicitly_shared", "true"}
		};
		
		FB.API("me/velsatiagolf:highscore", HttpMethod.POST,
		       delegate(FBResult result2) 
		{                                  
			callback(result2.Error == null, false);
		}, optionalParams);
	}
	
	/// <summary>
	/// Sends the signed daily total and the day, without a score description.
	/// </summary>
	private void PublishHighscoreDailyComplete(System.Action<bool, bool> callback)
	{
		UnityService<MarketingServices>.Instance.LogFacebookShareScore();

		Dictionary<string, string> optionalParams = new Dictionary<string, string>()
		{  
			{"player_name", _openGraphCustomData.PlayerName},
			{"highscore_number", _openGraphCustomData.HighscoreNumber},
			{"day", _openGraphCustomData.Day},
			{"daily_comp_highscore","YOUR_DAILY_COMPLETE_HIGHSCORE_OBJECT_ID"},
			{"fb:explicitly_shared", "true"}
		};
		
		FB.API("me/velsatiagolf:highscore", HttpMethod.POST,
		       delegate(FBResult result2) 
		{                                  
			callback(result2.Error == null, false);
		}, optionalParams);
	}
	
	/// <summary>
	/// Sends the hole description and the versus game type name along with the score description.
	/// </summary>
	private void PublishHighscoreOneOnOneProgress(System.Action<bool, bool> callback)
	{
		UnityService<MarketingServices>.Instance.LogFacebookShareScore();
		
		Dictionary<string, string> optionalParams = new Dictionary<string, string>()
		{  
			{"player_name", _openGraphCustomData.PlayerName},
			{"highscore_descript", _openGraphCustomData.HighscoreDescription},
			{"hole_description", _openGraphCustomData.HoleDescription},
			{"vs_type", _openGraphCustomData.GameVsType},
			{"vs_prog_highscore","YOUR_VS_PROGRESS_HIGHSCORE_OBJECT_ID"},
			{"fb:explicitly_shared", "true"}
		};
		
		FB.API("me/velsatiagolf:highscore", HttpMethod.POST,
		       delegate(FBResult result2) 
		{                                  
			callback(result2.Error == null, false);
		}, optionalParams);
	}
	
	/// <summary>
	/// Logs a reward event instead of a score event, and sends the opponent's first name and the
	/// betting reward.
	/// </summary>
	private void PublishHighscoreOneOnOneComplete(System.Action<bool, bool> callback)
	{
		UnityService<MarketingServices>.Instance.LogFacebookShareReward();
		
		Dictionary<string, string> optionalParams = new Dictionary<string, string>()
		{  
			{"player_name", _openGraphCustomData.PlayerName},
			{"opponent_player_name", _openGraphCustomData.OpponentPlayerName},
			{"reward", _openGraphCustomData.Reward.ToString()},
			{"vs_comp_highscore","YOUR_VS_COMPLETE_HIGHSCORE_OBJECT_ID"},
			{"fb:explicitly_shared", "true"}
		};
		
		FB.API("me/velsatiagolf:highscore", HttpMethod.POST,
		       delegate(FBResult result2) 
		{                                  
			callback(result2.Error == null, false);
		}, optionalParams);
	}
	
	/// <summary>
	/// Clears the payload first, whatever the outcome. On success the button is hidden, with its
	/// label and collider reset for the next time it is shown. On failure an error popup appears
	/// and the button is re-armed in place.
	/// </summary>
	private void OnShareFacebookClickSuccess(bool success, bool cancelled)
	{
		ResetOpenGraphCustomData();
		if(success)
		{
            BtnLabel.text = Localization.instance.Get("id_fb_share");
			gameObject.SetActive(false);
			BtnCollider.enabled = true;
		}
		else
		{
			MessagePopup.Instance.Show(Localization.instance.Get("id_fb_share_fail"), 
	                    Localization.instance.Get("id_common_ok"), null, Localization.instance.Get("id_error_Title"), false);
            
            BtnLabel.text = Localization.instance.Get("id_fb_share");
			BtnCollider.enabled = true;
		}
	}
	
	private void ResetOpenGraphCustomData()
	{
		_openGraphCustomData = null;
	}
	#endregion
	
	#region Picture Upload
	/// <summary>
	/// Check if allowed to upload picture to fb.
	/// After user click ok, postScreenshotToFeed will be called.
	/// </summary>
	private void CheckIfAllowedToUploadPictureToFb()
	{
		// Cancel is the first button and OK the second, so the OK press reaches GetUploadResponse
		// as index 1.
		MessagePopup.Instance.Show(Localization.instance.Get("id_fb_permission_to_upload_picture"), 
                                   Localization.instance.Get("id_common_cancel"), 
                                   Localization.instance.Get("id_common_ok"), GetUploadResponse, string.Empty, false);
	}
	
	/// <summary>
	/// Gets the upload response.
	/// </summary>
	/// <param name='buttonIndex'>
	/// Button index.
	/// </param>
	/// <param name='buttonText'>
	/// Button text.
	/// </param>
	private void GetUploadResponse(int buttonIndex, string buttonText)
	{
		// Index 1 (OK) starts the screenshot upload. Any other index is treated as a refusal and
		// re-arms the button.
		if(buttonIndex == 1)
		{
			PostScreenshotToFeed();
		}
        else
		{
			BtnLabel.text = Localization.instance.Get("id_fb_share");
			BtnCollider.enabled = true;
		}
	}
	
	private void PostScreenshotToFeed()
	{
		StartCoroutine(TakeScreenshotEnum());
	}
	
	/// <summary>
	/// Leaves the golfer menu and checks every 0.1 s until the flow context reaches Main. It
	/// switches the main menu to screenshot mode, then waits DelayPicture seconds and the end of
	/// the frame so the frame is fully rendered. It reads the whole screen into an RGB24 texture
	/// and encodes it as PNG, returns to the golfer menu, and uploads the PNG to the user's photos.
	/// FbScreenshotCallback handles the reply.
	/// </summary>
	IEnumerator TakeScreenshotEnum()
	{
		MyGolferMenu.Instance.OnBackSelected();
		
		while(UnityService<GameFlowService>.Instance.GetCurrentContext(0u) != GameFlowContextGroup.ContextID.Main)
		{
		    yield return new WaitForSeconds(0.1f);
		}
		
		MainMenu.Instance.IsTakingScreenshot = true;
		
		yield return new WaitForSeconds(DelayPicture);
		
		//Wait until camera finish rendering
		yield return new WaitForEndOfFrame();
		
		//Screenshot
		int width = Screen.width;
		int height = Screen.height;
		
		// Three colour channels with no alpha and no mipmaps, sized to the full screen.
		Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);
		
		//Read Pixel
		tex.ReadPixels( new Rect(0, 0, width, height), 0, 0);
		tex.Apply();
		
		byte[] screenshot = tex.EncodeToPNG();		
	
		//It should go back to MainMenu in order to remove the extra menu.
		MainMenu.Instance.IsTakingScreenshot = false;
		
		MainMenu.Instance.OnMyGolferSelected();
		
		WWWForm wwwForm = new WWWForm();
		
		// Time.time makes the upload names of separate shots differ, for example pfg_12.5.png.
		string picName = "pfg_" + Time.time + ".png";
		wwwForm.AddBinaryData("image", screenshot, picName);
		
		wwwForm.AddField( "name", Localization.instance.Get("id_fb_share_my_golfer"));
		
		FB.API("me/photos", HttpMethod.POST, FbScreenshotCallback , wwwForm);
	}
	
	/// <summary>
	/// On a reply without a transport error, a returned photo id leads to PostToFbFeed with that
	/// id. An error object in the body is shown with its message under the localized error text.
	/// Other outcomes lead to no further action here.
	/// </summary>
	private void FbScreenshotCallback(FBResult result)
	{
		if(result.Error == null)
		{
			IDictionary dict = Json.Deserialize(result.Text) as IDictionary;
			
			string id = string.Empty;
			if(dict != null)
			{
				if(dict.Contains("id"))
				{
					id = dict["id"].ToString();
					
					PostToFbFeed(id);
				}
				else if(dict.Contains("error"))
				{
					IDictionary d = dict["error"] as IDictionary;
					
					string msg = string.Empty;
					if(d.Contains("message"))
					{
						msg = d["message"].ToString();
					}
		
					MessagePopup.Instance.Show(string.Format("{0}\n{1}", Localization.instance.Get("id_login_error"), msg), 
	                    Localization.instance.Get("id_common_ok"), 
	                    (int buttonIndex, string buttonText) =>
	                    {
	                        MessagePopup.Instance.Hide();
	                    }   
		                    , Localization.instance.Get("id_error_Title"), false);
				}
			}
		}
	}
	
	/// <summary>
	/// Opens the Facebook feed dialog, and both branches report to FbShareCallback. Without a photo
	/// id it shares the localized link and default picture, titled by Msg when set, and clears Msg
	/// and OpponentName afterwards. With an id it links the uploaded photo's page and logs a
	/// golfer-share event.
	/// </summary>
	private void PostToFbFeed(string photoId = null)
	{		
		string linkUrl;
		string name;
		string caption;
		string desc;
		string pictureUrl;
		string cateUrl;
		
		//Cancelled - Cannot upload the picture
		if(string.IsNullOrEmpty(photoId))
		{
			linkUrl = Localization.instance.Get(kFbPostUrl);
			name = string.IsNullOrEmpty(Msg) ? Localization.instance.Get(kLinkName) : Msg;
			caption = "caption test";
			desc = "description test";
			pictureUrl = Localization.instance.Get(KDefaultPictureUrl);
			
			cateUrl = linkUrl;
			
			FB.Feed(string.Empty, cateUrl, name, caption, desc, pictureUrl, string.Empty, string.Empty, string.Empty, string.Empty, null, FbShareCallback);
			Msg = string.Empty;
			OpponentName = string.Empty;
		}   
		else
		{
			UnityService<MarketingServices>.Instance.LogFacebookShareGolfer();
			
			// For example, a photo id of 123 fills the format string's fbid parameter with 123.
			string picUrl = string.Format(kFbPictureUrl, photoId);
			
			FB.Feed(string.Empty, picUrl, Localization.instance.Get(kLinkName), Localization.instance.Get(kCaption),
				string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, null, FbShareCallback);
		}            
	}
	
	/// <summary>
	/// Callbacks when shared to fb. Can be an error or sharing is good.
	/// </summary>
	/// <param name="result">Result.</param>
	private void FbShareCallback(FBResult result)
	{
	}
	#endregion
}
