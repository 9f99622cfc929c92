using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Base for leaderboard widgets: fetches, builds slots, ranks them and creates one display item per
/// slot.
/// </summary>
public abstract class LeaderboardWidgetBase<T> : MonoBehaviour where T : ShortLeaderboardDisplayItemBase
{
	public delegate void LeaderboardFetchCompletedHandler(RequestResult result);
	
	/// <summary>
    /// Occurs when fetch leaderboard completed.
    /// </summary>
    public event LeaderboardFetchCompletedHandler LeaderboardFetchCompleted;
	public UILabel           				FriendsTitle				= null;
	public UILabel           				AccessingLabel				= null;
	public GameObject        				HeaderContainer				= null;
	public GameObject 						SlotPrefab					= null;
	public FacebookLoginButton 				FacebookButton				= null;
	public GameObject	     				FacebookParentButton		= null;
	public bool					     		FacebookButtonEnabled		= true;
	/// <summary>
	/// With 4, up to 3 server entries are shown, plus the player's slot when it isn't among them.
	/// </summary>
	public int               				NbSlots             		= 4;        // Number of total slots (including my slot - X)
    public int               				SlotStartPosY       		= -94;      //95 - (69 / 2)
    public int               				SlotDeltaY          		= 60;
	public bool								DontDisplayItems			= false;	// Do not show items on the ui, but keep data. (Case of a leaderboard widget that's not on the screen, but we want to keep the data)
	public bool								DontDisplayMark				= false;	// Do not display star and a eagle mark in a description on the right bottom
	
	/// <summary>
    /// Gets or sets the owner.
    /// </summary>
    /// <value>
    /// The owner.
    /// </value>
	public GameObject Owner{ protected get; set; }
	
	/// <summary>
	/// defense - Конвертирует балы из и в леадерборд
	/// </summary>
	/// <param name='lbScore'>
	/// Lb score - балы леадерборда
	/// </param>
	/// <param name='value1'>
	/// Value1 - первое значение
	/// </param>
	/// <param name='value2'>
	/// Value2 - второе значение
	/// </param>
	protected abstract void ConvertFromLeaderboardScore(int lbScore, out int? value1, out int? value2);
	/// <summary>
	/// value1 is treated as the score and value2 as the points by the comparers below.
	/// </summary>
	protected abstract void ConvertToLeaderboardScore(int? value1, int? value2, out int lbScore);
	
	protected WWWPlayer.Leaderboard _leaderboard = new WWWPlayer.Leaderboard();
    protected WWWPlayer.LeaderboardEntry _myLeaderboardEntry;
    protected List<LeaderboardPlayerSlot> _playerSlots = new List<LeaderboardPlayerSlot>();
    protected LeaderboardPlayerSlot _mySlot = new LeaderboardPlayerSlot();
    protected List<T> _playerDisplayItems = new List<T>();
	protected LeaderboardCollection _leaderboardCollection;
	protected string _requestUid;
	
	public List<LeaderboardPlayerSlot> PlayerSlots { get { return _playerSlots; } }
	public LeaderboardPlayerSlot MySlot { get { return _mySlot; } }
	
	protected virtual void Awake()
	{
		if(FacebookButton != null && FacebookButtonEnabled)
		{
			FacebookButton.OnFacebookLoginSuccess += RefreshLeaderboard;
			FacebookButton.OnFacebookLogoutSuccess += RefreshPlayerName;
			FacebookButton.OnFacebookFetchNameSuccess += RefreshPlayerName;
		}
	}

	/// <summary>
	/// Handlers are removed under the same condition they were added in Awake, so the two must stay
	/// in step.
	/// </summary>
	protected virtual void OnDestroy() //called on exit
	{
		if(FacebookButton != null && FacebookButtonEnabled)
		{
			FacebookButton.OnFacebookLoginSuccess -= RefreshLeaderboard;
			FacebookButton.OnFacebookLogoutSuccess -= RefreshPlayerName;
			FacebookButton.OnFacebookFetchNameSuccess -= RefreshPlayerName;
		}
		
		DestroyPlayerDisplayItems();
		Reset();
		
		FriendsTitle = null;
		AccessingLabel = null;
		HeaderContainer = null;
		SlotPrefab = null;
		FacebookButton = null;
		FacebookParentButton = null;
	}
	
	protected virtual void OnDisable()
	{
		// Data is kept while switching pages of the owner menu, and reset only when the owner is
		// gone or inactive.
		if(IsQuitLeaderboardMenu())		//this is to ensure that we reset on quit and not on change of menu pages
		{
			Reset();
		}
	}
	
	protected bool IsQuitLeaderboardMenu()
	{
		return (Owner == null || !Owner.activeSelf);
	}
	
	protected void DestroyPlayerDisplayItems()
	{
		for(int i = 0;i < _playerDisplayItems.Count;i++)
		{
			Destroy(_playerDisplayItems[i].gameObject);
			_playerDisplayItems[i] = null;
		}
		
		_playerDisplayItems.Clear();
	}
	
	protected virtual void Reset()
	{
		_requestUid = null;
		ShowAccessingLabel(true);
	}
	
	protected virtual void RefreshLeaderboard()
	{
		if(enabled)
		{
			RetrieveLeaderboardFromServer();
		}
	}
	
	/// <summary>
	/// The player's item is found by its current name text, so this has to run before that text
	/// changes.
	/// </summary>
	protected virtual void RefreshPlayerName()
	{
		//Update name for my slot that has already been populated
		if(_mySlot != null )
		{
			for(int i = 0;i < _playerDisplayItems.Count;i++)
			{
				var playerDisplayItem = _playerDisplayItems[i] as ShortLeaderboardDisplayItemBase;
				if(playerDisplayItem != null && _mySlot.name == playerDisplayItem.GetName())
				{
					_mySlot.name = GetMyName();
					playerDisplayItem.DisplayPlayerName(_mySlot);
				}
			}
		}
	}
	
	public virtual void RetrieveLeaderboardFromServer()
	{
		ResetBeforeSendingRequest();
        SendLeaderboardRequest();
	}
	
	/// <summary>
	/// A fresh uid per request makes replies to earlier requests fail the uid check on completion.
	/// </summary>
	protected virtual void ResetBeforeSendingRequest()
	{		
		_requestUid = LeaderboardConvertor.GenerateUid(GetType().Name);
		
		if(_leaderboard == null)
		{
			_leaderboard = new WWWPlayer.Leaderboard();
		}
		else 
		{
			_leaderboard.Reset();
		}
		
		_myLeaderboardEntry = null;
		_mySlot.Reset();
		_playerSlots.Clear();

		DestroyPlayerDisplayItems();
	}
		
	public virtual void SetLeaderboardCollection(LeaderboardCollection collection)
	{
		_leaderboardCollection = collection;
	}
	
	protected abstract void SendLeaderboardRequest();
	
	protected virtual void FetchLeaderboard(LeaderboardName target, LeaderboardCollection type, string leaderboardId = "")
	{
		FetchLeaderboardRequest request = new FetchLeaderboardRequest();		
		request.SetupRequest(target, type, leaderboardId);
		// The uid is captured now, so a later reset makes this reply stale.
		request.RequestUid = _requestUid;	//to valid the callback
		request.OnCompleted += OnFetchLeaderboardCompleted;
		UnityService<WWWManager>.Instance.Commit(request);
	}
	
	protected virtual void OnFetchLeaderboardCompleted(RequestResult result, FetchLeaderboardRequest request)
	{
	}
	
	protected virtual void ExecuteLeaderboardFetchCompletedCallback(RequestResult result)
	{
		if(LeaderboardFetchCompleted != null)
		{
			LeaderboardFetchCompleted(result);
		}
	}
	
	// Create slot from Leaderboard and display them
    protected virtual void DisplayOnlineLeaderboard()
    {
        CreateMySlot();		
		// One slot is reserved for the player, so server entries take at most NbSlots - 1.
		int lbSlotCount = Mathf.Min(_leaderboard.Items.Count, NbSlots - 1);		
		PopulatePlayerSlots(lbSlotCount);		
		PopulatePlayerDisplayItems();
    }
	
	protected virtual void DisplayOfflineLeaderboard(bool isOnline)
	{
        CreateMySlot(isOnline);        
		// Offline, the list holds only the player's slot.
		_playerSlots.Add(_mySlot);		
		PopulatePlayerDisplayItems();
	}
    
    // Prepare my slot
    protected virtual void CreateMySlot(bool isOnline = true)
    {
        _myLeaderboardEntry = null;
        if(isOnline)
        {
            if(_leaderboard != null)
            {
                _myLeaderboardEntry = _leaderboard.PlayerScore;
                if(_myLeaderboardEntry == null || !_myLeaderboardEntry.IsValid())
                {
                    // Falls back to searching the items by the active player's id when the server
                    // sends no usable player score.
                    _myLeaderboardEntry = _leaderboard.FindPlayer(UnityService<PersistentManager>.Instance.Players.ActivePlayer.Id);
                }
            }
            
            if(_myLeaderboardEntry != null && _myLeaderboardEntry.IsValid())
            {
                _mySlot = CreateMySlotWithOnlineEntry(_myLeaderboardEntry);
            }
			else
			{
                _mySlot = CreateMySlotOffline();
                _myLeaderboardEntry = null;
			}
        }
        else
        {
            _mySlot = CreateMySlotOffline();
        }
    }

	protected virtual string GetMyName()
	{
		string myName = UnityService<PersistentManager>.Instance.Players.ActivePlayer.Name;

		if(myName != "LocalUser") 
		{
			return myName;
		}

		return Localization.instance.Get("id_common_you");
	}
	
	// Create online player slots
    protected virtual void PopulatePlayerSlots(int slotCount)
    {
        int lastTopEntryValue;
        bool isTopEntriesIncludingMe;
        CreatePlayerSlots(slotCount, out isTopEntriesIncludingMe, out lastTopEntryValue);		
		RankPlayerSlots(); //ranking the player slots
        
        // add my slot
        if(isTopEntriesIncludingMe)
        {
            // The player is replaced by the ranked copy from the list so highlighting and rank
            // match that entry.
            _mySlot = _playerSlots.Find(
				(LeaderboardPlayerSlot x) => 
				{
					return x.id == _mySlot.id;
				}
			);
        }
        else
        {
            // Calculate rank based on extrapolation
            LeaderboardPlayerSlot lastTopPlayerSlot = null;
            if(_playerSlots.Count > 0)
            {
                lastTopPlayerSlot = _playerSlots[(_playerSlots.Count - 1)];
            }

            _playerSlots.Add(_mySlot);

            if(lastTopPlayerSlot == null)
            {
                _mySlot.rank = 1;
            }
            else
            {
                int comparisonResult = ComparePlayerSlotValues(lastTopPlayerSlot, _mySlot);
                // A negative result means the player ranks above the last shown entry, so the
                // whole list is sorted and ranked again.
                if(comparisonResult < 0)
                {
                    SortPlayerSlots(); 
                    RankPlayerSlots();
                }
                else if(comparisonResult == 0)
                {
                    _mySlot.rank = lastTopPlayerSlot.rank;
                }
                else
                {
                    ExtrapolateMyRank(lastTopEntryValue, lastTopPlayerSlot);
                }
            }
        }
    }
	
	protected virtual void CreatePlayerSlots(int slotCount, out bool isTopEntriesIncludingMe, out int lastTopEntryValue)
	{
		int lbPlayerSlots = 0;
		lastTopEntryValue = 0;
		isTopEntriesIncludingMe = false;
		while(lbPlayerSlots < slotCount && lbPlayerSlots < _leaderboard.Items.Count)
        {
            WWWPlayer.LeaderboardEntry entry = _leaderboard.Items[lbPlayerSlots++];
            if(entry == null || !entry.IsValid())
            {
                continue;
            }
            
            LeaderboardPlayerSlot playerSlot = CreateSlot(entry);			
            _playerSlots.Add(playerSlot);           
            lastTopEntryValue = entry.Value;            
            if(!isTopEntriesIncludingMe && entry.Player.Id == _mySlot.id)
            {
                isTopEntriesIncludingMe = true;
            }
        }
	}
	
	protected abstract LeaderboardPlayerSlot CreateSlot(WWWPlayer.LeaderboardEntry entry);
	protected abstract LeaderboardPlayerSlot CreateMySlotWithOnlineEntry(WWWPlayer.LeaderboardEntry myEntry);
	protected abstract LeaderboardPlayerSlot CreateMySlotOffline();
	
	//rank the player versus the precedent player in the list
	protected virtual void RankPlayerSlots()
	{
		int lastRank = 0;//the last used rank
		int sameRankCount = 1;//how many player have the same rank
		for(int i = 0;i < _playerSlots.Count;i++)
		{
			//if the rank is not yet setted up, or the current player is not
			//equal to the precedent one then sum the rank and restore rank count to 0
			if(lastRank == 0 || ComparePlayerSlotValues(_playerSlots[i], _playerSlots[i-1]) != 0)
			{
				lastRank += sameRankCount;
				sameRankCount = 1;
			}
			else//else increment the players count who have the same rank.
			{
				sameRankCount++;
			}
			
			_playerSlots[i].rank = lastRank;	//apply the new rank
		}
	}
	
	protected virtual void SortPlayerSlots()
	{
		_playerSlots.Sort(PlayerSlotComparer);
	}
	
	protected virtual void ExtrapolateMyRank(int lastTopEntryValue, LeaderboardPlayerSlot lastTopPlayerSlot)
	{
		// The extrapolated rank is never better than one below the last shown entry, nor worse
		// than the total count.
		int lastTopRank = (int) lastTopPlayerSlot.rank + 1;
		int myCalculatedRank;
		int lbCount = _leaderboard.Count;
		if(lbCount <= 0)
		{
			lbCount = _leaderboard.Items.Count;
		}
		// If I don't have a score yet, then the number of the entries
		// increases by 1 so my entry is included in the calculation
		if(_myLeaderboardEntry == null)
		{
			lbCount++;
		}
		
		if(lbCount > 0) 
		{
			int myValue;
			if(_myLeaderboardEntry != null)
			{
				myValue = _myLeaderboardEntry.Value;
			}
			else
			{
				ConvertToLeaderboardScore(_mySlot.value1, _mySlot.value2, out myValue);
			}
	
	        // The gap to the last shown value is divided by the average value step over the
	        // unshown entries; for example, (1000 - 400) / (1000 / (10 - 3)) = 600 / 142 = 4,
	        // clamped afterwards. The step is kept at least one, for example when lastTopEntryValue is
	        // smaller than the unshown count.
	        myCalculatedRank = (lastTopEntryValue - myValue) / Mathf.Max(1, lastTopEntryValue / (lbCount - (_playerSlots.Count - 1)));
	        _mySlot.rank = Mathf.Clamp(myCalculatedRank, lastTopRank, lbCount);
		}
        else
        {
            _mySlot.ResetRank();
        }
	}
	
	/// <summary>
	/// A positive result means slot1 ranks above slot2: a lower score, or more points on an equal
	/// score, ranks higher.
	/// </summary>
	protected virtual int ComparePlayerSlotValues(LeaderboardPlayerSlot slot1, LeaderboardPlayerSlot slot2)
	{
		int res;
		bool done = PlayerSlotValueNullCheck(slot1.value1, slot2.value1, out res);

		if(done)
			return res;
		
		done = PlayerSlotValueNullCheck(slot1.value2, slot2.value2, out res);
		
		if(done)
			return res;
		
		//both are equal
		if(slot1.value1 == slot2.value1 && slot1.value2 == slot2.value2)
		{
			return 0;
		}
		
		//players' score is less than slot's, then it's rank is greater
		if(slot1.value1 < slot2.value1 || (slot1.value1 == slot2.value1 && slot1.value2 > slot2.value2))
			return 1;
		
		return -1;
	}
	
	/// <summary>
	/// Sorting comparer that matches ComparePlayerSlotValues: a lower score comes first, and on an
	/// equal score more points come first, so it sorts from best rank down.
	/// </summary>
	protected virtual int PlayerSlotComparer(LeaderboardPlayerSlot x, LeaderboardPlayerSlot y)
	{
		int res;
		bool done = PlayerSlotValueNullCheck(x.value1, y.value1, out res);

		if(done)
			return res;

		done = PlayerSlotValueNullCheck(x.value2, y.value2, out res);
		
		if(done)
			return res;
		
		res = x.value1.Value.CompareTo(y.value1.Value);

		if(res == 0)
		{
			res = y.value2.Value.CompareTo(x.value2.Value);
		}
		
		return res;
	}
	
	/// <summary>
	/// A null value counts as greater, so slots with no value sort last; true means the comparison
	/// is already decided.
	/// </summary>
	protected virtual bool PlayerSlotValueNullCheck(int? slot1Value, int? slot2Value, out int res)
	{
		res = 0;

		if(slot1Value == null && slot2Value == null)
		{
			res = 0;
			return true;
		}
		
		if(slot2Value == null)
		{
			res = 1;
			return true;
		}
		
		if(slot1Value == null)
		{
			res = -1;
			return true;
		}
		
		return false;
	}
	
	public virtual void AdjustPlayerSlotsIfMismatched(List<LeaderboardPlayerSlot> refPlayerSlots)
	{
		if(refPlayerSlots == null || refPlayerSlots.Count == 0)
		{
			return;
		}
		
		if(_playerSlots == null || _playerSlots.Count == 0)
		{
			return;
		}
		
		bool hasChanged = false;
		for(int i = 0;i < _playerSlots.Count;i++)
		{
			LeaderboardPlayerSlot refPlayerSlot = refPlayerSlots.Find(
				(LeaderboardPlayerSlot x) => 
				{
					return x.id == _playerSlots[i].id;
				}
			);

			//find by cpm id
			if(refPlayerSlot != null && (_playerSlots[i].IsMismatched(refPlayerSlot)))
			{
				// Values taken from the reference slot are copied into the slot, which is then
				// sorted and ranked again.
				_playerSlots[i].Copy(refPlayerSlot);
				hasChanged = true;
			}
		}
		
		if(hasChanged)
		{
			SortPlayerSlots();
			RankPlayerSlots();
		}
	}

	public virtual void PopulatePlayerDisplayItems()
	{	
		if(DontDisplayItems)
			return;

		ShowAccessingLabel(false);
		ShowHeader(true);
		
		for(int i = 0; i < _playerSlots.Count; i++)
		{
			GameObject slotObject = NGUITools.AddChild(gameObject, SlotPrefab);
			// Items are stacked downward, SlotDeltaY apart, starting at SlotStartPosY.
			slotObject.transform.localPosition = new Vector3(0, SlotStartPosY - (SlotDeltaY * i), 0);
			slotObject.SetActive(true);
			
			// The component is looked up by the type name of T, so the prefab must carry a
			// component with exactly that name.
			T displayItem = slotObject.GetComponent(typeof(T).Name) as T; 
			_playerDisplayItems.Add(displayItem);
			
			DisplayPlayerSlotProgression(_playerSlots[i], displayItem, _playerSlots[i].value1 != null, _playerSlots[i].value2 != null);
			displayItem.DisplayPlayerName(_playerSlots[i]);
			displayItem.DisplayerPlayerAvatar(_playerSlots[i]);
            displayItem.DisplayPlayerHighlighted(_playerSlots[i].id == _mySlot.id);
			
			if(!DontDisplayMark)
			{
				displayItem.DisplayMark(_playerSlots[i]);
			}
		}
	}
	
	protected abstract void DisplayPlayerSlotProgression(LeaderboardPlayerSlot target, T slot, bool hasValue1, bool hasValue2);
	
	protected virtual void ShowHeader(bool show)
	{
		ShowHeaderContainer(show);
		ShowTitle(show);
	}

	public void ShowFacebookButton(bool show)
	{
		if(FacebookParentButton == null)
		{
			return;
		}

		if(!FacebookButtonEnabled)
		{
			if(FacebookParentButton.activeSelf)
			{
				FacebookParentButton.SetActive(false);	//to hide always when alwaysopened=true
			}
		}
		else
		{
			FacebookParentButton.SetActive(show);
		}
	}
	
	private void ShowTitle(bool show)
	{
		if(FriendsTitle != null)
		{
			FriendsTitle.gameObject.SetActive(show);
		}
	}
	
	private void ShowAccessingLabel(bool show)
	{
		if(AccessingLabel != null)
		{
			AccessingLabel.gameObject.SetActive(show);
		}
	}
	
	private void ShowHeaderContainer(bool show)
	{
		if(HeaderContainer != null)
		{
			HeaderContainer.gameObject.SetActive(show);
		}
	}
	
	protected string GetDebugLogHeader()
	{
		return gameObject.name + " ";
	}
}
