/*
 * A scaling popup shop for power-ups. It binds the configured power-ups to shop items and lets the
 * player highlight one. The player can buy a bundle when none are owned, or equip or unequip one
 * that is in stock. OnOpen decides each power-up's availability from putting state, versus match
 * rules and mulligan state, then highlights an item and refreshes the stock and button.
 * OnPowerUpSelected drives the buy or equip path through PowerUpManager, the saved inventory and
 * wallet, and the not-enough-money popup. Closing fades the background, hides the menu and shows
 * the HUD again.
 */
using Holoville.HOTween;
using UnityEngine;
using System.Collections.Generic;

public class PowerUpMenu : ScalingMenu<PowerUpMenu>
{
    public UILabel PowerUpName;
    public UILabel PowerUpCost;
    public UILabel PowerUpQuantityForCostLabel;
    public UILabel PowerUpDescription;
    public UISprite PowerUpCostIcon;
    public GameObject PowerUpLabelGroup;
    public UILabel CurrencyLabel;
    public GameObject BuyButton;
    public string GreenButtonSprite;
    public string RedButtonSprite;
    public PowerUpShopItem[] PowerUpItems;
    public UILabel[] PowerUpQuantities;
    public UIPanel BackgroundAndCurrencyPanel;

    /// <summary>
    /// The power-up this menu treats as equipped; None means nothing is. It is taken from
    /// PowerUpManager on open and changed by equip or unequip.
    /// </summary>
    private PowerUpType _pendingPowerUp = PowerUpType.None;

    private List<PowerUpStats> _powerUpStatsList;
    private PowerUpStats _highlightedPowerUp;

    private UIImageButton _cachedSelectionImageButton;
    private UISprite _cachedSelectionButtonSprite;
    private UILabel _cachedSelectionButtonLabel;
    /// <summary>
    /// Both arrays are indexed by (int)PowerUpType and sized for six entries, so PowerUpItems and
    /// the config list must follow the enum order.
    /// </summary>
    private UISprite[] _cachedPowerUpSprite = new UISprite[6];
    private bool[] _powerUpAvailable = new bool[6];

    public PowerUpStats HighlightedPowerUpStats
    {
        get { return _highlightedPowerUp; }
    }

    /// <summary>
    /// Caches the buy button's image button, sprite and label, since UpdateDisplayedInfo restyles
    /// them on every refresh.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        _cachedSelectionImageButton = BuyButton.GetComponent<UIImageButton>();
        _cachedSelectionButtonSprite = BuyButton.GetComponentInChildren<UISprite>();
        _cachedSelectionButtonLabel = BuyButton.GetComponentInChildren<UILabel>();

        //initializing power ups
        _powerUpStatsList = ConfigPattern<PowerUpConfig, UnityPowerUpConfig>.Instance.Config.PowerUpStatList;

        // The n-th config entry is bound to the n-th shop item. Every item starts available, with
        // its enabled sprite.
        int count = 0;
        foreach (PowerUpStats powerUpStats in _powerUpStatsList)
        {
            PowerUpItems[count].Stats = powerUpStats;

            _cachedPowerUpSprite[count] = PowerUpItems[count].GetComponentInChildren<UISprite>();
            _cachedPowerUpSprite[count].spriteName = PowerUpItems[count].EnabledSpriteName;
            _powerUpAvailable[count] = true;
            count++;
        }

        // When the close tween finishes, OnPowerUpMenuClosed hides the menu and restores the HUD.
        OnCompleteCloseEvent += OnPowerUpMenuClosed;

        // The menu starts hidden; OnOpen activates it again.
        gameObject.SetActive(false);
        BackgroundAndCurrencyPanel.gameObject.SetActive(false);
    }

    protected override void OnDestroy()
    {
        // Drops references to scene objects and cached components before the base teardown runs.
        PowerUpCostIcon = null;
        BuyButton = null;

        for (int i = 0; i < PowerUpItems.Length; i++)
        {
            PowerUpItems[i] = null;
        }

        _cachedSelectionImageButton = null;
        _cachedSelectionButtonLabel = null;

        for (int i = 0; i < _cachedPowerUpSprite.Length; i++)
        {
            _cachedPowerUpSprite[i] = null;
        }

        base.OnDestroy();
    }

    private void Update()
    {

    }

    public void OnPowerUpSelected()
    {
        if (IgnoreInputs)
            return;

        // Nothing happens when no item is highlighted or the highlighted one is unavailable.
        if (_highlightedPowerUp != null && _powerUpAvailable[(int)_highlightedPowerUp.Type])
        {
            // With zero in stock, this press is a purchase. Input stays locked until the buy
            // completes or the store popup is answered.
            if (UnityService<PersistentManager>.Instance.ProfilePowerUpInventory.GetQuantity(_highlightedPowerUp.Type) == 0)
            {
                IgnoreInputs = true;

                // Example: a cost of 500 with 300 in the wallet opens the not-enough-money popup.
                // With 500 or more, the purchase goes through at once, with no confirm popup.
                if (UnityService<PersistentManager>.Instance.ProfileWallet.GetValue(_highlightedPowerUp.CurrencyType) < _highlightedPowerUp.Cost)
                {
                    UnityService<MarketingServices>.Instance.LogNotEnoughSCPowerUp(_highlightedPowerUp.Type.ToString());

                    DisplayStorePopup();
                }
                else
                {
                    OnPowerUpBuyConfirmed();
                }
            }
            else
            {
                // equip power up
                if (_pendingPowerUp != _highlightedPowerUp.Type)
                {
                    ManagerSingleton<PowerUpManager>.Instance.DeactivateAllAndEffects(true);
                    ManagerSingleton<PowerUpManager>.Instance.Activate(_highlightedPowerUp.Type);
                    ManagerSingleton<PowerUpManager>.Instance.ActivatePowerUpEffect(_highlightedPowerUp.Type, false);

                    _pendingPowerUp = _highlightedPowerUp.Type;
                    // The label group is hidden while a power-up is equipped and shown when none
                    // is.
                    ShowPowerUpLabels(false);

                    CloseMenu();
                }
                else
                {
                    ManagerSingleton<PowerUpManager>.Instance.DeactivateAllAndEffects(true);

                    _pendingPowerUp = PowerUpType.None;
                    ShowPowerUpLabels(true);

                    CloseMenu();
                }
            }
        }
    }

    public void OnBackSelected()
    {
        CloseMenu();
    }

    public void CloseMenu()
    {
        // The background panel fades out alongside the base close animation.
        HOTween.To(BackgroundAndCurrencyPanel, TransitionTime, new TweenParms().Prop("alpha", 0f));
        Close();
    }

    public string GetSpriteNameForHighlightedPowerUp()
    {
        if (_highlightedPowerUp != null)
        {
            return _highlightedPowerUp.SpriteName;
        }
        return string.Empty;
    }

    /// <summary>
    /// Ignored for an unavailable type. The previous highlight is first set back to its enabled or
    /// disabled sprite, then the new item gets its selected sprite.
    /// </summary>
    public void SetFocusItem(PowerUpType itemType)
    {
        int itemIndex = (int)itemType;
        if (!_powerUpAvailable[itemIndex])
            return;

        if (_highlightedPowerUp != null)
        {
            int itemIndex2 = (int)_highlightedPowerUp.Type;
            if (_powerUpAvailable[itemIndex2])
            {
                _cachedPowerUpSprite[itemIndex2].spriteName = PowerUpItems[itemIndex2].EnabledSpriteName;
            }
            else
            {
                _cachedPowerUpSprite[itemIndex2].spriteName = PowerUpItems[itemIndex2].DisabledSpriteName;
            }
        }

        _highlightedPowerUp = PowerUpItems[itemIndex].Stats;
        _cachedPowerUpSprite[itemIndex].spriteName = PowerUpItems[itemIndex].SelectedSpriteName;

        UpdateDisplayedInfo();
    }

    protected override void OnOpen()
    {
        UnityService<MarketingServices>.Instance.LogVisitMenu("PowerUpShop");
        gameObject.SetActive(true);
        ManagerSingleton<HUDController>.Instance.Hide();

        BackgroundAndCurrencyPanel.gameObject.SetActive(true);
        BackgroundAndCurrencyPanel.alpha = 0f;
        HOTween.To(BackgroundAndCurrencyPanel, TransitionTime, new TweenParms().Prop("alpha", 1f));

        // Syncs with whatever PowerUpManager already has active, so the button shows Unequip for
        // that power-up.
        _pendingPowerUp = ManagerSingleton<PowerUpManager>.Instance.GetActivatedPowerUp();

        ShowPowerUpLabels(_pendingPowerUp == PowerUpType.None);

        PowerUpDescription.text = string.Empty;

        // While putting, these five are unavailable; Mulligan is decided separately below.
        if (ManagerSingleton<SimulationManager>.Instance.IsPutting())
        {
            SetPowerUpAvailability(PowerUpType.LuckyBall, false);
            SetPowerUpAvailability(PowerUpType.AirSpin, false);
            SetPowerUpAvailability(PowerUpType.HandBrake, false);
            SetPowerUpAvailability(PowerUpType.NoWindNoLie, false);
            SetPowerUpAvailability(PowerUpType.PowerShot, false);
        }
        else
        {
            SetPowerUpAvailability(PowerUpType.LuckyBall, true);
            SetPowerUpAvailability(PowerUpType.AirSpin, true);
            SetPowerUpAvailability(PowerUpType.HandBrake, true);
            SetPowerUpAvailability(PowerUpType.NoWindNoLie, true);
            SetPowerUpAvailability(PowerUpType.PowerShot, true);
        }

        // Mulligan is unavailable before the first shot of the level and after it has been used.
        if (UnityService<ScoreManager>.Instance.ShotsForLevel == 0 || ManagerSingleton<PowerUpManager>.Instance.MulliganConsumed)
        {
            SetPowerUpAvailability(PowerUpType.Mulligan, false);
        }
        else
        {
            SetPowerUpAvailability(PowerUpType.Mulligan, true);
        }
        // Availability is set before highlighting, so the highlight can skip unavailable items.
        HighlightFirstAvailableItem();
        DisplayStock();
        UpdateDisplayedInfo();

        base.OnOpen();
    }

    private void SetPowerUpAvailability(PowerUpType type, bool available)
    {
        // In a versus game, a power-up missing from the match's allowed list is forced
        // unavailable, whatever the caller passed.
        if (UnityService<TransientDataManager>.Instance.IsVersusGame() && !UnityService<TurnBasedMatchManager>.Instance.CurrentTurnBasedMatch.CustomData.AvailablePowerups.Contains(type))
        {
            available = false;
        }

        if (available)
        {
            _cachedPowerUpSprite[(int)type].spriteName = PowerUpItems[(int)type].EnabledSpriteName;
            _powerUpAvailable[(int)type] = true;
        }
        else
        {
            _cachedPowerUpSprite[(int)type].spriteName = PowerUpItems[(int)type].DisabledSpriteName;
            _powerUpAvailable[(int)type] = false;
        }
    }

    private void HighlightFirstAvailableItem()
    {
        // Keeps the current highlight while it is still available. Otherwise it focuses the
        // lowest-index available item. If none is available, the highlight stays as it was,
        // possibly null.
        if (_highlightedPowerUp == null || !_powerUpAvailable[(int)_highlightedPowerUp.Type])
        {
            for (int i = 0; i < 6; i++)
            {
                if (_powerUpAvailable[i])
                {
                    SetFocusItem((PowerUpType)i);
                    break;
                }
            }
        }
        else
        {
            SetFocusItem(_highlightedPowerUp.Type);
        }
    }

    private void UpdateDisplayedInfo()
    {
        // The wallet label always shows soft currency with thousands separators.
        CurrencyLabel.text = UnityService<PersistentManager>.Instance.ProfileWallet.GetValue(WalletName.SoftCurrency).AddCommaBetweenThousand();
        if (_highlightedPowerUp != null)
        {
            // Name, Cost, description
            this.PowerUpName.text = _highlightedPowerUp.LocalizeName;
            this.PowerUpDescription.text = _highlightedPowerUp.Type.ToDescription();

            // There are three button states: Buy (green, with cost and bundle size) when none are
            // owned, Equip (green) when owned but not pending, and Unequip (red) when this is the
            // pending power-up.
            if (UnityService<PersistentManager>.Instance.ProfilePowerUpInventory.GetQuantity(_highlightedPowerUp.Type) == 0)
            {
                _cachedSelectionImageButton.normalSprite = GreenButtonSprite;
                _cachedSelectionImageButton.hoverSprite = GreenButtonSprite;
                _cachedSelectionImageButton.pressedSprite = GreenButtonSprite;
                _cachedSelectionButtonSprite.spriteName = GreenButtonSprite;
                _cachedSelectionButtonLabel.text = Localization.instance.Get("id_powerUpMenu_buy");
                PowerUpCost.text = _highlightedPowerUp.Cost.AddCommaBetweenThousand();
                PowerUpCost.gameObject.SetActive(true);
                PowerUpCostIcon.gameObject.SetActive(true);
                PowerUpQuantityForCostLabel.text = string.Format(Localization.instance.Get("id_powerUpMenu_quantityForCost"), _highlightedPowerUp.NumberInBundle);
                PowerUpQuantityForCostLabel.gameObject.SetActive(true);
            }
            else if (_pendingPowerUp != _highlightedPowerUp.Type)
            {
                //equip
                _cachedSelectionImageButton.normalSprite = GreenButtonSprite;
                _cachedSelectionImageButton.hoverSprite = GreenButtonSprite;
                _cachedSelectionImageButton.pressedSprite = GreenButtonSprite;
                _cachedSelectionButtonSprite.spriteName = GreenButtonSprite;
                _cachedSelectionButtonLabel.text = Localization.instance.Get("id_powerUpMenu_equip");
                PowerUpCost.gameObject.SetActive(false);
                PowerUpCostIcon.gameObject.SetActive(false);
                PowerUpQuantityForCostLabel.gameObject.SetActive(false);
            }
            else
            {
                //unequip
                _cachedSelectionImageButton.normalSprite = RedButtonSprite;
                _cachedSelectionImageButton.hoverSprite = RedButtonSprite;
                _cachedSelectionImageButton.pressedSprite = RedButtonSprite;
                _cachedSelectionButtonSprite.spriteName = RedButtonSprite;
                _cachedSelectionButtonLabel.text = Localization.instance.Get("id_powerUpMenu_unequip");
                PowerUpCost.gameObject.SetActive(false);
                PowerUpCostIcon.gameObject.SetActive(false);
                PowerUpQuantityForCostLabel.gameObject.SetActive(false);
            }

            // The buy button takes the tint of the highlighted item's sprite.
            _cachedSelectionButtonSprite.color = _cachedPowerUpSprite[(int)_highlightedPowerUp.Type].color;

            // An unavailable item overrides the label chosen above with Unavailable and hides the
            // cost.
            if (!_powerUpAvailable[(int)_highlightedPowerUp.Type])
            {
                _cachedSelectionButtonLabel.text = Localization.instance.Get("id_powerUpMenu_unavailable");
                PowerUpCost.gameObject.SetActive(false);
                PowerUpCostIcon.gameObject.SetActive(false);
                PowerUpQuantityForCostLabel.gameObject.SetActive(false);
            }
        }
        else
        {
            PowerUpName.text = string.Empty;
            PowerUpDescription.text = string.Empty;
            _cachedSelectionButtonLabel.text = Localization.instance.Get("id_powerUpMenu_unavailable");
            this.PowerUpCost.gameObject.SetActive(false);
            this.PowerUpCostIcon.gameObject.SetActive(false);
            this.PowerUpQuantityForCostLabel.gameObject.SetActive(false);
        }
    }

    private void DisplayStock()
    {
        // Runs from PowerShot's enum value up to index 5, writing for example "x 3" for each
        // type's owned count.
        for (int i = (int)PowerUpType.PowerShot; i < 6; i++)
        {
            PowerUpQuantities[i].text = "x " + UnityService<PersistentManager>.Instance.ProfilePowerUpInventory.GetQuantity((PowerUpType)i);
        }
    }

    /// <summary>
    /// Button index 0 cancels; any other index confirms.
    /// </summary>
    private void OnBuyPopupResult(int buttonIndex, string buttonText)
    {
        if (buttonIndex == 0)
        {
            OnPowerUpBuyCanceled();
        }
        else
        {
            OnPowerUpBuyConfirmed();
        }
    }

    /// <summary>
    /// Adds a full bundle to the inventory, withdraws its cost and records the purchase, then
    /// refreshes the display. Example: a 3-pack costing 500 takes 500 from the wallet and raises
    /// stock from 0 to 3, so the button turns to Equip.
    /// </summary>
    private void OnPowerUpBuyConfirmed()
    {
        IgnoreInputs = false;

        UnityService<PersistentManager>.Instance.ProfilePowerUpInventory.Add(_highlightedPowerUp.Type, _highlightedPowerUp.NumberInBundle);
        UnityService<PersistentManager>.Instance.ProfileWallet.Withdraw(_highlightedPowerUp.CurrencyType, _highlightedPowerUp.Cost, "PowerUp Pack");
        UnityService<PersistentManager>.Instance.ProfilePlayerStats.RegisterPowerUpPurchased(_highlightedPowerUp.Type, _highlightedPowerUp.NumberInBundle, false);

        DisplayStock();

        UpdateDisplayedInfo();
    }

    private void OnPowerUpBuyCanceled()
    {
        IgnoreInputs = false;
    }

    private void OnPowerUpMenuClosed()
    {
        gameObject.SetActive(false);
        BackgroundAndCurrencyPanel.gameObject.SetActive(false);
        ManagerSingleton<HUDController>.Instance.Show();
    }

    /// <summary>
    /// The negative button is passed before the positive one; StorePopupCallback treats index 1 as
    /// Yes.
    /// </summary>
    private void DisplayStorePopup()
    {
        MessagePopup.OnButtonClickHandler callback =
            new MessagePopup.OnButtonClickHandler(StorePopupCallback);

        string title = Localization.instance.Get("id_not_enough_money_title");
        string msg = Localization.instance.Get("id_not_enough_money_popupMsg");
        MessagePopup.Instance.Show(msg,
            Localization.instance.Get("id_common_no"), // negative
            Localization.instance.Get("id_common_yes"), // positive
            callback, title, false);
    }

    private void StorePopupCallback(int buttonIndex, string buttonText)
    {
        // Yes logs and requests a move to the in-app purchase shop. Either answer unlocks input.
        if (buttonIndex == 1)
        {
            UnityService<MarketingServices>.Instance.LogNotEnoughSCPopupYes(); 
            UnityService<GameFlowService>.Instance.RequestTransition(GameFlowContextGroup.kContextGroupID, (uint)GameFlowContextGroup.ContextID.IAPShop);
        }
        else { UnityService<MarketingServices>.Instance.LogNotEnoughSCPopupNo(); }
        IgnoreInputs = false;
    }

    private void OnCurrencySelected()
    {
        UnityService<GameFlowService>.Instance.RequestTransition(GameFlowContextGroup.kContextGroupID, (uint)GameFlowContextGroup.ContextID.IAPShop);
    }

    public void ShowPowerUpLabels(bool show)
    {
        // PowerUpLabelGroup is optional; without it, this does nothing.
        if (PowerUpLabelGroup == null)
            return;

        PowerUpLabelGroup.SetActive(show);
    }
}
