/*
 * Runs in-app purchases and restores through Google billing. Purchase looks up a catalog product,
 * records it in the shared PurchaseInfo, shows a progress popup and asks the store to buy. Store
 * events arrive in OnPurchaseSuccessful, which builds a PurchaseVerifyRequest. It either commits
 * that request to the server or completes it locally as Cancelled. OnPurchaseVerifyCompleted
 * decides delivery, logs analytics and raises OnConfirmed or OnFail, then resets the record. A
 * comma-joined analytics string is rebuilt at the start of each store event and passed to the
 * marketing and stats calls.
 */
using System;
using UnityEngine;

public class PurchaseProduct
{
	/// <summary>
	/// Both events start with an empty delegate, so raising them needs no null check when nobody
	/// has subscribed.
	/// </summary>
	public event            OnPurchaseConfirmedHandler  OnConfirmed         = delegate{};
	public event            OnPurchaseFailureHandler    OnFail              = delegate{};

	/// <summary>
	/// Record of the purchase in progress. IsValid on it blocks new purchases while one is running.
	/// It also tells later handlers whether a transaction came from a user-started purchase or from
	/// a restore.
	/// </summary>
	private PurchaseInfo    _currentPurchasing          = new PurchaseInfo();
	private string          _analyticsDetail            = string.Empty;
	/// <summary>
	/// Handle returned by MessagePopup.Show for the progress popup; an empty string means no
	/// progress popup is open.
	/// </summary>
	private string          _inProgressPopupUid         = string.Empty;
	/// <summary>
	/// Product id kept by SetPendingSwrvePurchase until HandlePendingSwrvePurchase buys it; empty
	/// means nothing is pending.
	/// </summary>
	private string          _pendingSwrveProductId      = string.Empty;

	#region Singleton Instance

	private static PurchaseProduct  _instance   = null;
	/// <summary>
	/// Created lazily on first access, and the constructor then subscribes to the billing events.
	/// </summary>
	public static PurchaseProduct   Instance    { get { if (_instance == null) { _instance = new PurchaseProduct(); } return _instance; } }


	public PurchaseProduct()
	{
		RegisterCallbacks();
	}

	~PurchaseProduct()
	{
		UnregisterCallbacks();
	}

	/// <summary>
	/// Only drops the static reference so the next Instance access builds a new object; it does not
	/// unregister the old object's callbacks.
	/// </summary>
	public static void      Destroy() { _instance = null; }

	#endregion

	#region Public Functions

	public void Purchase(string productId, int quantity, PurchaseLocation location)
	{
		if (!CanMakePayment())
		{
			MessagePopup.Instance.Show(Localization.instance.Get("id_iap_error_cannotMakePayments"), Localization.instance.Get("id_common_ok"));
		}
		else if (!_currentPurchasing.IsValid())
		{
			PurchaseCatalogProduct  product = null;
			
			// Location picks the catalog; every location other than Swrve reads the menu catalog.
			switch (location)
			{
				case PurchaseLocation.Menu:         product = PurchaseCatalog.Instance.GetMenuCatalogProduct(productId); break;
				case PurchaseLocation.Swrve:        product = PurchaseCatalog.Instance.GetSwrveCatalogProduct(productId); break;
				
				default:                            product = PurchaseCatalog.Instance.GetMenuCatalogProduct(productId); break;
			}
			
			if (product == null)
			{
				_currentPurchasing.Reset();

				MessagePopup.Instance.Show(Localization.instance.Get("id_iap_error_failToPurchase"), Localization.instance.Get("id_common_ok"));
			}
			else
			{
				// The store product comes from ProductList by the same id. A null store product or
				// a quantity of zero or less makes IsValid fail just below, which clears the
				// record again.
				_currentPurchasing.Set(product.Argument.Type, ProductList.Instance.GetStoreProduct(productId), quantity, location);
				if (!_currentPurchasing.IsValid())
				{
					_currentPurchasing.Reset();

					MessagePopup.Instance.Show(Localization.instance.Get("id_iap_error_failToPurchase"), Localization.instance.Get("id_common_ok"));
				}
				else
				{
					UnityService<MarketingServices>.Instance.LogIAPStartPurchase(_currentPurchasing.Product.CurrencyCode, _currentPurchasing.Product.Price, productId, quantity);

					ShowProgress("id_iap_purchaseProcessing");

					// The progress popup stays open until a store callback hides it.
					PurchaseProductFromStore(productId, quantity);
				}
			}
		}
	}

	public void RestorePurchases()
	{
		ShowProgress("id_iap_purchasesRestoring");

		RestorePurchasesFromStore();
	}

	#endregion

	#region Request Handlers

	/// <summary>
	/// Common entry for new purchases, consumed purchases and replayed restores; it only chooses
	/// whether verification goes to the server.
	/// </summary>
	private void OnPurchaseSuccessful(PurchaseTransaction transaction)
	{
		ResetAnalyticsDetail();

		if (_currentPurchasing.IsValid())
		{
			PurchaseVerifyRequest   request = new PurchaseVerifyRequest();
			request.SetupRequest(transaction.ResponseData, _currentPurchasing.Type, _currentPurchasing.Product.ProductIdentifier, GetAnalyticsDetail(), transaction.Signature);

			// When the server is marked unreachable, the request is completed locally as
			// Cancelled, which skips validation but still delivers.
			if (!WWWStashboard.HasFailedToConnectServer)
			{
				request.OnCompleted                 += OnPurchaseVerifyCompleted;
				
				UnityService<WWWManager>.Instance.Commit(request);
			}
			else
			{
				OnPurchaseVerifyCompleted(RequestResult.Cancelled, request);
			}
		}
		else
		{
			// With no purchase in progress, the product type comes from the IAP config by product
			// id, and the request is never sent to the server.
			PurchaseVerifyRequest   request = new PurchaseVerifyRequest();
			request.SetupRequest(transaction.ResponseData, ConfigPattern<IAPDataConfig, IAPData>.Instance.GetProductType(transaction.ProductIdentifier), transaction.ProductIdentifier, GetAnalyticsDetail(), transaction.Signature);

			OnPurchaseVerifyCompleted(RequestResult.Cancelled, request);
		}
	}
	
	/// <summary>
	/// Unlike OnPurchaseFailed, a user cancellation shows no error popup.
	/// </summary>
	private void OnPurchaseCancelled(string error)
	{
		HideProgress();
		ResetAnalyticsDetail();
		
		AddAnalyticsDetail("Purchase Cancelled ({0})", error);
		
		UnityService<MarketingServices>.Instance.LogIAPFailed(_currentPurchasing.Product.CurrencyCode, _currentPurchasing.Product.Price, _currentPurchasing.Product.ProductIdentifier, _currentPurchasing.Quantity, string.Empty, string.Empty, GetAnalyticsDetail());
		
		_currentPurchasing.Reset();

		OnFail();
    }
	
	private void OnPurchaseFailed(string error)
	{
		HideProgress();
		ResetAnalyticsDetail();
		
		AddAnalyticsDetail("Purchase Failed ({0})", error);
		
		UnityService<MarketingServices>.Instance.LogIAPFailed(_currentPurchasing.Product.CurrencyCode, _currentPurchasing.Product.Price, _currentPurchasing.Product.ProductIdentifier, _currentPurchasing.Quantity, string.Empty, string.Empty, GetAnalyticsDetail());
		
		_currentPurchasing.Reset();
		
		MessagePopup.Instance.Show(Localization.instance.Get("id_iap_error_failToPurchase"), Localization.instance.Get("id_common_ok"));

		OnFail();
	}
	
	/// <summary>
	/// Errors during a restore only log and show a popup; OnFail is not raised.
	/// </summary>
	private void OnRestoreTransactionsFailed(string error)
	{
		HideProgress();
		ResetAnalyticsDetail();
		
		AddAnalyticsDetail("Restore Transactions Failed ({0})", error);
		
		UnityService<MarketingServices>.Instance.LogRestoreIAPFailed(GetAnalyticsDetail());
		
		MessagePopup.Instance.Show(Localization.instance.Get("id_iap_error_failToRestore"), Localization.instance.Get("id_common_ok"));
	}
	
	private void OnRestoreTransactionsFinished()
	{
		HideProgress();
		UnityService<MarketingServices>.Instance.LogRestoreIAPFinished();
		
		MessagePopup.Instance.Show(Localization.instance.Get("id_iap_purchasesRestored"), Localization.instance.Get("id_common_ok"));
    }
	
	/// <summary>
	/// Shared end of every verification path. Server success with a valid receipt delivers. Success
	/// with an invalid receipt delivers only when IAP validation is switched off in config.
	/// Cancelled and any other result always deliver and confirm.
	/// </summary>
	private void OnPurchaseVerifyCompleted(RequestResult result, PurchaseVerifyRequest request)
	{
		HideProgress();                                                

		string              productIdentifier   = request.ProductIdentifier;
		PurchaseProductType productType         = request.ProductType;
		
		// The request carries the detail string built in OnPurchaseSuccessful, so the analytics
		// text continues from that point instead of starting again.
		ResetAnalyticsDetail(request.Detail);

		switch (result)
		{
			case RequestResult.Succeeded:
			{
				if (request.ReceiptValidationValid)
				{
					AddAnalyticsDetail("Validation:Succeeded");
					
					Delivery(productType, productIdentifier);
					
					UnityService<PersistentManager>.Instance.ProfilePlayerStats.RegisterIAPSucceeded(_currentPurchasing, request.Data, request.Signature, GetAnalyticsDetail());
					
					OnConfirmed();
				}
				else if (!ConfigPattern<GameConfig, UnityGameConfig>.Instance.CanValidateIAP())
				{
					AddAnalyticsDetail("Validation:Failed");
					
					Delivery(productType, productIdentifier);
					
					UnityService<PersistentManager>.Instance.ProfilePlayerStats.RegisterIAPSucceeded(_currentPurchasing, request.Data, request.Signature, GetAnalyticsDetail());
					
					OnConfirmed();
				}
				else
				{
					AddAnalyticsDetail("Validation:Failed");
					AddAnalyticsDetail("Delivery:False");
					
					UnityService<MarketingServices>.Instance.LogIAPFailed(_currentPurchasing.Product.CurrencyCode, _currentPurchasing.Product.Price, productIdentifier, _currentPurchasing.Quantity, request.Data, request.Signature, GetAnalyticsDetail());

					MessagePopup.Instance.Show(Localization.instance.Get("id_iap_error_failToValidateReceipt"), Localization.instance.Get("id_common_ok"));

					OnFail();
				}

				break;
			}                    
			case RequestResult.Cancelled:
			{
				AddAnalyticsDetail("Validation:Skipped");
				
				Delivery(productType, productIdentifier);

				// With no record, this transaction came from a restore or a late store event, so
				// it is logged as a restored item.
				if (!_currentPurchasing.IsValid())
				{
					UnityService<MarketingServices>.Instance.LogItemRestoreCompleted(productIdentifier);
				}
				OnConfirmed();

				break;
			}
			default:
			{
				// Any other result, such as a server error, still delivers. The error code from
				// the response, or None, is recorded in the detail.
				AddAnalyticsDetail("Validation:Failed ({0})", request.ResponseBody.GetErrorCode(RequestErrorCode.None));
				
				Delivery(productType, productIdentifier);
				
				OnConfirmed();

				break;
			}
		}

		// Cleared on every path so the next Purchase call is accepted.
		_currentPurchasing.Reset();
	}
	
	#endregion

	#region IAP Execution and Analytics Functions
	
	/// <summary>
	/// Finds the catalog product to hand to MessageManager and appends Delivery:True or
	/// Delivery:False to the analytics detail.
	/// </summary>
	private void Delivery(PurchaseProductType productType, string productIdentifier)
	{
		PurchaseCatalogProduct catalogProduct = null;

		if (_currentPurchasing.IsValid())
		{
			switch (_currentPurchasing.Location)
			{
				case PurchaseLocation.Menu:     catalogProduct = PurchaseCatalog.Instance.GetMenuCatalogProduct(productIdentifier); break;
				case PurchaseLocation.Swrve:    catalogProduct = PurchaseCatalog.Instance.GetSwrveCatalogProduct(productIdentifier); break;
				
				default:                        catalogProduct = PurchaseCatalog.Instance.GetMenuCatalogProduct(productIdentifier); break;
			}
		}
		else if (productType == PurchaseProductType.Unlockable)
		{
			catalogProduct = PurchaseCatalog.Instance.GetMenuCatalogProduct(productIdentifier);
			
			if (catalogProduct == null)
			{
				catalogProduct = PurchaseCatalog.Instance.GetSwrveCatalogProduct(productIdentifier);
			}
		}
		else
		{
			AddAnalyticsDetail("Delivery:False");

			return;
		}

		AddAnalyticsDetail("Delivery:True");

		// Delivery:True is logged even when no catalog product is found or it has no Callback, in
		// which case nothing is dispatched.
		if (catalogProduct != null && !string.IsNullOrEmpty(catalogProduct.Callback))
		{
			UnityService<MessageManager>.Instance.DispatchMessage(catalogProduct);
		}
    }
	
	/// <summary>
	/// Starts a fresh detail with server status and validation setting, for example "Stashboard:X,
	/// ValidateIAP:True".
	/// </summary>
	private void ResetAnalyticsDetail()
	{
		_analyticsDetail = string.Empty;

		AddAnalyticsDetail("Stashboard:{0}", WWWStashboard.ServerCurrentStatus);
		AddAnalyticsDetail("ValidateIAP:{0}", ConfigPattern<GameConfig, UnityGameConfig>.Instance.CanValidateIAP());
	}
	
	private void ResetAnalyticsDetail(string detail)
	{
		_analyticsDetail = detail;
	}
	
	private void AddAnalyticsDetail(string detail, object arg0)
	{
		// If formatting throws, for example on a malformed placeholder, the raw template is
		// appended instead.
		try { AddAnalyticsDetail(string.Format(detail, arg0)); } catch { AddAnalyticsDetail(detail); }
	}

	/// <summary>
	/// Joins entries with a comma: empty plus "A" gives "A", then adding "B" gives "A, B".
	/// </summary>
	private void AddAnalyticsDetail(string detail)
	{
		if (!string.IsNullOrEmpty(_analyticsDetail))
		{
			_analyticsDetail += ", ";
		}	
		
		_analyticsDetail += detail;
	}
	
	private string GetAnalyticsDetail()
	{
		return _analyticsDetail;
	}

	#endregion

	#region Swrve Specific Functions

	public void SetPendingSwrvePurchase(string productId)
	{
		_pendingSwrveProductId = productId;
	}

	private void ResetPendingSwrvePurchase()
	{
		_pendingSwrveProductId = string.Empty;
	}

	public bool HasPendingSwrvePurchase()
	{
		return !string.IsNullOrEmpty(_pendingSwrveProductId);
	}

	/// <summary>
	/// The pending id is cleared after Purchase returns, whatever the outcome, so it is tried once.
	/// </summary>
	public void HandlePendingSwrvePurchase()
	{
		if (HasPendingSwrvePurchase())
		{
			Purchase(_pendingSwrveProductId, 1, PurchaseLocation.Swrve);
			
			ResetPendingSwrvePurchase();
		}
	}

	#endregion

	#region Progress Popup Functions

	private void ShowProgress(string textId)
	{
		// Closing any open popup first keeps a single tracked handle, so HideProgress always
		// closes the latest one.
		HideProgress();

		_inProgressPopupUid = MessagePopup.Instance.Show(Localization.instance.Get(textId), string.Empty, true);
	}

	private void HideProgress()
	{
		if (!string.IsNullOrEmpty(_inProgressPopupUid))
		{
			MessagePopup.Instance.Hide(_inProgressPopupUid);
			_inProgressPopupUid = string.Empty;
		}
	}

	#endregion

	#region Android In App Billing Functions

	/// <summary>
	/// Subscribes to the static billing events; UnregisterCallbacks must remove the same four
	/// handlers.
	/// </summary>
	private void RegisterCallbacks()
	{
		GoogleIABManager.purchaseSucceededEvent += PurchaseSucceededEvent;
		GoogleIABManager.purchaseFailedEvent += PurchaseFailedEvent;
		GoogleIABManager.consumePurchaseSucceededEvent += ConsumePurchaseSucceededEvent;
		GoogleIABManager.consumePurchaseFailedEvent += ConsumePurchaseFailedEvent;
	}

	private void UnregisterCallbacks()
	{
		GoogleIABManager.purchaseSucceededEvent -= PurchaseSucceededEvent;
		GoogleIABManager.purchaseFailedEvent -= PurchaseFailedEvent;
		GoogleIABManager.consumePurchaseSucceededEvent -= ConsumePurchaseSucceededEvent;
		GoogleIABManager.consumePurchaseFailedEvent -= ConsumePurchaseFailedEvent;
	}

	/// <summary>
	/// Payment is possible only when ProductList reports Google billing as supported.
	/// </summary>
	private bool CanMakePayment()
	{
		bool result = false;

		result = ProductList.Instance.IsGoogleBillingSupported;

		return result;
	}

	/// <summary>
	/// For consumable products a consume request is sent before the purchase request.
	/// </summary>
	private void PurchaseProductFromStore(string productId, int quantity)
	{
		if (ProductList.Instance.GetStoreProduct(productId).IsConsumable)
		{
			GoogleIAB.consumeProduct(productId);
		}

		GoogleIAB.purchaseProduct(productId);
	}

	/// <summary>
	/// Replays each stored non-consumable purchase through OnPurchaseSuccessful. The
	/// restore-finished handler runs only when the stored list is empty.
	/// </summary>
	private void RestorePurchasesFromStore()
	{
		if(ProductList.Instance.Purchases.Count > 0)
		{
			foreach (GooglePurchase purchase in ProductList.Instance.Purchases)
			{
				if (!ProductList.Instance.GetStoreProduct(purchase.productId).IsConsumable)
				{
					OnPurchaseSuccessful(new PurchaseTransaction(purchase));
				}
			}
		}
		else
		{
			OnRestoreTransactionsFinished();
		}
	}

	/// <summary>
	/// Adds the purchase to ProductList.Purchases, so later restores can replay it.
	/// </summary>
	private void PurchaseSucceededEvent(GooglePurchase purchase)
	{
		Debug.Log("PurchaseProduct:purchaseSucceededEvent:" + purchase.ToString());

		ProductList.Instance.Purchases.Add(purchase);
		
		StoreProduct item = ProductList.Instance.GetStoreProduct(purchase.productId);

		// Unknown product ids are only logged, so no handler runs and the progress popup stays
		// open.
		if (item != null)
		{
			if (item.IsConsumable)
			{
				Debug.Log("InAppPurchasesManager:purchaseSucceededEvent: consuming this item: " + purchase.productId);

				GoogleIAB.consumeProduct(purchase.productId);
			}
			else
			{
				Debug.Log("InAppPurchasesManager:purchaseSucceededEvent: not consuming: " + purchase.productId);
			}

			OnPurchaseSuccessful(new PurchaseTransaction(purchase));
		}
		else
		{
			Debug.Log("InAppPurchasesManager:purchaseSucceededEvent: no item found with that Id: " + purchase.productId);
		}
	}

	/// <summary>
	/// Chooses a path by matching the error text. "User canceled" counts as a cancellation with no
	/// popup. "Item Already Owned" starts a restore. Anything else shows a failure popup.
	/// </summary>
	private void PurchaseFailedEvent(string error, int response)
	{
		Debug.Log("InAppPurchasesManager:purchaseFailedEvent:" + error);

		if (error.Contains("User canceled"))
		{
			OnPurchaseCancelled(error);
		}
		else if (error.Contains("Item Already Owned"))
		{
			RestorePurchases();
		}
		else
		{
			OnPurchaseFailed(error);
		}
	}

	/// <summary>
	/// A successful consume is also treated as a purchase success and goes through verification.
	/// </summary>
	private void ConsumePurchaseSucceededEvent(GooglePurchase purchase)
	{
		Debug.Log("Consume success :: " + purchase.productId);

		OnPurchaseSuccessful(new PurchaseTransaction(purchase));
	}

	private void ConsumePurchaseFailedEvent(string error)
	{
		Debug.Log("Consume failed :: " + error);
	}

	#endregion

	#region Helper Classes

	/// <summary>
	/// Mutable holder for the in-progress purchase; Reset returns it to the invalid state used as
	/// "no purchase".
	/// </summary>
	public class PurchaseInfo
	{
		public PurchaseProductType  Type            = PurchaseProductType.None;
		public StoreProduct         Product;
		public int                  Quantity;
		public PurchaseLocation     Location;

		public PurchaseInfo()
		{

		}

		public void Set(PurchaseProductType type, StoreProduct product, int quantity, PurchaseLocation location)
		{
			Type        = type;
			Product     = product;
			Quantity    = quantity;
			Location    = location;
		}

		public void Reset()
		{
			Type        = PurchaseProductType.None;
			Product     = null;
			Quantity    = 0;
			Location    = PurchaseLocation.Menu;
		}

		/// <summary>
		/// Any exception while formatting yields an empty string instead of propagating.
		/// </summary>
		public override string ToString()
		{
			try
			{
				if (Product != null)
				{
					return string.Format("Type = {0}, Quantity = {1}, Location = {2}, Product = {3}", Type, Quantity, Location, Product.ToString());
				}
				else
				{
					return string.Format("Type = {0}, Quantity = {1}, Location = {2}, Product = null", Type, Quantity, Location);
				}
			}
			catch (Exception)
			{
				return string.Empty;
			}
		}

		/// <summary>
		/// Example: Type Unlockable, a non-null Product and Quantity 1 gives true; after Reset,
		/// Type is None, so it gives false.
		/// </summary>
		public bool IsValid()
		{
			return (Type != PurchaseProductType.None && Product != null && Quantity > 0);
		}
	}

	/// <summary>
	/// Copies the Google purchase fields the verify request needs: the original JSON as
	/// ResponseData, the signature and the product id.
	/// </summary>
	public class PurchaseTransaction
	{
		public string ProductIdentifier         = string.Empty;
		public string TransactionIdentifier     = string.Empty;
		public int Quantity                     = 0;
		public string ResponseData              = string.Empty;
		public string Signature                 = string.Empty;

		public PurchaseTransaction (GooglePurchase googleTrans) 
		{
			ProductIdentifier           = googleTrans.productId;
			TransactionIdentifier       = googleTrans.orderId;
			ResponseData                = googleTrans.originalJson;
			Signature = googleTrans.signature;
			Quantity                    = (int)googleTrans.purchaseTime;
		}
	}

	#endregion

	#region Delegates

	/// <summary>
	/// Both handlers take no arguments, so subscribers learn only that a purchase ended, not which
	/// one.
	/// </summary>
	public delegate void OnPurchaseConfirmedHandler();
	public delegate void OnPurchaseFailureHandler();

	#endregion
}
