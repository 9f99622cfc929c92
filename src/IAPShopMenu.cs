/*
 * Builds the in-app purchase shop from the IAP config. Awake creates a card for each entry used in
 * the menu: VIP entries use their own prefab and are marked owned when the membership is held, and
 * non-VIP Facebook connection entries get no card. Awake then gives the grid a per-row item count
 * and subscribes to purchase events, which OnDisable removes. After the intro animation the store
 * product list is fetched, or an ongoing fetch is awaited, and prices are filled in. Pack clicks
 * start purchases of each card's active id. Back or Escape unsubscribes the product list handlers
 * and requests a back transition.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class IAPShopMenu : BaseMenu
{
	/// <summary>
	/// Only rows 0 to 19 are counted for the grid layout.
	/// </summary>
	private const int MaximumRowInStore = 20;
	public GameObject SlotShopItemPrefab;
	public GameObject SlotShopVipItemPrefab;
	public GameObject SlotShopFacebookConnectionItemPrefab;
	public UICustomGrid ProductsGrid;
	private List<SlotShopItem> _shopItemList;
	private FacebookLoginButton _facebookLoginButton;
	private SlotShopItem _cachedVipShopItem;

    #region Methods
    private void Awake()
    {
		UnityService<MarketingServices>.Instance.ApplySwrveResources(false);
		UnityService<MarketingServices>.Instance.LogIAPStoreEnter();

		_shopItemList = new List<SlotShopItem>();
		for( int i = 0; i < ConfigPattern<IAPDataConfig, IAPData>.Instance.IAPDataList.Count; i++ )
		{
			PackData packData = ConfigPattern<IAPDataConfig, IAPData>.Instance.IAPDataList[i];
			if( packData.IsUseInMenu == false )
			{
				continue;
			}

			GameObject itemGO = null;
			bool isOwned = false;
			bool isVisible = true;

			// Non-VIP Facebook connection entries stay invisible, so itemGO stays null and the
			// visible branch below is skipped for them.
			if( ConfigPattern<IAPDataConfig, IAPData>.Instance.IsVipItem( packData.Id ) == false )
			{
				if( packData.Type == PurchaseProductType.FacebookConnection )
				{
					isVisible = false;
				}
				else
				{
					itemGO = Instantiate(SlotShopItemPrefab) as GameObject;
				}
			}
			else
			{
				// When several VIP entries exist, only the last one created stays cached for
				// OnVipPurchased.
				itemGO = Instantiate(SlotShopVipItemPrefab) as GameObject;
				_cachedVipShopItem = itemGO.GetComponent<SlotShopItem>();
				if( UnityService<PersistentManager>.Instance.ProfilePlayerStats.HasVipMembership == true )
				{
					isOwned = true;
				}
			}

			if( isVisible == true )
			{
				SlotShopItem shopItem = itemGO.GetComponent<SlotShopItem>();

				// The name joins the row and column indexes. For example, row 1 and column 2 give
				// "SlotItem12".
				itemGO.name = "SlotItem" + packData.MenuRowIndex + packData.MenuColumnIndex;
				// Local position and scale are reset after parenting so each card starts aligned
				// in the grid.
				shopItem.transform.parent = ProductsGrid.transform;
				shopItem.transform.localPosition = Vector3.zero;
				shopItem.transform.localScale = Vector3.one;

				shopItem.Owner = this;
				shopItem.SetPackProperty(packData);
				shopItem.SetUnlockableOwned(isOwned);

				_shopItemList.Add(shopItem);
			}
		}

		// Only non-empty rows are added, so list positions follow the order of used rows rather
		// than row numbers. For example, if only rows 1 and 3 are used, the list is [count of row
		// 1, count of row 3].
		for( int i = 0; i < MaximumRowInStore; i++ )
		{
			int itemCountInRow = GetNumberOfItemInRow(i);
			if( itemCountInRow != 0 )
			{
				ProductsGrid.itemMaxPerLineList.Add(itemCountInRow);
			}
		}

		// Asks the grid to sort and re-lay out the new cards.
		ProductsGrid.sorted = true;
		ProductsGrid.repositionNow = true;

		PurchaseProduct.Instance.OnConfirmed += PurchaseDone;
		PurchaseProduct.Instance.OnFail += PurchaseFailed;
		PurchaseCatalog.Instance.OnVipPurchased	+= OnVipPurchased;
    }

	/// <summary>
	/// Unsubscribes itself, removes the first Facebook connection card along with its row's count
	/// entry, and re-lays out the grid. The loop breaks right after removing, so the list is not
	/// iterated after it changes.
	/// </summary>
	public void RefreshIapShopMenuAfterFacebookLogin()
	{
		_facebookLoginButton.OnFacebookLoginSuccess -= RefreshIapShopMenuAfterFacebookLogin;

		for( int i = 0; i < _shopItemList.Count; i++ )
		{
			if( _shopItemList[i].Data.Type == PurchaseProductType.FacebookConnection )
			{
				// The row index is treated as 1-based here. For example, MenuRowIndex 2 removes
				// list entry 1.
				ProductsGrid.itemMaxPerLineList.RemoveAt( _shopItemList[i].Data.MenuRowIndex - 1);
				Destroy(_shopItemList[i].gameObject);
				_shopItemList.Remove( _shopItemList[i] );
				break;
			}
		}
		ProductsGrid.sorted = true;
		ProductsGrid.repositionNow = true;
	}

    /// <summary>
    /// Counts the entries used in the menu for this row, leaving out Facebook connection entries,
    /// which matches the cards Awake creates.
    /// </summary>
    private int GetNumberOfItemInRow(int row)
    {
		int count = 0;
		for( int i = 0; i < ConfigPattern<IAPDataConfig, IAPData>.Instance.IAPDataList.Count; i++ )
		{
			PackData packData = ConfigPattern<IAPDataConfig, IAPData>.Instance.IAPDataList[i];
			if( packData.IsUseInMenu == true && packData.MenuRowIndex == row )
			{
				if( packData.Type == PurchaseProductType.FacebookConnection )
				{
					continue;
				}
				count++;
			}
		}
        return count;
    }

    protected override void Update()
    {
        base.Update();

        // Escape acts as Back only while no message popup is showing.
        if (Input.GetKeyDown(KeyCode.Escape) && !MessagePopup.Instance.IsShowing())
        {
            OnBackSelected();
        }
    }

    protected override void OnAnimTweenInFinished()
    {
        base.OnAnimTweenInFinished();

		// There are three paths: wait on a fetch already running, start a new fetch, or apply an
		// already received list right away.
		if(!ProductList.Instance.ProductListReceived)
		{
			if(ProductList.Instance.InProgress)
			{
				// Removing before adding keeps a repeated call from subscribing the same handler
				// twice.
				ProductList.Instance.OnCompleted -= OnProductListCompleted;
				ProductList.Instance.OnCompleted += OnProductListCompleted;
				ProductList.Instance.OnCancelled -= OnProductListCancelled;
				ProductList.Instance.OnCancelled += OnProductListCancelled;
			}
			else
			{
				ProductList.Instance.RetrieveAllProductsFromStore(ProductList.ProgressFeedback.None, ProductList.ErrorFeedback.Verbose, OnProductListCancelled, OnProductListCompleted);
			}
		}
		else
		{
			OnProductListCompleted();
		}
    }

	/// <summary>
	/// A card with no matching store product keeps its loading indicator. For a card with a
	/// discount, a missing discount product resets it to the base id.
	/// </summary>
	void OnProductListCompleted()
	{
		for( int i = 0; i < _shopItemList.Count; i++ )
		{
			StoreProduct storeProduct = ProductList.Instance.GetStoreProduct( _shopItemList[i].Data.Id );
			if( storeProduct != null )
			{
				_shopItemList[i].SetRegularPrice( storeProduct.FormattedPrice );
				_shopItemList[i].EnableLoadingItem(false);

				if(_shopItemList[i].HasDiscountItem() == true)
				{
					StoreProduct discountStoreProduct = ProductList.Instance.GetStoreProduct (_shopItemList[i].ActiveId);
					if(discountStoreProduct != null)
					{
						// The original price comes from the base product and the reduced price
						// from the discount product.
						_shopItemList[i].SetDiscountPrice(storeProduct.FormattedPrice, discountStoreProduct.FormattedPrice);
					}
					else
					{
						_shopItemList[i].ResetDiscountPromotion();
					}
				}
			}
		}
	}

	void OnProductListCancelled()
	{		
		// Goes back only if the shop is still the current context when the fetch is cancelled.
		if(UnityService<GameFlowService>.Instance.GetCurrentContextUid(GameFlowContextGroup.kContextGroupID) == (uint)GameFlowContextGroup.ContextID.IAPShop)
		{
			RequestBackTransition();
		}
	}	

	/// <summary>
	/// An owned VIP item and the Facebook connection and promotion types start no purchase. Every
	/// other pack buys one unit of the card's ActiveId, which is the discount product when one is
	/// set.
	/// </summary>
	public void OnPackClicked(PackData data, SlotShopItem item)
	{
		if(ConfigPattern<IAPDataConfig, IAPData>.Instance.IsVipItem(data.Id) == true)
		{
			if(UnityService<PersistentManager>.Instance.ProfilePlayerStats.HasVipMembership == true)
			{
				return;
			}
		}
		
		if(data.Type == PurchaseProductType.FacebookConnection || data.Type == PurchaseProductType.SwrvePromotion)
		{
			return;
		}
		
		PurchaseProduct.Instance.Purchase (item.ActiveId, 1, PurchaseLocation.Menu );
		MenuSoundHelper.PlayIapSFX();
	}

	void PurchaseFailed()
	{
	
	}

	void PurchaseDone()
	{
	
	}

	void OnVipPurchased()
	{
		// Marks the cached VIP card as owned, which hides its price.
		_cachedVipShopItem.SetUnlockableOwned(true);
	}

	void OnBackSelected()
	{
		// Back does nothing unless an input is selected.
		if(InputSelected != null)
		{
			ProductList.Instance.OnCompleted -= OnProductListCompleted;
			ProductList.Instance.OnCancelled -= OnProductListCancelled;

			//You can escape from iap menu without the purchase, so one more enter/exit log is required
			UnityService<MarketingServices>.Instance.LogIAPStoreExit();
			// When a simulation manager exists, the back transition is requested with the default
			// context and false.
			if(ManagerSingleton<SimulationManager>.Instance != null)
			{
				RequestBackTransition(default(GameFlowContextGroup.ContextID), false);
			}
			else
			{
				RequestBackTransition();
			}
		}
	}

	/// <summary>
	/// Removes the purchase subscriptions that Awake added.
	/// </summary>
	void OnDisable()
	{
		PurchaseProduct.Instance.OnConfirmed -= PurchaseDone;
		PurchaseProduct.Instance.OnFail -= PurchaseFailed;
		PurchaseCatalog.Instance.OnVipPurchased	-= OnVipPurchased;
	}
    #endregion
}
