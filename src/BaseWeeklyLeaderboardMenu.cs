/*
 * Runs a two-tab leaderboard screen in which only one leaderboard widget is visible at a time.
 * SetCurrentLeaderboard records the chosen collection and looks up its widget. It then calls
 * EnableCurrentLeaderboard, which walks every collection, activates only the current widget and
 * highlights only its tab. A tab is highlighted by moving it forward in z from one shared starting
 * depth and by swapping its sprite. The info popup is tracked by a flag that is changed only by
 * the open and close handlers.
 */
using UnityEngine;

public class BaseWeeklyLeaderboardMenu<T, M> : MonoBehaviour
    where T : MonoBehaviour
    where M : BaseMenu
{
    /// <summary>
    /// The offset is subtracted from _initialTabPosZ. With a starting z of 0, a highlighted tab
    /// sits at -5 and an unhighlighted tab returns to 0.
    /// </summary>
    protected const float kHighlightedTabOffset = 5.0f; // How far forward the tab goes to highlight itselves
    /// <summary>
    /// HighlightTab swaps between these two sprite names and then calls MakePixelPerfect, so the
    /// new sprite's native size takes effect.
    /// </summary>
    protected const string kHighlightTabSpriteName = "Btn_Tab_On";
    protected const string kNormalTabSpriteName = "Btn_Tab_Off";

    /// <summary>
    /// These are the widgets for PUBLIC and SOCIAL. GetLeaderboard maps each collection to its
    /// widget, and EnableLeaderboard toggles the widget's GameObject.
    /// </summary>
    public T WorldLeaderboard;
    public T FriendLeaderboard;

    /// <summary>
    /// Each tab's transform is cached lazily through the properties below. Both tabs are moved
    /// relative to the single depth captured from WorldTab.
    /// </summary>
    public UISprite WorldTab;
    public UISprite FriendTab;

	public GameObject InfoPopup;
	
	/// <summary>
	/// Only OnInfoPopupOpened and OnInfoPopupClosed set this flag. Init hides the popup without
	/// resetting it.
	/// </summary>
	public bool InfoPopupIsOpen { get; private set; }
	
    /// <summary>
    /// Starts as PUBLIC and is changed only through SetCurrentLeaderboard, together with
    /// _currentLeaderboard.
    /// </summary>
    protected LeaderboardCollection _currentCollection = LeaderboardCollection.PUBLIC;
    /// <summary>
    /// Holds null when the current collection has no mapped widget.
    /// </summary>
    protected T _currentLeaderboard;

    protected Transform _worldTabCachedTransform;
	protected Transform _friendTabCachedTransform;
	/// <summary>
	/// Captured once in Awake from the world tab and used as the base depth for both tabs.
	/// </summary>
	protected float _initialTabPosZ;

    /// <summary>
    /// The lookup is retried on every access while the cache is null, so a tab assigned later is
    /// still picked up.
    /// </summary>
    protected Transform WorldTabCachedTransform
    {
        get
        {
            if (_worldTabCachedTransform == null)
            {
                _worldTabCachedTransform = (WorldTab != null) ? WorldTab.transform : null;
            }
            return _worldTabCachedTransform;
        }
    }

    protected Transform FriendTabCachedTransform
    {
        get
        {
            if (_friendTabCachedTransform == null)
            {
                _friendTabCachedTransform = (FriendTab != null) ? FriendTab.transform : null;
            }
            return _friendTabCachedTransform;
        }
    }

    #region Methods
    /// <summary>
    /// Awake shows the public board first and only then captures the tab depth. Init later
    /// re-applies the tab layout using the captured value.
    /// </summary>
    protected virtual void Awake()
    {
        SetCurrentLeaderboard(LeaderboardCollection.PUBLIC);
        if (WorldTab != null)
        {
            _initialTabPosZ = WorldTabCachedTransform.localPosition.z;
        }
    }
    
	/// <summary>
	/// Drops the references to the widgets and tabs when this object is destroyed.
	/// </summary>
	protected virtual void OnDestroy()
    {
        WorldLeaderboard = null;
        FriendLeaderboard = null;
        WorldTab = null;
        FriendTab = null;
    }

    /// <summary>
    /// Re-applies the visible board and tab state for the current collection, and hides the info
    /// popup.
    /// </summary>
    public virtual void Init()
    {
        EnableCurrentLeaderboard();
		ShowInfoPopup(false);
    }

    /// <summary>
    /// PUBLIC maps to the world widget and SOCIAL to the friend widget. Any other value, Count
    /// included, returns null.
    /// </summary>
    public virtual T GetLeaderboard(LeaderboardCollection collection)
    {
        switch (collection)
        {
            case LeaderboardCollection.PUBLIC: return WorldLeaderboard;
            case LeaderboardCollection.SOCIAL: return FriendLeaderboard;
            default: return null;
        }
    }

    /// <summary>
    /// For an unmapped collection both outputs are null, so callers must check each one separately.
    /// </summary>
    public virtual void GetTab(LeaderboardCollection collection, out Transform trans, out UISprite sprite)
    {
        switch (collection)
        {
            case LeaderboardCollection.PUBLIC:
                trans = WorldTabCachedTransform;
                sprite = WorldTab;
                break;
            case LeaderboardCollection.SOCIAL:
                trans = FriendTabCachedTransform;
                sprite = FriendTab;
                break;
            default:
                trans = null;
                sprite = null;
                break;
        }
    }

    /// <summary>
    /// A collection with no widget is skipped silently.
    /// </summary>
    public virtual void EnableLeaderboard(LeaderboardCollection collection, bool enabled)
    {
        T leaderboard = GetLeaderboard(collection);
        if (leaderboard != null)
        {
            leaderboard.gameObject.SetActive(enabled);
        }
    }

    /// <summary>
    /// The tab keeps its x and y. For example, with a starting z of 2, a highlighted tab moves to
    /// -3 and a normal tab sits at 2.
    /// </summary>
    public virtual void HighlightTab(LeaderboardCollection collection, bool highlighted)
    {
        Transform tabTransform; UISprite tabSprite;
        GetTab(collection, out tabTransform, out tabSprite);

        if (tabTransform != null)
        {
            float offset = highlighted ? kHighlightedTabOffset : 0;
            tabTransform.localPosition = new Vector3(tabTransform.localPosition.x, tabTransform.localPosition.y, _initialTabPosZ - offset);
        }

        if (tabSprite != null)
        {
            string spriteName = highlighted ? kHighlightTabSpriteName : kNormalTabSpriteName;
            tabSprite.spriteName = spriteName;
            tabSprite.MakePixelPerfect();
        }
    }

    public virtual void EnableCurrentLeaderboard()
    {
        // Walks every collection up to Count, so exactly one board is active and highlighted and
        // the rest are off.
        for (LeaderboardCollection collection = LeaderboardCollection.PUBLIC;
             collection < LeaderboardCollection.Count;
             collection++)
        {
            if (collection == _currentCollection)
            {
                EnableLeaderboard(collection, true);
                HighlightTab(collection, true);
            }
            else
            {
                EnableLeaderboard(collection, false);
                HighlightTab(collection, false);
            }
        }
    }

    /// <summary>
    /// The collection is stored before the widget lookup and the refresh, because
    /// EnableCurrentLeaderboard compares against _currentCollection.
    /// </summary>
    public virtual void SetCurrentLeaderboard(LeaderboardCollection collection)
    {
        _currentCollection = collection;
        _currentLeaderboard = GetLeaderboard(collection);

        EnableCurrentLeaderboard();
    }

    /// <summary>
    /// Does nothing when no popup object is assigned.
    /// </summary>
    protected virtual void ShowInfoPopup(bool show)
    {
        if (InfoPopup != null)
        {
            InfoPopup.SetActive(show);
        }
    }

    public virtual void OnFriendLeaderboardClicked()
    {
        SetCurrentLeaderboard(LeaderboardCollection.SOCIAL);
    }

    public virtual void OnWorldLeaderboardClicked()
    {
        SetCurrentLeaderboard(LeaderboardCollection.PUBLIC);
    }
	
	/// <summary>
	/// The flag is set before the popup is shown, so overrides that run after base already see the
	/// new state.
	/// </summary>
	public virtual void OnInfoPopupOpened()
	{
		InfoPopupIsOpen = true;
        ShowInfoPopup(true);
	}
	
	public virtual void OnInfoPopupClosed()
	{
		InfoPopupIsOpen = false;
        ShowInfoPopup(false);
	}
    #endregion
}
