/*
 * Top bar menu that shows total stars, rank level and medal, and either a VIP badge or a buy-VIP
 * button, plus a dark overlay used to fade out before a game-flow context switch. Awake subscribes
 * to ScheduledNotification events, which OnDestroy removes, rearranges the bar for players who
 * never played ranked mode, and pushes pending scores. Update refreshes the labels only when
 * _uiDirty is set and PersistentManager has loaded, so callers use SetUIDirty after data changes.
 * Subclasses fill in the empty virtual hooks for notifications, listeners and badges.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class TopMenu : BaseMenu
{
	/// <summary>
	/// Alpha the DarkenPanel is tweened to when shown.
	/// </summary>
	private const float _darkPanelOpacity = 1.0f;
	
	// Scene inspector reference
	public GameObject		SettingsButton;
	public UILabel			TotalStarsLabel;
	public UILabel			RankLevelLabel;
	public UISprite			RankMedal;
	public UIPanel			DarkenPanel;
	public Transform		StarsRoot;
	public Transform		RankRoot;
	public Transform		VIPMembershipRoot;
	public Transform		BuyVIPRoot;

	// private members
	private GameFlowContextGroup.ContextID _nextContextId = 0;
	/// <summary>
	/// Set while a dark panel fade runs, so overlapping ShowDarkPanel calls are ignored.
	/// </summary>
	private bool _darkPanelTweening = false;
	/// <summary>
	/// Starts true so the first Update fills in the labels.
	/// </summary>
	protected bool _uiDirty = true;
	public bool IsTakingScreenshot{ get; set;} 

	#region MonoBehaviour
	protected virtual void Awake()
	{
		// bug fix if through deeplink, the topmenu will not enter background and awake will be called
		SetupNotificationListeners();
		
		InitBadges();
		
		// Scheduled Notification
		ScheduledNotification.OnReady 			+= OnScheduledNotificationReady ;
		ScheduledNotification.OnUnreadChanged 	+= OnScheduledNotificationUnreadChanged ;
		UpdateScheduledNotification() ;

		if ( !UnityService<PersistentManager>.Instance.ProfilePlayerStats.HasPlayedRankedMode )
		{
			RankRoot.gameObject.SetActive( false );
			// VIP moves left by the stars' x before the stars move to the rank's x, e.g. VIP at
			// 300 and stars at 100 put VIP at 200; the order matters because StarsRoot's old x is
			// read here.
			VIPMembershipRoot.localPosition = new Vector3( VIPMembershipRoot.localPosition.x - StarsRoot.localPosition.x, VIPMembershipRoot.localPosition.y, VIPMembershipRoot.localPosition.z );
			BuyVIPRoot.localPosition = VIPMembershipRoot.localPosition;
			StarsRoot.localPosition = new Vector3( RankRoot.localPosition.x, StarsRoot.localPosition.y, StarsRoot.localPosition.z );
		}
		// Exactly one of the VIP badge and the buy-VIP button is shown.
		VIPMembershipRoot.gameObject.SetActive( UnityService<PersistentManager>.Instance.ProfilePlayerStats.HasVipMembership);
		BuyVIPRoot.gameObject.SetActive( !UnityService<PersistentManager>.Instance.ProfilePlayerStats.HasVipMembership);

		UnityService<PersistentManager>.Instance.ProfilePlayerScore.UpdatePendingScores();

		UnityService<ScreenSleepManager>.Instance.EnableScreenSleep();
	}

	protected override void OnApplicationPause( bool pause )
	{
		base.OnApplicationPause( pause );

		// WHEN RETURNING TO APP -------------
		if ( !pause )
		{
			UnityService<PersistentManager>.Instance.ProfilePlayerScore.UpdatePendingScores() ; //check for new scores to upload
		}
	}
	
	protected virtual void OnDestroy()
	{
		UnsetupNotificationListeners();
		
		// Scheduled Notification
		ScheduledNotification.OnReady 			-= OnScheduledNotificationReady ;
		ScheduledNotification.OnUnreadChanged 	-= OnScheduledNotificationUnreadChanged ;
	}
	
	protected virtual void Start()
	{
	}

	#endregion

	public void SetUIDirty()
	{
		_uiDirty = true;
	}

	protected override void Update()
	{
		base.Update();
		
		if( _uiDirty )
		{
			// The flag stays set, so the refresh is retried each frame until data has loaded.
			if( UnityService<PersistentManager>.Instance.IsLoaded() == false )
			{
				return;
			}
			
			_uiDirty = false;

			TotalStarsLabel.text = UnityService<PersistentManager>.Instance.ProfilePlayerScore.GetTotalObjectivesEarned().AddCommaBetweenThousand();
			
			if( UnityService<PersistentManager>.Instance.ProfilePlayerStats.HasPlayedRankedMode )
			{
				int rank = UnityService<PersistentManager>.Instance.ProfilePlayerStats.GetRankLevel();
				RankLevelLabel.text = rank.ToString();
				
				string medalSpriteNameForRank = RankedPlayDataSettings.Instance.GetMedalSpriteNameForRank( rank );
				// With no sprite name for the rank, the previous medal sprite is kept.
				if ( !string.IsNullOrEmpty( medalSpriteNameForRank ) )
				{
					RankMedal.spriteName = medalSpriteNameForRank;
				}
			}

			VIPMembershipRoot.gameObject.SetActive( UnityService<PersistentManager>.Instance.ProfilePlayerStats.HasVipMembership);
			BuyVIPRoot.gameObject.SetActive( !UnityService<PersistentManager>.Instance.ProfilePlayerStats.HasVipMembership);
		}
	}
	
	public void EnableSettingsButton( bool enable, float timeToScale = 1f )
	{
		if( SettingsButton!=null )
		{
			// Scale 0 shrinks the button away when disabled; enabled tweens to 0.9 on x and y.
			Vector3 toScale = Vector3.zero;
			
			if( enable )
			{
				toScale = new Vector3( 0.9f, 0.9f, 1f );
			}
			
			HOTween.To( SettingsButton.transform, timeToScale, new TweenParms().Prop( "localScale", toScale ).Ease( EaseType.EaseOutExpo ) );
		}
	}

	public void OnVipButtonClicked()
	{
		if(!IsTakingScreenshot)
			MessagePopup.Instance.RequestVipMembershipPopup();
	}

	#region Dark Panel
	public void ShowDarkPanel( bool show, GameFlowContextGroup.ContextID nextContextId = 0, float timeToFade = 0.3f )
	{
		// A call during a running fade is ignored entirely, including its nextContextId.
		if ( DarkenPanel != null &&
		     !_darkPanelTweening )
		{
			_nextContextId = nextContextId ;
			_darkPanelTweening = true ;
			if ( show )
			{
				HOTween.To( DarkenPanel, timeToFade, new TweenParms().Prop( "alpha", _darkPanelOpacity ).OnComplete( OnDarkPanelFadeComplete ) );
			}
			else
			{
				HOTween.To( DarkenPanel, timeToFade, new TweenParms().Prop( "alpha", 0f ).OnComplete( OnDarkPanelFadeComplete ) );
			}
		}
	}
	
	void OnDarkPanelFadeComplete()
	{
		// The transition fires only after a fade that was given a nonzero context, and the id is
		// cleared so it fires once.
		if ( _nextContextId > 0 )
		{
			RequestContextTransition( _nextContextId, false ) ;
			_nextContextId = 0 ;
		}
		// Cleared last so a new fade can start only after this completion has run.
		_darkPanelTweening = false ;
	}
	#endregion

	#region Scheduled Notification
	protected virtual void UpdateScheduledNotification()
	{
	}
	
	private void OnScheduledNotificationReady()
	{
		UpdateScheduledNotification() ;
	}
	
	private void OnScheduledNotificationUnreadChanged( ScheduledNotification.Identifier id )
	{
		UpdateScheduledNotification() ;
	}

	protected virtual void SetupNotificationListeners()
	{
	}

	protected virtual void UnsetupNotificationListeners()
	{
	}
	#endregion Scheduled Notification

	protected virtual void InitBadges()
	{
		// Resets the badge counts for the None and Other categories.
		UnityService<MenuBadgeManager>.Instance.BadgeCounts.ResetBadgeCount(BadgeCategory.None);
		UnityService<MenuBadgeManager>.Instance.BadgeCounts.ResetBadgeCount(BadgeCategory.Other);
	}

	protected bool PassFtueCondition()
	{
		// True whenever NFtueManager reports InFtue as false.
		return NFtueManager.Instance.InFtue == false;
	}
}
