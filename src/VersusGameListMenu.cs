/*
 * Lists the player's turn-based matches as scrollable slots and forwards slot actions to the
 * owning VersusBettingMenu. DisplayAllSlots rebuilds every slot from TurnBasedMatchManager, then
 * RepositionSlotsByTurnStatus sorts them so matches where it is the player's turn come first and
 * stacks them by the grid's cell height. UpdateMatchInfo refreshes one slot and re-sorts. Each
 * frame, Update turns off slots far from the panel's scroll position. ClearVersusGameSlot must run
 * before slots are rebuilt or the menu is destroyed so event handlers are removed.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class VersusGameListMenu : MonoBehaviour
{
    /// <summary>
    /// Distance in local units beyond which a slot is deactivated by Update.
    /// </summary>
    private const float DisplaySlotOffset = 1000.0f;
    
    public VersusGameListDisplay GameListDisplay;
    public UIDraggablePanel HolesResultPanel;
    public UIGrid ScrollGrid;
    public VersusGameDataSlot VersusGameData;
    public GameObject NoGameGO;
    public GameObject BackButtonNotificationGO;
    public UILabel BackButtonNotificationLabel;
    
    private VersusBettingMenu _owner;
    public VersusBettingMenu Owner { get { return _owner; } set { _owner = value; } }
    private List<VersusGameDataSlot> _versusSlots = new List<VersusGameDataSlot>();

    /// <summary>
    /// Clears slots first, while the list and panel references are still set, then drops
    /// references.
    /// </summary>
    private void OnDestroy()
    {
        this.ClearVersusGameSlot();
        this.GameListDisplay = null;
        this.ScrollGrid = null;
        this.VersusGameData = null;
        this._versusSlots = null;
        this._owner = null;
    }
    
    private void Update()
    {
        // A slot stays active when the gap between its distance from the grid origin and the
        // panel's y offset is under 1000; with the panel at y 200, a slot at y -600 gives 400 and
        // stays on, one at y -1500 gives 1300 and is turned off.
        if (this._versusSlots != null && this._versusSlots.Count > 0)
        {
            float localHolesResultPanelPositionY = HolesResultPanel.transform.localPosition.y;
            float localPositionY = 0.0f;
            for (int i = 0; i < this._versusSlots.Count; i++)
            {
                if (this._versusSlots[i] != null)
                {
                    localPositionY = this._versusSlots[i].gameObject.transform.localPosition.y;
                    if (Mathf.Abs((Mathf.Abs(localPositionY)) - localHolesResultPanelPositionY) < DisplaySlotOffset)
                    {
                        this._versusSlots[i].gameObject.SetActive(true);
                    }
                    else
                    {
                        this._versusSlots[i].gameObject.SetActive(false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Slot limit for concurrent matches: 10 with VIP membership, 5 without.
    /// </summary>
    public int GetMaxGameSlots()
    {
        if (UnityService<PersistentManager>.Instance.ProfilePlayerStats.HasVipMembership)
        {
            return 10;
        }
        else
        {
            return 5;
        }
    }

    public void DisplayAllSlots()
    {
        this.ClearVersusGameSlot();

        VersusGameData versusGameData;

        foreach (WWWPlayer.TurnBasedMatch match in UnityService<TurnBasedMatchManager>.Instance.TurnBasedMatches)
        {
            // Each match's display settings come from config by its game type id.
            versusGameData = ConfigPattern<VersusGameDataSettings, VersusGameSettings>.Instance.GetVersusGameData(match.GameTypeId);

            VersusGameDataSlot displaySlot = Instantiate(this.VersusGameData) as VersusGameDataSlot;

            Transform transf = displaySlot.transform;
            transf.parent = this.ScrollGrid.transform;
            transf.localScale = Vector3.one;
            // Position is zeroed here because RepositionSlotsByTurnStatus sets the final place
            // after the loop.
            transf.localPosition = Vector3.zero;

            displaySlot.OnDetailSelected += this.OnDetailSelected;
            displaySlot.OnPlaySelected += this.OnPlaySelected;
            displaySlot.OnDoneSelected += this.OnDoneSelected;
            displaySlot.OnAcceptSelected += this.OnAcceptSelected;
            displaySlot.OnDeclineSelected += this.OnDeclineSelected;
            // The slot's owner is assigned only after Init and SetMatchInfo, so those calls run
            // with no owner set.
            displaySlot.Init(versusGameData, null);
            displaySlot.SetMatchInfo(match, false);
            displaySlot.Owner = this._owner;
            _versusSlots.Add(displaySlot);
        }

        this.RepositionSlotsByTurnStatus();
        this.HolesResultPanel.ResetPosition();
    }

    public void RepositionSlotsByTurnStatus()
    {
        // List.Sort is unstable, so slots that compare equal may swap order between calls.
        this._versusSlots.Sort(CompareSlotsByTurnStatus);
        for (int i = 0; i < this._versusSlots.Count; i++)
        {
            Transform thisTransform = this._versusSlots[i].transform;
            float posZ = thisTransform.localPosition.z;
            // Stacks slots downward by index, keeping each one's z; with cellHeight 150 the third
            // slot goes to y -300.
            thisTransform.localPosition = new Vector3(0.0f, -ScrollGrid.cellHeight * i, posZ);
        }
    }

    /// <summary>
    /// Orders MyTurn matches before all others; two MyTurn or two non-MyTurn matches compare equal.
    /// Each call looks up both states from TurnBasedMatchManager by MatchId.
    /// </summary>
    private static int CompareSlotsByTurnStatus(VersusGameDataSlot x, VersusGameDataSlot y)
    {
        TurnBasedMatchManager.MatchState xMatchState = UnityService<TurnBasedMatchManager>.Instance.GetMatchState(x.MatchId);
        TurnBasedMatchManager.MatchState yMatchState = UnityService<TurnBasedMatchManager>.Instance.GetMatchState(y.MatchId);
        
        int retVal = 0;
        
        if (xMatchState == TurnBasedMatchManager.MatchState.MyTurn && yMatchState != TurnBasedMatchManager.MatchState.MyTurn) 
        { 
            retVal = -1; 
        } 
        else if (xMatchState != TurnBasedMatchManager.MatchState.MyTurn && yMatchState == TurnBasedMatchManager.MatchState.MyTurn) 
        { 
            retVal = 1;
        }
        return retVal;
    }

    public void UpdateMatchInfo(WWWPlayer.TurnBasedMatch match)
    {
        // Matches with no slot on screen are ignored.
        VersusGameDataSlot slot = this._versusSlots.Find(x => x.MatchId == match.Id);
        if (slot != null)
        {
            slot.SetMatchInfo(match, true);
            this.RepositionSlotsByTurnStatus();
        }
    }
    
    void ClearVersusGameSlot()
    {
        foreach (VersusGameDataSlot slot in this._versusSlots)
        {
            slot.OnDetailSelected -= this.OnDetailSelected;
            slot.OnPlaySelected -= this.OnPlaySelected;
            slot.OnDoneSelected -= this.OnDoneSelected;
            slot.OnAcceptSelected -= this.OnAcceptSelected;
            slot.OnDeclineSelected -= this.OnDeclineSelected;
            Destroy(slot.gameObject);
        }
        this._versusSlots.Clear();
        // Scrolls the panel back to its start, since the content it positioned is gone.
        this.HolesResultPanel.ResetPosition();
    }
    
    public void OnDetailSelected(string matchId)
    {
        Owner.GoToGameDetailsMenu(matchId);
    }

    public void OnAcceptSelected(string matchId)
    {
        Owner.AcceptMatch(matchId);
    }

    public void OnDeclineSelected(string matchId)
    {
        Owner.DeclineMatch(matchId);
    }

    public void OnDoneSelected(string matchId)
    {
        Owner.DoneMatch(matchId);
    }

    public void OnPlaySelected(string matchId)
    {
        Owner.PlayMatch(matchId);
    }

    /// <summary>
    /// Button index 0 leads to the store; any other button does nothing.
    /// </summary>
    public void NotVIPPopupCallback(int buttonIndex, string buttonText)
    {
        if (buttonIndex == 0)
        {
            this.Owner.GoToStore();
        }
    }

    public void OnStartNewGameSelected()
    {
        Owner.GoToNewGameListMenu();
    }

    public void UpdateNotification(int count)
    {
        // Does nothing unless both notification objects are assigned; a count of zero or less
        // hides the badge and resets its text to "0".
        if (this.BackButtonNotificationGO != null && this.BackButtonNotificationLabel != null)
        {
            if (count > 0)
            {
                this.BackButtonNotificationGO.SetActive(true);
                this.BackButtonNotificationLabel.text = count.ToString();
            }
            else
            {
                this.BackButtonNotificationLabel.text = "0";
                this.BackButtonNotificationGO.SetActive(false);
            }
        }
    }
}
