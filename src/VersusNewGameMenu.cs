/*
 * Shows every configured versus game type as a horizontally scrolling slot and starts a new match
 * for the one the player enters. DisplayAllSlots builds slots in MenuPositionIndex order, with
 * only the first game while the versus tutorial is unfinished. Update loads slot textures one by
 * one on a timer and makes only the slot centered by UICenterOnChild clickable. OnEnterSelected
 * checks the open-match limit and VIP rules before handing off to the owning VersusBettingMenu or
 * showing a popup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class VersusNewGameMenu : MonoBehaviour
{
    /// <summary>
    /// Seconds between successive texture loads in Update.
    /// </summary>
    private const float kDisplayDeltaTime = 0.1f;

    public UIDraggablePanel NewGamesPanel;
    public UIGrid ScrollGrid;
    public VersusNewGameSlot VersusNewGame;
    public UILabel OfflineErrorLabel;
    public GameObject BackButtonNotificationGO;
    public UILabel BackButtonNotificationLabel;
    
    private VersusBettingMenu _owner;
    public VersusBettingMenu Owner { get { return _owner; } set { _owner = value; } }

    private List<VersusNewGameSlot> _versusSlots = new List<VersusNewGameSlot>();

    /// <summary>
    /// Last centered object seen, so clickability is recomputed only when the centered slot
    /// changes.
    /// </summary>
    private GameObject _currentCenteredObject;
    private UICenterOnChild _cachedUICenterOnChild;

    /// <summary>
    /// Index of the next slot whose texture Update will load, and the seconds accumulated since
    /// loading began.
    /// </summary>
    private int _currentUpdateDisplayIndex;
    private float _cumulateDisplayTime;

    private void Awake()
    {
        this.OfflineErrorLabel.enabled = false;

        // Cached once; Update reads its centeredObject every frame.
        this._cachedUICenterOnChild = this.ScrollGrid.GetComponent<UICenterOnChild>();

        if (NFtueManager.Instance.InFtue)
        {
            NFtueManager.Instance.ExecuteTutorial();
        }
    }

    private void OnDestroy()
    {
        ClearVersusGameSlot();
        this.ScrollGrid = null;
        this.VersusNewGame = null;
        this._versusSlots = null;
        this._owner = null;
    }
    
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
        IList<VersusGameData> gameDatas = ConfigPattern<VersusGameDataSettings, VersusGameSettings>.Instance.VersusGameDataList.OrderBy(x => x.MenuPositionIndex).ToList();
        
        // Every slot receives the panel's world position as its base position in Init.
        Vector3 basePosition = this.NewGamesPanel.transform.position;

        // During an unfinished versus tutorial only the lowest MenuPositionIndex entry is shown;
        // the config list must hold at least one entry then.
        if (NFtueManager.Instance.InFtue && !NFtueManager.Instance.HasFinishedVersusTutorial)
        {
            VersusGameData versusGameData = gameDatas[0];

            VersusNewGameSlot displaySlot = Instantiate(this.VersusNewGame) as VersusNewGameSlot;

            Transform transf = displaySlot.transform;
            transf.parent = this.ScrollGrid.transform;
            transf.localScale = Vector3.one;
            displaySlot.OnEnterSelected += this.OnEnterSelected;
            displaySlot.Init(versusGameData, basePosition);

            _versusSlots.Add(displaySlot);
        }
        else
        {
            foreach (VersusGameData versusGameData in gameDatas)
            {
                VersusNewGameSlot displaySlot = Instantiate(this.VersusNewGame) as VersusNewGameSlot;

                Transform transf = displaySlot.transform;
                transf.parent = this.ScrollGrid.transform;
                transf.localScale = Vector3.one;
                displaySlot.OnEnterSelected += this.OnEnterSelected;
                displaySlot.Init(versusGameData, basePosition);
                _versusSlots.Add(displaySlot);
            }
        }
        // Fixed column width; repositionNow makes the grid lay out its new children.
        ScrollGrid.cellWidth = 500.0f;
        ScrollGrid.repositionNow = true;
    }

    void ClearVersusGameSlot()
    {
        foreach (VersusNewGameSlot slot in _versusSlots)
        {
            slot.OnEnterSelected -= this.OnEnterSelected;
            Destroy(slot.gameObject);
        }
        _versusSlots.Clear();
        this.NewGamesPanel.ResetPosition();
    }

    public void OnEnterSelected(int gameTypeId)
    {
        // The limit is counted against all of the player's turn-based matches, using the same 5 or
        // 10 as GetMaxGameSlots.
        if (UnityService<TurnBasedMatchManager>.Instance.TurnBasedMatches.Count < GetMaxGameSlots())
        {
            // A VIP game type without membership shows the membership popup instead of opening the
            // options menu.
            if (ConfigPattern<VersusGameDataSettings, VersusGameSettings>.Instance.GetVersusGameData(gameTypeId).Type == VersusGameType.VIP && !UnityService<PersistentManager>.Instance.ProfilePlayerStats.HasVipMembership)
            {
                MessagePopup.Instance.RequestVipMembershipPopup();
            }
            else
            {
                Owner.GoToSingleGameOptionMenu(gameTypeId);
            }
        }
        else
        {
            if (!UnityService<PersistentManager>.Instance.ProfilePlayerStats.HasVipMembership)
            {
                // The 10 filled into the message matches GetMaxGameSlots' VIP limit.
                MessagePopup.Instance.Show(string.Format(Localization.instance.Get("id_versus_notEnoughSlotsWithoutVIP"), 10), Localization.instance.Get("id_common_no"), Localization.instance.Get("id_common_yes"), NotVIPPopupCallback);
            }
            else
            {
                MessagePopup.Instance.Show(Localization.instance.Get("id_versus_not_enough_slots_ranked"), Localization.instance.Get("id_common_ok"));
            }
        }
    }
    
    public void NotVIPPopupCallback(int buttonIndex, string buttonText)
    {
        // Here button index 1 leads to the store, unlike VersusGameListMenu's callback, which uses
        // index 0.
        if (buttonIndex == 1)
        {
            this.Owner.GoToStore();
        }
    }

    public void OnActiveGamesSelected()
    {
        Owner.GoToActiveGameListMenu();
    }

    private void Update()
    {
        // Loads at most one texture per frame, and slot k only once accumulated time reaches 0.1 ×
        // k: slot 0 loads on the first frame, slot 3 after 0.3 seconds.
        if (this._currentUpdateDisplayIndex < this._versusSlots.Count)
        {
            this._cumulateDisplayTime += Time.deltaTime;
            if (this._cumulateDisplayTime >= kDisplayDeltaTime * this._currentUpdateDisplayIndex)
            {
                this._versusSlots[this._currentUpdateDisplayIndex].LoadTexture();
                this._currentUpdateDisplayIndex++;
            }            
        }

        if (this._currentCenteredObject != this._cachedUICenterOnChild.centeredObject)
        {
            this._currentCenteredObject = this._cachedUICenterOnChild.centeredObject;
            // Only the slot whose GameObject is the centered one accepts clicks; all others are
            // turned off.
            for (int i = 0; i < this._versusSlots.Count; i++)
            {
                if (this._versusSlots[i].gameObject != this._currentCenteredObject)
                {
                    this._versusSlots[i].SetClickable(false);
                }
                else
                {
                    this._versusSlots[i].SetClickable(true);
                }
            }
        }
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
