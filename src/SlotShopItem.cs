/*
 * Displays one shop card. SetPackProperty stores the pack, sets the name and soft currency amount
 * and, for purchasable types, sets the icon, shows a loading price and applies any config discount
 * or bonus. The owner menu later fills in prices through SetRegularPrice, SetDiscountPrice or
 * ResetDiscountPromotion. ActiveId is the product to buy: it is the pack id unless the config
 * discount supplies a different id. A click forwards the pack and the card to the owner menu.
 */
using UnityEngine;

public class SlotShopItem : MonoBehaviour
{
	public UILabel ProductName;
	public UISprite ProductIcon;
	public GameObject UnlockableOwnedIndicator;
	public UILabel RegularPrice;
	public GameObject PriceLoadingGroup;

    //Non-discounted soft currency amount ui objects
    public GameObject RegularSoftCurrencyGroup;
    public UILabel RegularSoftCurrency;

    //Current soft currency amount ui objects
    public UILabel CurrentSoftCurrency;
	
	public GameObject PriceDiscountIconGroup;
	public UILabel PriceDiscountRate;
	
	public GameObject PriceDiscountDetailGroup;
	public UILabel PriceOriginal;
	public UILabel PriceWithDiscount;
	
	public GameObject SoftCurrencyBonusIconGroup;
	public UILabel SoftCurrencyBonusRate;
	
	public GameObject SoftCurrencyBonusDetailGroup;
	public UILabel SoftCurrencyOriginal;
	public UILabel SoftCurrencyPlusBonus;

    public GameObject CardGlowFX;
    public GameObject CardDiamondFX;

	private PackData _data;
	private IAPShopMenu _owner;
	/// <summary>
	/// Starts as the pack id. SetPromotion replaces it with a discount id, and
	/// ResetDiscountPromotion restores it.
	/// </summary>
	private string _activeId;

    /// <summary>
    /// Assigned by IAPShopMenu when it creates the card, and used to forward clicks.
    /// </summary>
    public IAPShopMenu Owner { get { return _owner; } set { _owner = value; } }
    public PackData Data { get { return _data; } }
    public string ActiveId { get { return _activeId; } }

	void OnDestroy()
	{
		PriceLoadingGroup = null;
		ProductIcon = null;
		UnlockableOwnedIndicator = null;
		PriceDiscountIconGroup = null;
		PriceDiscountDetailGroup = null;
		SoftCurrencyBonusIconGroup = null;
		SoftCurrencyBonusDetailGroup = null;

		_data = null;
		_owner = null;
	}

    public void SetPackProperty(PackData packData)
    {
        _data = packData;
		_activeId = _data.Id;
		SetProductName(Localization.instance.Get(_data.Description));

        /**
         * Non-discounted soft currency amount
         * Regular+Bonus if there is a bonus (SetSoftCurrencyBonusPromotion)
         */
        if (RegularSoftCurrencyGroup != null)
        {
            // A Facebook connection pack shows the reward amount of the Facebook achievement
            // instead of a pack amount.
            if (packData.Type == PurchaseProductType.FacebookConnection)
            {
                var achiRecord = UnityService<AchievementHandler>.Instance.GetAchievementByIdentifier(AchievementIdentifier.Facebook.ToString());

                RegularSoftCurrencyGroup.SetActive(true);
                SetRegularSoftCurrency(achiRecord.RewardAmount);
            }
            else if (_data.SoftCurrencyToGive > 0)
            {
                // Show Regular Soft Currency amount
                RegularSoftCurrencyGroup.SetActive(true);
                SetRegularSoftCurrency(_data.SoftCurrencyToGive);
            }
            else
            {
                RegularSoftCurrencyGroup.SetActive(false);
            }
        }

        // Show/hide Status
        if (packData.Type != PurchaseProductType.FacebookConnection && packData.Type != PurchaseProductType.SwrvePromotion)
        {
            SetProductIcon(_data.IconSpriteName);
            // The price stays blank with the loading group shown until the store price arrives.
            SetRegularPrice(string.Empty);
            EnableLoadingItem(true);
            SetUnlockableOwned(false);
            SetPromotion(); // User config-defined discount
        }

        // Runs last because it reads the soft currency text set above, which includes any bonus
        // total.
        SetParticleFX();
    }

    public void SetProductName(string name)
    {
        ProductName.text = name;
    }

    public void SetRegularPrice(string price)
    {
		if(RegularPrice != null)
		{
            RegularPrice.text = price.AddCommaBetweenThousand();
        }
    }

    /**
     * Non-discounted soft currency amount
     */
    public void SetRegularSoftCurrency(int softCurrency)
    {
        // This also sets the current amount, which a bonus promotion can later overwrite with the
        // total.
        if (RegularSoftCurrency != null)
        {
            RegularSoftCurrency.text = softCurrency.AddCommaBetweenThousand();
        }
        // Also Set CurrentSoftCurrency (bonus value)
        SetCurrentSoftCurrency(softCurrency);
    }

    public void SetCurrentSoftCurrency(int softCurrency)
    {
        if (CurrentSoftCurrency != null)
        {
            CurrentSoftCurrency.text = softCurrency.AddCommaBetweenThousand();
        }
    }

	public void SetProductIcon(string iconSpriteName)
	{
		if(ProductIcon != null)
		{
			// An empty icon name hides the icon object instead of clearing its sprite.
			if( string.IsNullOrEmpty(iconSpriteName) == false )
			{
				ProductIcon.spriteName = iconSpriteName;
				ProductIcon.MakePixelPerfect();
			}
			else
			{
				ProductIcon.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// An owned card hides its price label and stops loading. Nothing changes when no owned
	/// indicator is assigned.
	/// </summary>
	public void SetUnlockableOwned(bool owned)
	{
		if(UnlockableOwnedIndicator != null)
		{
			UnlockableOwnedIndicator.SetActive(owned);
			RegularPrice.gameObject.SetActive(!owned);
			if(owned)
			{
				EnableLoadingItem(false);
			}
		}
	}

	/// <summary>
	/// A null detail leaves the card unchanged. A non-empty discount id switches ActiveId, and the
	/// rate and bonus are applied independently.
	/// </summary>
	private void SetPromotion()
	{
		
        PackData.DiscountDetail discountDetail = ConfigPattern<IAPDataConfig, IAPData>.Instance.GetDiscountDetail( _data );
		if(discountDetail != null)
		{
			if( !string.IsNullOrEmpty(discountDetail.Id) )
			{
				_activeId = discountDetail.Id;
			}
			
			SetPriceDiscountPromotion(discountDetail.DiscountRate);

			SetSoftCurrencyBonusPromotion(discountDetail.BonusSoftCurrency);
		}
	}

	/// <summary>
	/// A rate of 0 or less leaves the discount icon untouched. For example, a rate of 30 shows
	/// "30%".
	/// </summary>
	private void SetPriceDiscountPromotion(int discountRate)
	{
        if (discountRate > 0)
        {
            EnablePriceDiscountIcon( true );
            if (PriceDiscountRate != null)
            {
                PriceDiscountRate.text = discountRate + "%";
            }				
        }
    }
	
	public void ResetDiscountPromotion()
	{		
		// Restores the pack id as the purchase id and hides both the discount icon and the
		// discount detail. Hiding the detail brings back the regular price label.
		_activeId = _data.Id;
		EnablePriceDiscountIcon( false );
		EnablePriceDiscountDetail( false );
    }

	public void SetDiscountPrice(string regularPrice, string discountPrice)
	{
		// Showing the detail group hides the regular price label.
		EnablePriceDiscountDetail( true );
		
		if(PriceOriginal != null)
		{
			PriceOriginal.text = regularPrice;
		}
		
		if(PriceWithDiscount != null)
		{
			PriceWithDiscount.text = discountPrice;
		}
	}

	/// <summary>
	/// Returns true when ActiveId differs from the pack id, unless the pack is a VIP item and the
	/// membership is already held.
	/// </summary>
	public bool HasDiscountItem()
	{
		//Assumption : discountDetail.Id is always not identical to original Data.Id
		if( !_data.Id.Equals(ActiveId) )
		{
			//If the Vip membership is already owned, discount item portion of the Vip Item should not be applied.
			if( ConfigPattern<IAPDataConfig, IAPData>.Instance.IsVipItem( _data.Id ) == false || UnityService<PersistentManager>.Instance.ProfilePlayerStats.HasVipMembership == false )
			{
				return true;
			}			
		}
		return false;	
	}

	private void SetSoftCurrencyBonusPromotion(int bonus)
	{
        if (bonus > 0)
        {
            EnableSoftCurrencyBounusUI(true);

            // For example, 1000 given with a bonus of 250 gives a rate of 0.25 and a total of
            // 1250. When SoftCurrencyToGive is 0, the float division gives infinity.
            float bonusRate = bonus / (float)_data.SoftCurrencyToGive;
            int totalAmount = _data.SoftCurrencyToGive+bonus;

            if (SoftCurrencyBonusRate != null)
            {
                SoftCurrencyBonusRate.text = bonusRate.ToPercentageString();
            }

            if (SoftCurrencyOriginal != null)
            {
                SoftCurrencyOriginal.text = _data.SoftCurrencyToGive.AddCommaBetweenThousand();
            }

            if (SoftCurrencyPlusBonus != null)
            {
                SoftCurrencyPlusBonus.text = totalAmount.AddCommaBetweenThousand();
            }

            // The current amount shows the total including the bonus.
            SetCurrentSoftCurrency(totalAmount);
        }
    }

	private void EnablePriceDiscountIcon( bool enabled )
	{
		if(PriceDiscountIconGroup != null)
		{
			PriceDiscountIconGroup.SetActive(enabled);
		}
	}

	private void EnablePriceDiscountDetail( bool enabled )
	{
		if(PriceDiscountDetailGroup != null)
		{
			PriceDiscountDetailGroup.SetActive(enabled);
		}
		
		if(RegularPrice != null)
		{
			// The regular price and the discount detail are shown as alternatives to each other.
			RegularPrice.gameObject.SetActive(!enabled);
		}
	}

	private void EnableSoftCurrencyBounusUI(bool enabled)
	{
		if(SoftCurrencyBonusIconGroup != null)
		{
			SoftCurrencyBonusIconGroup.SetActive(enabled);
		}
		
		if(SoftCurrencyBonusDetailGroup != null)
		{
			SoftCurrencyBonusDetailGroup.SetActive(enabled);
		}

        if (RegularSoftCurrencyGroup != null)
        {
            // The bonus groups replace the regular amount group.
            RegularSoftCurrencyGroup.SetActive(!enabled);
        }
	}

    public void EnableLoadingItem(bool enable)
    {
        if (PriceLoadingGroup != null)
        {
            PriceLoadingGroup.SetActive(enable);
        }
    }

	void OnPackClicked(GameObject buttonGameObject)
	{
		// Forwards this card and its pack data to the owner menu.
		_owner.OnPackClicked(_data, this);
	}

    private void SetParticleFX()
    {
        // Only one effect is turned on, and neither is turned off here.
        if (CardDiamondFX!= null && CardGlowFX != null)
        {
            // Compares against the exact text shown for the current amount, so only a label
            // reading exactly "200,000" gets the diamond effect.
            if (CurrentSoftCurrency.text == "200,000")
            {
                CardDiamondFX.SetActive(true);
            }
            else
            {
                CardGlowFX.SetActive(true);
            }
        }
    }
}
