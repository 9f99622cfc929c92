/*
 * Drives the golf course map screen as a lazily found singleton. Awake, Start and EnteringMap set
 * up the selected course, the scroll manager and any course-unlock popup, and the level
 * controllers in LevelPrefabs show each hole. Once SetReadyForNetworkRequests is called, the next
 * Update runs a chain of requests: the friend list, then the player's own info, then a coroutine
 * that refreshes each hole's friend pictures from the shared _friendProgression dictionary.
 * VerifyProgression updates hole flags once per launch and queues end-of-hole feedback. Screen
 * changes go through a fade that blocks input until the transition is requested.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MapMenu : TopMenu
{
	// A reference to the singleton instance of this class, for static access
	private static MapMenu _instance = null;

	/// <summary>
	/// Finds the scene instance on first access and caches it until OnDestroy clears it, so a fresh
	/// map scene is found again.
	/// </summary>
	public static MapMenu Instance
	{
		get
		{
			if ( _instance == null )
			{
				// Returns null when no MapMenu is loaded, so callers such as UnlockFirstHole check
				// the result.
				_instance = GameObject.FindObjectOfType<MapMenu>();
			}
			
			return _instance;
		}
	}

    public GameObject BackToCourseSelectButtonGO;
    public GameObject BackToMainMenuButtonGO;
    public GameObject BackToCourseSelectNotificationGO;
    public GameObject BackToMainMenuNotificationGO;
    public UILabel BackToCourseSelectNotificationLabel;
    public UILabel BackToMainMenuNotificationLabel;

	public Animation BackToMainMenuFtueAnim;

	public bool IsCourseSelectMenuPopupOpen
	{
		get
		{
			// Records whether the course select popup was open when the player last left the map
			// through a fade transition.
			return _isCourseSelectMenuPopupOpen;
		}
	}

	/// <summary>
    /// This variable is used to keep track of the number of time this menu was visited. It's only meant to reinitialized it's value when the application gets restarted.
	/// </summary>
	private static int _visitMapMenuCountThisLaunch = 0;
	
	public static bool HasVisitedMapMenuThisLaunch
	{
		get
		{
			// True after the first Awake of this launch, because the static counter is never reset
			// during a run.
			return _visitMapMenuCountThisLaunch > 0;
		}
	}
	
	public static int VisitMapMenuCountThisLaunch
	{
		get
		{
			return _visitMapMenuCountThisLaunch;
		}
	}

	// Access the golf hole prefabs so that we can configure them
	public List<MapLevelController> LevelPrefabs;
    public List<MapPropController> PropPrefabs;
    public MapClubHouseController ClubHouse;
	public CourseSelectPopup CourseSelectPopup;

    public UIDraggablePanel MapDragPanel;

	// If true, then there may be some network related processes that can be initiated
	private bool _readyForNetworkRequests = false;
    private bool _isCourseSelectMenuPopupOpen = false;

	/// <summary>
	/// Maps a hole's display index to the (friend id, avatar url) pairs drawn on that hole; the
	/// player's own entry is stored here too.
	/// </summary>
	private Dictionary<int, List<KeyValuePair<string, string>>> _friendProgression;

	/// <summary>
	/// Static, so the flag updates in VerifyProgression run only once across map visits until
	/// ResetVerificationFlag clears it.
	/// </summary>
	private static bool _verificationFlag = false;

    /// <summary>
    /// Unity's Awake MonoBehaviour function
    /// </summary>
	protected override void Awake()
	{
		base.Awake();

		// Logs the visit before the counter is incremented, then logs the menu event with the
		// updated count, so the first visit reports 1.
		UnityService<MarketingServices>.Instance.LogVisitMenu("Map");
		
		++_visitMapMenuCountThisLaunch;
		
		UnityService<MarketingServices>.Instance.LogMenuEvent(MenuEventLocation.MapMenu, _visitMapMenuCountThisLaunch);
		// Online saving is enabled on every entry except when returning from LevelInfo or
		// Boot.
		if(UnityService<GameFlowService>.Instance.GetPreviousContextUid(GameFlowContextGroup.kContextGroupID) != (uint)GameFlowContextGroup.ContextID.LevelInfo && UnityService<GameFlowService>.Instance.GetPreviousContextUid(GameFlowContextGroup.kContextGroupID) != (uint)GameFlowContextGroup.ContextID.Boot)
		{
			// Enables online saving on every entry except when the previous context was LevelInfo
			// or Boot.
			UnityService<PersistentManager>.Instance.Profile.EnableSaveOnline( true );
		}
        // Start decides, through EnteringMap, whether the course select button is shown again.
        BackToCourseSelectButtonGO.SetActive(false);
        BackToCourseSelectNotificationGO.SetActive(false);
	}

    public void SetReadyForNetworkRequests()
    {
        // Work is deferred to the next Update, because VerifyProgression needs the player profile
        // to be set up first.
        _readyForNetworkRequests = true;
    }

	public void InitFriendProgression()
	{
		// Replaces the dictionary with an empty one, so all earlier friend positions are dropped
		// before the request chain refills it.
		_friendProgression = new Dictionary<int, List<KeyValuePair<string, string>>>();

		if (FacebookManager.Instance.IsLoggedIn())
		{
			// Without a Facebook login the dictionary stays empty and no friend or player request
			// is sent.
			RetrieveFriendList();
		}

	}

	private void RetrieveFriendList()
	{
        GetFriendsRequest request = new GetFriendsRequest();
        request.SetupRequest( ProfileName.PlayerScore);
        // OnGetFriendsRequestComplete continues the chain by sending the player info request.
        request.OnCompleted += OnGetFriendsRequestComplete;

        UnityService<WWWManager>.Instance.Commit(request);
	}

    protected override void OnDestroy ()
	{
		base.OnDestroy();

		// Remove the reference to the singleton instance
		_instance = null;

		// Null all the references to level and prop prefabs
		for ( int i = 0; i < LevelPrefabs.Count; ++i )
		{
			// The entries are set to null but the lists keep their length.
			LevelPrefabs[i] = null;
		}

		for ( int i = 0; i < PropPrefabs.Count; ++i )
		{
			PropPrefabs[i] = null;
		}

        ClubHouse = null;

        BackToCourseSelectButtonGO = null;
        BackToMainMenuButtonGO = null;
        BackToCourseSelectNotificationGO = null;
        BackToMainMenuNotificationGO = null;
    }

    /// <summary>
    /// Unity's Start MonoBehaviour function
    /// Initialize the whole menu, show the correct course, unlock it, unlock it's levels etc...
    /// </summary>
    protected override void Start ()
	{
        // Get the current course info to show
        CourseInfo currentCourseInfo = ConfigPattern<GameProgressionMapSettings, GameProgressionCourseSettings>.Instance.Courses[UnityService<PersistentManager>.Instance.ProfilePlayerStats.LastCourseIndexSelected];

        // The popup is set up before EnteringMap closes it, so the first return to course select
        // already shows the saved course.
        CourseSelectPopup.InitInfo( currentCourseInfo, true, true );
        CourseSelectPopup.InitLastCourseInfoIndex( currentCourseInfo);

		// Focusing on the last unlocked hole is skipped only when course 0 is unlocked and the
		// player has just finished or quit a single-player hole; then the stored map position is
		// kept.
		if ( UnityService<PersistentManager>.Instance.ProfilePlayerScore.IsCourseUnlocked(0)
			&& (UnityService<TransientDataManager>.Instance.FinishedSinglePlayerHole || UnityService<TransientDataManager>.Instance.OnQuitSinglePlayerHole))
		{
			// Arguments in order: no first-hole unlock, no map info broadcast, scroll manager
			// initialised, no picture refresh, no refocus.
			EnteringMap(false, false, true, false, false);
		}
		else
		{
			EnteringMap(false, false, true, false, true);
		}
		
        // Init every map level controller with the global menu stats
        UnityService<MapMenuController>.Instance.InitMapMenu( LevelPrefabs );

        // The tutorial runs here only for the course whose CourseNumber is 1 while the FTUE is
        // active.
        if( currentCourseInfo.CourseNumber == 1
            && NFtueManager.Instance.InFtue)
        {
            NFtueManager.Instance.ExecuteTutorial();
        }

        base.Start();
    }

	protected override void Update ()
	{
        base.Update();

        // Do stuff with WWW requests such as verifying progression (which requires the profile to be setup - which might not be the case at the online updates request response handling)
		if (_readyForNetworkRequests)
		{
			// The achievement increment is consumed once and the flag is cleared so it is not
			// counted again.
			if (UnityService<TransientDataManager>.Instance.IncrementFacebookAchievement)
			{
				UnityService<AchievementHandler>.Instance.IncrementAchievement( AchievementIdentifier.Facebook.ToString(), 1);
				UnityService<TransientDataManager>.Instance.IncrementFacebookAchievement = false;
			}

			InitFriendProgression();
			VerifyProgression();

			// Cleared so the request chain and VerifyProgression run only once per
			// SetReadyForNetworkRequests call.
			_readyForNetworkRequests = false;
		}

        if (UnityService<GameFlowService>.Instance.GetCurrentContextUid(GameFlowContextGroup.kContextGroupID) == (uint)GameFlowContextGroup.ContextID.Map)
        {
            // The back key is ignored while a message popup is showing; otherwise it closes an
            // open course popup first and only leaves for the main menu when none is open.
            if (Input.GetKeyDown(KeyCode.Escape) && MessagePopup.Instance.IsShowing() == false)
            {
                if (CourseSelectPopup.IsOpened)
                    CourseSelectPopup.OnBehindPopupClick();
                else
                {
                    OnBackToMainMenuSelect();
                }
            }
        }
    }

    protected override void UpdateScheduledNotification()
    {
        UpdateTotalNotificationsWidget();
    }

    public void OnSettingsSelected()
    {
        if (InputAvailable)
        {
            // Blocks further clicks until the fade completes; every fade handler below uses the
            // same pattern.
            InputAvailable = false;

            Fader.FadeOut(0.3f, delegate()
            {
                InputAvailable = true;
                // The popup state is read before the popup is closed, so the value reflects what
                // the player had open.
                _isCourseSelectMenuPopupOpen = IsCourseSelectPopupMenuActive();
                EnableCourseSelectPopupMenu(false);
                RequestContextTransition(GameFlowContextGroup.ContextID.Settings);
            });
        }
    }

	public void OnCurrencySelected()
	{
		if ( InputAvailable )
		{
			InputAvailable = false;

            Fader.FadeOut(0.3f, delegate()
			{
				InputAvailable = true;
                _isCourseSelectMenuPopupOpen = IsCourseSelectPopupMenuActive();
                EnableCourseSelectPopupMenu(false);
                RequestContextTransition(GameFlowContextGroup.ContextID.IAPShop);
			});
		}
	}

	public void OnLevelButtonClicked( LevelInfo levelInfo )
	{
		if ( InputAvailable )
		{
			InputAvailable = false;

            Fader.FadeOut(0.3f, delegate()
			{
				InputAvailable = true;
	            _isCourseSelectMenuPopupOpen = IsCourseSelectPopupMenuActive();
	            EnableCourseSelectPopupMenu(false);

				// Must be set before ShowLevelInfo, which reads CurrentLevelInfo from the same
				// service.
				UnityService<TransientDataManager>.Instance.CurrentLevelInfo = levelInfo;

	            if ( NFtueManager.Instance.InFtue)
	            {
	                NFtueManager.Instance.ExecuteTutorial();
	            }

				ShowLevelInfo();
				MenuSoundHelper.PlayMapSelectSFX();
			});
		}
	}

	private void ShowLevelInfo()
	{
		// Read before SetupLevel so the saved map position is based on the clicked level's display
		// index.
		int visitedLevelDisplayIndex = UnityService<TransientDataManager>.Instance.CurrentLevelInfo.GetDisplayIndexForCurrentHole();
		
		UnityService<TransientDataManager>.Instance.SetupLevel(UnityService<TransientDataManager>.Instance.CurrentLevelInfo, TransientDataManager.GameMode.SinglePlayer);
        UnityService<PersistentManager>.Instance.ProfilePlayerStats.SetLastMapPosition(visitedLevelDisplayIndex);
		RequestContextTransition(GameFlowContextGroup.ContextID.LevelInfo);
	}

    /// <summary>
    /// Callback from a download level function - in this case the one related to the level preview when clicking a level
    /// </summary>
    private void OnDownloadLevelNotification(bool succeeded)
    {
        // A failed download leaves the map unchanged with no message.
        if (succeeded == true)
        {
            ShowLevelInfo();
        }
    }

	/// <summary>
	/// Leaderboard button callback
	/// </summary>
	public void OnLeaderboardSelected()
	{
		if ( InputAvailable )
		{
			InputAvailable = false;

            Fader.FadeOut(0.3f, delegate()
			{
                InputAvailable = true;
                _isCourseSelectMenuPopupOpen = IsCourseSelectPopupMenuActive();
                EnableCourseSelectPopupMenu(false);

                // Cleared so the clubhouse screen does not open on the previously chosen level.
                UnityService<TransientDataManager>.Instance.CurrentLevelInfo = null;
                RequestContextTransition(GameFlowContextGroup.ContextID.Clubhouse);
			});
		}
	}

    /// <summary>
    /// Zoom out button callback
    /// </summary>
    public void OnBackToCourseSelect()
    {
        // Switches to the popup in place, with no fade and without blocking input.
        if (InputAvailable)
        {
            EnteringCourseSelectPopup();
        }
    }

    public void OnBackToMainMenuSelect()
    {
        if (InputAvailable)
        {
            // The navigation stack is cleared first, so going back from the main menu will not
            // return here; this path does not set InputAvailable to false.
            UnityService<GameFlowService>.Instance.ClearNavigationStack(GameFlowContextGroup.kContextGroupID);
            RequestContextTransition(GameFlowContextGroup.ContextID.Main, true);
        }
    }


    /// <summary>
    /// Draw gizomos in the editor allowing to visualize the map related informations set in other editors functions
    /// </summary>
    private void OnDrawGizmos()
    {
        if (ConfigPattern<GameProgressionMapSettings, GameProgressionCourseSettings>.Instance.Courses != null)
        {
            // All courses run UpdateInfosFromScene before any runs MergeInfosFromScene, so each
            // merge sees every course's updated data.
            for (int iCoursesInfo = 0; iCoursesInfo < ConfigPattern<GameProgressionMapSettings, GameProgressionCourseSettings>.Instance.Courses.Length; iCoursesInfo++)
            {
                ConfigPattern<GameProgressionMapSettings, GameProgressionCourseSettings>.Instance.Courses[iCoursesInfo].UpdateInfosFromScene(this, iCoursesInfo);
            }
            for (int iCoursesInfo = 0; iCoursesInfo < ConfigPattern<GameProgressionMapSettings, GameProgressionCourseSettings>.Instance.Courses.Length; iCoursesInfo++)
            {
                ConfigPattern<GameProgressionMapSettings, GameProgressionCourseSettings>.Instance.Courses[iCoursesInfo].MergeInfosFromScene(this, iCoursesInfo);
            }
        }
    }

    private void OnGetFriendsRequestComplete(RequestResult result, GetFriendsRequest request)
	{     
        // On failure the friend step is skipped, but the player info request below is still sent,
        // so the chain always goes on.
        if (result == RequestResult.Succeeded)
        {
            foreach (WWWPlayer.Friend currentFriend in request.RequestFriendsList.Result)
            {
                PlayerScore scoreData = currentFriend.PlayerState<PlayerScore>();

                if (scoreData != null)
                {
                    // A friend's position is computed only for the course currently shown;
                    // progress on other courses gives 0 and is not saved.
                    int lastUnlockedCourse = UnityService<TransientDataManager>.Instance.CurrentCourseIndex;
                    int lastUnlockLevelNumber = 0;

                    // A LastUnlockedCourse of -1 selects the per-course list; a completed or
                    // locked course gives 0, which places no picture.
                    if (scoreData.LastUnlockedCourse == -1)
                    {
                        if (IsCourseCompleted(lastUnlockedCourse, scoreData) == true)
                        {
                            lastUnlockLevelNumber = 0;
                        }
                        else if (scoreData.UnlockedCourses[lastUnlockedCourse] == false)
                        {
                            lastUnlockLevelNumber = 0;
                        }
                        else
                        {
                            lastUnlockLevelNumber = scoreData.LastUnlockedLevelList[lastUnlockedCourse];
                        }
                    }
                    else
                    {
                        // Otherwise LastUnlockedLevel is a global 1-based level number; integer
                        // division gives its course index.
                        int friendsLastCourse = scoreData.LastUnlockedLevel / GameConst.kLevelsInCourse;

                        if (friendsLastCourse > lastUnlockedCourse)
                        {
                            lastUnlockLevelNumber = 0;
                        }
                        else if (friendsLastCourse < lastUnlockedCourse)
                        {
                            lastUnlockLevelNumber = 0;
                        }
                        else
                        {
                            // Converts to a position within the course: with 18 levels per course,
                            // level 20 falls in course 1 and gives 20 - (18 * 1 - 1) = 3.
                            lastUnlockLevelNumber = scoreData.LastUnlockedLevel - (GameConst.kLevelsInCourse * friendsLastCourse - 1);
                        }
                    }

                    if (lastUnlockLevelNumber > 0)
                    {
                        // The in-course level number is turned into the display index used as the
                        // dictionary key.
                        int pictureDisplayIndex = GetDisplayLevelForPicture(lastUnlockedCourse, lastUnlockLevelNumber);
                        SaveFriendProgression(currentFriend.AvatarImageUrl, currentFriend.Id, pictureDisplayIndex);
                    }
                }
            }
        }

        // Sent after the friend list is handled, so the player's own picture is added last.
        FetchPlayerInfoRequest playerInfoRequest = new FetchPlayerInfoRequest();
        playerInfoRequest.SetupRequest();
        playerInfoRequest.OnCompleted += OnFetchPlayerInfoComplete;

        UnityService<WWWManager>.Instance.Commit(playerInfoRequest);
    }

    private void OnFetchPlayerInfoComplete(RequestResult result, FetchPlayerInfoRequest request)
    {
        if (result == RequestResult.Succeeded)
        {
            int lastUnlockedCourse = UnityService<TransientDataManager>.Instance.CurrentCourseIndex;
            int displayLevelNumber = 0;

            // A completed course gives 0, so the player's own picture is not placed for it.
            if (IsCourseCompleted(lastUnlockedCourse, UnityService<PersistentManager>.Instance.ProfilePlayerScore) == true)
            {
                displayLevelNumber = 0;
            }
            else
            {
                displayLevelNumber = GetDisplayLevelForPicture(lastUnlockedCourse, UnityService<PersistentManager>.Instance.ProfilePlayerScore.GetLastUnlockedHoleInCourse(lastUnlockedCourse));
            }

            if(displayLevelNumber > 0)
            {
                SaveFriendProgression(request.ResponsePlayer.AvatarImageUrl, request.ResponsePlayer.Id, displayLevelNumber);
            }
        }

        // Start the level info update process after the right info have been retrieved from either the server or the others profiles on the device
        base.StartCoroutine(UpdateLevelFriends());
    }

    /// <summary>
    /// Determines if a course has been completed by checking the number of unlocked levels
    /// </summary>
    /// <param name="courseIndex"> The course logical number: from 0 to N where N=nbCourses-1</param>
    /// <param name="scoreData"> The player scoreData</param>
    /// <returns> School playing mode: true if all levels have been unlocked. False otherwise</returns>
    private bool IsCourseCompleted(int courseIndex, PlayerScore scoreData)
    {
        // Returns true only when every level in the course passes the test in
        // GetNbUnlockLevelForCourse.
        if (GetNbUnlockLevelForCourse(courseIndex, scoreData) == GameConst.kLevelsInCourse)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Gets the number of unlocked levels for a given course
    /// </summary>
    /// <param name="courseIndex"> The course logical number: from 0 to N where N=nbCourses-1</param>
    /// <param name="scoreData"> The player scoreData</param>
    /// <returns></returns>
    private int GetNbUnlockLevelForCourse(int courseIndex, PlayerScore scoreData)
    {
        int nbUnlockLevel = 0;
        // Level numbers are global and 1-based: with 18 levels per course, course 1 checks levels
        // 19 through 36.
        int currentTestedLevelNumber = ((courseIndex) * GameConst.kLevelsInCourse) + 1;
        int courseLastLevelNumber = ((courseIndex) * GameConst.kLevelsInCourse) + GameConst.kLevelsInCourse;

        while (currentTestedLevelNumber <= courseLastLevelNumber)
        {
            // A level counts only when it has a recorded best shot count above zero and at least
            // one objective earned.
            if ((scoreData.GetBestLevelShots(currentTestedLevelNumber) > 0)
                && (scoreData.GetNbObjectivesEarnedPerLevel(currentTestedLevelNumber) > 0))
            {
                nbUnlockLevel++;
            }
            currentTestedLevelNumber++;
        }
        return nbUnlockLevel;
    }

    private int GetDisplayLevelForPicture(int lastUnlockedCourseNumber, int lastUnlockedLevelNumber)
    {
        // Uses the local profile's mapping even when placing a friend's picture.
        return UnityService<PersistentManager>.Instance.ProfilePlayerScore.GetLevelPositionOfPicture(lastUnlockedCourseNumber, lastUnlockedLevelNumber);
    }

    private void SaveFriendProgression(string url, string id, int levelNumber)
	{
		// Discard any entry with invalid data
		if (string.IsNullOrEmpty(url) == true || id == null)
			return;

		// First unlocked friend at this hole (level number is the key)
		if (_friendProgression.ContainsKey(levelNumber) == false)
		{
			List<KeyValuePair<string, string>> newListFriendIds = new List<KeyValuePair<string, string>>();
			KeyValuePair<string, string> newFriendIdUrl = new KeyValuePair<string, string>(id, url);
			newListFriendIds.Add(newFriendIdUrl);
			_friendProgression.Add(levelNumber, newListFriendIds);
		}
		// Make sure we don't add the same id twice
		else if (_friendProgression[levelNumber].Exists(c => c.Key == id) == false)
		{
			_friendProgression[levelNumber].Add(new KeyValuePair<string, string>(id, url));
		}
    }

	/// <summary>
	/// Refreshes one level controller per frame, spreading the work across frames.
	/// </summary>
	public IEnumerator UpdateLevelFriends()
	{
		foreach (MapLevelController target in LevelPrefabs)
		{
			target.RefreshFriendsProgression();

			yield return null;
		}
	}

	public void ClearFriends()
	{
		// Expects InitFriendProgression to have created the dictionary; the in-memory data is
		// cleared and each level's pictures are removed.
		_friendProgression.Clear();

		foreach (MapLevelController prefab in LevelPrefabs)
		{
			prefab.RemoveFriendsProgression();
		}
	}

	public void UnlockedFriendProgressionUpdate(int levelNumber)
	{
		int numberOfHoles = GameConst.kLevelsInCourse;
		// Moves one picture forward by one hole: for levelNumber 3, the last entry at hole 2 moves
		// to hole 3.
		int target = levelNumber;
		int source = levelNumber - 1;
		
		if (_friendProgression != null 
		    && _friendProgression.ContainsKey(source)
		    && _friendProgression[source].Count > 0
		    && target <= numberOfHoles)
		{
			// Retrieve last element from the source hole and add it to the target hole list
			List<KeyValuePair<string, string>> friendIDList = _friendProgression[source];
			// Takes the most recently added entry on the source hole.
			int lastidx = friendIDList.Count - 1;

			if (_friendProgression.ContainsKey(target) == false)
			{
				List<KeyValuePair<string, string>> newListFriendIds = new List<KeyValuePair<string, string>>();
				newListFriendIds.Add(friendIDList[lastidx]);
				_friendProgression.Add(target, newListFriendIds);
			}
			else
			{
				KeyValuePair<string, string> replayFriendID = friendIDList[lastidx];
				_friendProgression[target].Add(replayFriendID);
			}

			// Remove it from the source hole
			friendIDList.RemoveAt(lastidx);

			// Update progression on source and target holes
			LevelPrefabs[(target - 1) % GameConst.kLevelsInCourse].GetComponent<MapLevelController>().RefreshFriendsProgression();

			LevelPrefabs[(source - 1) % GameConst.kLevelsInCourse].GetComponent<MapLevelController>().RefreshFriendsProgression();
		}
	}

	public List<KeyValuePair<string, string>> RetrieveHoleFriends(int hole)
	{
		if (_friendProgression != null && _friendProgression.ContainsKey(hole) == true)
		{
			// Returns the stored list itself, so changes made by the caller change the dictionary;
			// a missing hole gives a new empty list.
			return _friendProgression[hole];
		}

		return new List<KeyValuePair<string, string>>();
	}

    /// <summary>
    /// Update the visual feedback for the flag on all unlocked and non unlocked holes based on the last unlocked hole index in the current course
    /// </summary>
	public void VerifyProgression()
	{
        int lastUnlockedCourse = UnityService<TransientDataManager>.Instance.CurrentCourseIndex;
        // The last unlocked hole is a 1-based position within the course; it is converted to a
        // global level number to read its stars.
        int lastUnlockedHole = UnityService<PersistentManager>.Instance.ProfilePlayerScore.GetLastUnlockedHoleInCourse(lastUnlockedCourse);
		int lastUnlockedLevelNumber = LevelInfoExtension.GetLogicalIndexForCurrentHoleDisplayIndex(lastUnlockedHole);
        int numberStarsOnLastUnlockedHole = UnityService<PersistentManager>.Instance.ProfilePlayerScore.GetNbObjectivesEarnedPerLevel(lastUnlockedLevelNumber);
        bool holeIsCompletedOrOnCurrentCourse = (numberStarsOnLastUnlockedHole > 0) ? true : false;
        
		if (_verificationFlag == false)
		{
			if (holeIsCompletedOrOnCurrentCourse == true)
			{
				// Enable the hole flag for the next hole available unless we are at the last hole of the course and the current hole was completed - in that case there is no unlock next hole notification and the hole animations need to be started from here
				if( lastUnlockedHole % GameConst.kLevelsInCourse != 0 )
				{
					LevelPrefabs[(lastUnlockedHole) % GameConst.kLevelsInCourse].Unlock(true, true);
                }

                // Refresh the previous hole based on the hole that was unlocked last - so the open flag is replaced by a normal flag
                MapLevelController currentLevelController = LevelPrefabs[(lastUnlockedHole - 1) % GameConst.kLevelsInCourse];
                currentLevelController.UpdateLevelInfo(currentLevelController.CurrentLevelInfo);
            }
			_verificationFlag = true;
		}

        // Verify if the current loaded level is the last unlocked hole. If so, start the star or notification animation
        if (UnityService<TransientDataManager>.Instance.FinishedSinglePlayerHole == true)
        {
            // After a finished hole, the no-stars feedback is added only when that hole is the
            // last unlocked one, has zero stars and has a recorded best shot count.
            if (UnityService<TransientDataManager>.Instance.CurrentLevelInfo.LevelNumber == lastUnlockedLevelNumber
                && numberStarsOnLastUnlockedHole == 0
                && UnityService<PersistentManager>.Instance.ProfilePlayerScore.GetBestLevelShots(UnityService<TransientDataManager>.Instance.CurrentLevelInfo.LevelNumber) > 0)
            {
                UnityService<FeedbackManager>.Instance.AddNoStarsEarnedFeedback();
            }

            // Both flags are cleared after use, so each feedback is queued once per finished or
            // quit hole.
            UnityService<TransientDataManager>.Instance.FinishedSinglePlayerHole = false;
        }
        else if (UnityService<TransientDataManager>.Instance.OnQuitSinglePlayerHole == true)
        {
            // CurrentLevelInfo is null-checked only on the quit path, and the feedback needs no
            // recorded best shots and at least one star.
            if (UnityService<TransientDataManager>.Instance.CurrentLevelInfo != null
                && UnityService<TransientDataManager>.Instance.CurrentLevelInfo.LevelNumber == lastUnlockedLevelNumber
                && UnityService<PersistentManager>.Instance.ProfilePlayerScore.GetBestLevelShots(UnityService<TransientDataManager>.Instance.CurrentLevelInfo.LevelNumber) <= 0
                && numberStarsOnLastUnlockedHole > 0) // to distinguish if hole is completed or in current course
            {
                UnityService<FeedbackManager>.Instance.AddNeedToSinkTheBallFeedback();
            }

            UnityService<TransientDataManager>.Instance.OnQuitSinglePlayerHole = false;
        }
	}

    /// <summary>
    /// Used for resetting local variable to initialized value.
    /// Allows to update the flag positions on the map when re-entering the map menu
    /// </summary>
    public static void ResetVerificationFlag()
	{
		// The next VerifyProgression call will update the hole flags again.
		_verificationFlag = false;
	}


    protected override void SetupNotificationListeners()
    {
        // Both handlers must be removed in UnsetupNotificationListeners, which mirrors these two
        // lines.
        UnityService<MenuBadgeManager>.Instance.OnNewBadge += OnNewBadge;
        UnityService<MenuBadgeManager>.Instance.OnBadgeCountChanged += OnBadgeCountChanged;
    }


    protected override void UnsetupNotificationListeners()
    {
        UnityService<MenuBadgeManager>.Instance.OnNewBadge -= OnNewBadge;
        UnityService<MenuBadgeManager>.Instance.OnBadgeCountChanged -= OnBadgeCountChanged;
    }


    private void OnNewBadge(BadgeCategory category, int badgeCount, IDictionary data)
    {
    }


	private void OnBadgeCountChanged(BadgeCategory category, int newCount)
	{
        UpdateTotalNotificationsWidget();
	}


	protected override void InitBadges()
	{
		base.InitBadges();

        UpdateTotalNotificationsWidget();
	}

    private void UpdateTotalNotificationsWidget()
    {
        int totalUnreadBadgeCount = 0;

        // The total adds two badge categories and three scheduled notification unread counts.
        totalUnreadBadgeCount += UnityService<MenuBadgeManager>.Instance.BadgeCounts.GetBadgeCount(BadgeCategory.OneVSOne);
        totalUnreadBadgeCount += UnityService<MenuBadgeManager>.Instance.BadgeCounts.GetBadgeCount(BadgeCategory.Ranked);

        totalUnreadBadgeCount += UnityService<ScheduledNotification>.Instance.GetUnreadCount(ScheduledNotification.kMyGolferIds);
        totalUnreadBadgeCount += UnityService<ScheduledNotification>.Instance.GetUnreadCount(ScheduledNotification.kDailyMapNotificationIds);
        totalUnreadBadgeCount += UnityService<ScheduledNotification>.Instance.GetUnreadCount(ScheduledNotification.kNewJobsIds);

        // Does nothing unless the button and both labels are set; OnDestroy sets the button to
        // null, so calls after teardown are skipped.
        if (BackToMainMenuButtonGO != null && BackToCourseSelectNotificationLabel != null && BackToMainMenuNotificationLabel != null)
        {
            BackToMainMenuButtonGO.SetActive(true);

            if (totalUnreadBadgeCount > 0)
            {
                BackToMainMenuNotificationLabel.text = totalUnreadBadgeCount.ToString();
                BackToMainMenuNotificationGO.SetActive(true);
            }
            else
            {
                // Zero resets the label to "0" and hides the notification bubble.
                BackToMainMenuNotificationLabel.text = "0";
                BackToMainMenuNotificationGO.SetActive(false);
            }
        }
    }

    public void UnlockFirstHole()
    {
        BackToCourseSelectButtonGO.SetActive(true);
        // Disables the clubhouse while the first hole is unlocked.
        ClubHouse.EnableClubhouse(false);

        LevelPrefabs[0].Unlock(true, true);

        // Update lock status on all menus
        if (Instance != null)
        {
            // Called through Instance, which may be null once the scene has been torn down.
            Instance.SetUIDirty();
        }
    }

    public bool IsCourseSelectPopupMenuActive()
    {
        if (CourseSelectPopup != null && CourseSelectPopup.gameObject != null)
        {
            // Reports activeSelf, the popup's own active flag, even if a parent object is
            // inactive.
            return CourseSelectPopup.gameObject.activeSelf;
        }

        return false;
    }

    public void EnableCourseSelectPopupMenu(bool enable)
    {
        if (enable)
        {
            CourseSelectPopup.Open();
        }
        else
        {
            CourseSelectPopup.Close();
        }
    }

    public void EnteringMap(bool unlockFirstHole = false, bool updateMapInfo = true, bool updateScrollingManager = true, bool updatePictures = true, bool focusOnLastUnlockHole = false)
    {
		// Always closes the popup and shows the course select button; EnteringCourseSelectPopup
		// does the reverse.
		EnableCourseSelectPopupMenu(false);
        
        BackToCourseSelectButtonGO.SetActive(true);

        // Unlocking the first hole wins over focusing and puts the map position at 0.
        if (unlockFirstHole)
        {
            UnlockFirstHole();
            UnityService<PersistentManager>.Instance.ProfilePlayerStats.SetLastMapPosition(0);

        }
		else if (focusOnLastUnlockHole)
		{
			int lastUnlockedHole = UnityService<PersistentManager>.Instance.ProfilePlayerScore.GetLastUnlockedHoleInCurrentCourse();
			
			// A last unlocked hole below 0 or above the course's hole count falls back to hole 1.
			if (lastUnlockedHole < 0 || lastUnlockedHole > GameConst.kLevelsInCourse)
			{
				lastUnlockedHole = 1;
			}
			
			UnityService<PersistentManager>.Instance.ProfilePlayerStats.SetLastMapPosition(lastUnlockedHole);
		}

		if (updateScrollingManager)
		{
			ManagerSingleton<MapScrollingManager>.Instance.InitMapScrollingManager();
		}

		// The map collider is turned on in every case, undoing EnteringCourseSelectPopup.
		ManagerSingleton<MapScrollingManager>.Instance.EnableMapCollider(true);

		if (updateMapInfo)
		{
			UnityEngine.Object.FindObjectOfType<MapScrollingManager>().BroadcastMessage("UpdateMapInfo");
		}

		if (updatePictures)
		{
			// Clears before rebuilding, so no stale pictures stay on the holes while the new
			// requests run.
			ClearFriends();
			InitFriendProgression();
		}

        for (int courseIndex = 0; courseIndex < ConfigPattern<GameProgressionMapSettings, GameProgressionCourseSettings>.Instance.Courses.Length; courseIndex++)
        {
            PlayerScore scoreData = UnityService<PersistentManager>.Instance.ProfilePlayerScore;
            PlayerStats statsData = UnityService<PersistentManager>.Instance.ProfilePlayerStats;

            List<ClubHouseConditions.Condition> courseConditionsToMatch = ClubHouseConditionsManager.Instance.RetrieveCourseConditions(courseIndex);

            // Only courses still locked in the score data are checked for the unlock popup.
            bool haveCourseBeenUnlockPopupDisplayedOnece = scoreData.IsCourseUnlocked(courseIndex);
            
            if (haveCourseBeenUnlockPopupDisplayedOnece == false)
            {
                // This per-course flag makes each unlock popup appear at most once; it is set and
                // flagged for save before the popup is shown.
                if (statsData.HaveDisplayCourseUnlockPopup[courseIndex] == false)
                {
                    bool bCourseIsCompleted = scoreData.IsCourseCompletedWithCondition(courseIndex, courseConditionsToMatch);

                    // The total across all courses is checked against this course's star
                    // condition.
                    int numberOfStarsEarned = scoreData.GetTotalObjectivesEarned();

                    bool haveEnoughStars = scoreData.HaveEnoughStarsWithCondition(numberOfStarsEarned, courseConditionsToMatch);

                    if ((bCourseIsCompleted == true)
                        && (haveEnoughStars == true))
                    {
                        statsData.HaveDisplayCourseUnlockPopup[courseIndex] = true;
                        UnityService<PersistentManager>.Instance.Profile.FlagForSave(ProfileName.PlayerStats);

                        CourseInfo courseInfo = ConfigPattern<GameProgressionMapSettings, GameProgressionCourseSettings>.Instance.Courses[courseIndex];

                        MessagePopup.OnButtonClickHandler callback = UnlockCourseNotificationPopupCallback;

                        MessagePopup.Instance.Show(string.Format(Localization.instance.Get("id_new_course_unlock_description"), Localization.instance.Get(courseInfo.CourseName)), Localization.instance.Get("id_common_ok"), callback, Localization.instance.Get("id_new_course_unlock_title"));

                        // Stops after one popup, so at most one course unlock is announced per
                        // call.
                        break;
                    }
                }
            }
        }
    }

    void UnlockCourseNotificationPopupCallback(int buttonIndex, string buttonText)
    {
    }

    void EnteringCourseSelectPopup()
    {
        // The popup is filled from the current course without the options Start passed as true.
        CourseSelectPopup.InitInfo(UnityService<TransientDataManager>.Instance.CurrentCourseInfo, false, false);
        EnableCourseSelectPopupMenu(true);
        BackToCourseSelectButtonGO.SetActive(false);
        // The map collider is disabled while the popup is open.
        ManagerSingleton<MapScrollingManager>.Instance.EnableMapCollider(false);
    }

    public CourseInfo GetCurrentSelectedCourseInfo()
    {
        if (CourseSelectPopup != null)
        {
            // Returns null when the popup is missing or has no focused course.
            if (CourseSelectPopup.CurrentFocusMenuCourseInfo != null)
            {
                return CourseSelectPopup.CurrentFocusMenuCourseInfo;
            }
        }

        return null;
    }

    public void MapIsReady()
    {
        CourseInfo currentCourseInfo = ConfigPattern<GameProgressionMapSettings, GameProgressionCourseSettings>.Instance.Courses[UnityService<PersistentManager>.Instance.ProfilePlayerStats.LastCourseIndexSelected];

        // CourseNumber is 1-based, so subtracting 1 gives the course index; a last unlocked hole
        // of 0 means nothing is unlocked yet.
        if (UnityService<PersistentManager>.Instance.ProfilePlayerScore.GetLastUnlockedHoleInCourse(currentCourseInfo.CourseNumber - 1) == 0)
        {
            // Goes through Instance rather than this object, so it acts on the cached singleton.
            Instance.UnlockFirstHole();
            UnityService<PersistentManager>.Instance.ProfilePlayerStats.SetLastMapPosition(0);
        }
    }

    public void OnlyAllowBackToMainMenu()
    {
        BackToCourseSelectButtonGO.SetActive(false);
        ManagerSingleton<MapScrollingManager>.Instance.EnableMapCollider(false);

        // Disables each hole's button callback and tweener, leaving only the way back to the main
        // menu, which the FTUE animation then shows.
        for (int iHole = 0; iHole < LevelPrefabs.Count; iHole++)
        {
            LevelPrefabs[iHole].DisableButtonCallback();
            LevelPrefabs[iHole].DisableTweener();
        }

        BackToMainMenuFtueAnim.Play();
    }

    public void DisableCourseSelection()
    {
        BackToCourseSelectButtonGO.SetActive(false);
    }
}
