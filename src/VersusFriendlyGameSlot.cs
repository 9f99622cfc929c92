/*
 * Shows one stroke-game match in the versus menu list and forwards its selection, with the stored
 * MatchId, to VersusMainMenu. Callers set MatchId, then show or hide the ranked medal through
 * SetRankedLevel and the countdown through DisplayTimeRemaining or HideTimer. The timer keeps the
 * last positive tick count, so that reaching zero asks TurnBasedMatchManager to refresh this match
 * only once.
 */
using System;
using UnityEngine;


	public class VersusFriendlyGameSlot : MonoBehaviour
	{
		private VersusMainMenu _rootMenuObject;
		private string _matchId;

		public GameObject		StrokesDisplayParent;
		public GameObject		GameCompleteDisplayParent;
		public GameObject		GameCompleteWonParent;
		public GameObject		GameCompleteLostParent;
		public GameObject		GameCompleteTiedParent;
		public GameObject		RankedMedalObject;
		public GameObject		TimerDisplayParent;

		public UILabel			StrokesGameStatusLabel;
		public UILabel			StrokesNextLevelNumLabel;
		public UISprite			StrokesNextLevelFlagSprite;
		public UILabel			StrokesOpponentNameLabel;
		public UILabel			StrokesRelativeScoreLabel;
		public UILabel			StrokesTimerLabel;
		public UILabel			StrokesTitleLabel;
		public WebImageDisplay	StrokesImageDisplay;

		private UILabel			_rankLabel;
		private UISprite		_rankSprite;
		/// <summary>
		/// Tick count of the last positive time shown; zero means the timer has already run out or
		/// has not yet shown a positive time.
		/// </summary>
		private long			_lastRemainingTicks;

		public string MatchId
		{
			get { return _matchId; }
			set { _matchId = value; }
		}

		private void Awake()
		{
			_rootMenuObject = FindObjectOfType<VersusMainMenu>();
			
			StrokesTitleLabel.text = Localization.instance.Get("id_versus_stroke_game");
			
			// These lookups run before the medal is deactivated, because GetComponentInChildren
			// skips inactive objects by default.
			_rankLabel = RankedMedalObject.GetComponentInChildren<UILabel>();
			_rankSprite = RankedMedalObject.GetComponentInChildren<UISprite>();
			RankedMedalObject.SetActive(false);
		}

		private void OnDestroy ()
		{
			StrokesDisplayParent =null;
			GameCompleteDisplayParent =null;
			GameCompleteWonParent =null;
			GameCompleteLostParent =null;
			GameCompleteTiedParent =null;
			StrokesNextLevelFlagSprite.material = null;
			StrokesNextLevelFlagSprite =null;
			StrokesImageDisplay =null;
			_rootMenuObject =null;
		}
		
		private void OnSlotSelected()
		{
			_rootMenuObject.OnSlotSelected(_matchId);
		}

		public void SetRankedLevel(int rankLevel)
		{
			string	medalSprite = ConfigPattern<RankedPlayDataSettings, RankedPlaySettings>.Instance.GetMedalSpriteNameForRank(rankLevel);
			// A null or empty sprite name hides the medal rather than showing a blank one.
			if (!string.IsNullOrEmpty(medalSprite))
			{
				_rankSprite.spriteName = medalSprite;
				_rankLabel.text = rankLevel.ToString();
				RankedMedalObject.SetActive(true);
			}
			else
			{
				RankedMedalObject.SetActive(false);
			}
		}

		public void DisplayTimeRemaining(TimeSpan timeRemaining)
		{
			if(timeRemaining.Ticks > 0)
			{
				// Days are not shown: 1 day, 2 h, 3 min and 4 s display as 02:03:04.
				StrokesTimerLabel.text = string.Format("{0:D2}:{1:D2}:{2:D2}", timeRemaining.Hours, timeRemaining.Minutes, timeRemaining.Seconds);
				_lastRemainingTicks = timeRemaining.Ticks;
			}
			else
			{
				// We hit the end of the timer. Refresh.
				StrokesTimerLabel.text = "00:00:00";
				// The refresh runs only when the time goes from positive to zero or below. Later
				// calls see 0 here and skip it, and a slot first shown already expired never
				// triggers one.
				if(_lastRemainingTicks > 0)
				{
					UnityService<TurnBasedMatchManager>.Instance.RefreshMatchInList(MatchId);
				}
				_lastRemainingTicks = 0;
			}
			
			if(!TimerDisplayParent.gameObject.activeSelf)
			{
				TimerDisplayParent.gameObject.SetActive(true);
			}
		}

		public void HideTimer()
		{
			if(TimerDisplayParent.gameObject.activeSelf)
			{
				TimerDisplayParent.gameObject.SetActive(false);
			}
		}
	}
