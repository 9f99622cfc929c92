/*
 * Offers the VIP pack for purchase and shows its store price, scaling the popup's parent in and
 * out. Opening shows a loading indicator, looks up the VIP pack once and gets the store product
 * list. The list is used at once if already received; otherwise the popup subscribes to a running
 * fetch or starts a new one. When the list is ready the price is shown either as a plain price or
 * as an original/discounted pair. A purchase buys the discount product when one is configured.
 */
using UnityEngine;
using Holoville.HOTween;

public class VipMembershipPopup : AbstractPopup
{
    public EaseType TransitionEaseOpen;
    public EaseType TransitionEaseClose;

    public UITexture PopupBackgroundTexture;
    public GameObject PopupBackground { get { return PopupBackgroundTexture.gameObject; } }
    
    public GameObject ProductLoadingGameObject;
    public UILabel ProductPrice;
    public GameObject PriceDiscountDetailGroup;
    public UILabel PriceOriginal;
    public UILabel PriceWithDiscount;

    private Vector3 _scaleFactor = Vector3.one;
    private PackData _vipPackData;

    public override void Init()
    {
        gameObject.SetActive(false);
        base.Init();
    }

    public void OnDestroy()
    {
        PopupBackgroundTexture  = null;
        ProductLoadingGameObject = null;
    }

    protected override void OnOpen()
    {
        ProductPrice.gameObject.SetActive(false);
        PriceDiscountDetailGroup.SetActive(false);
        ProductLoadingGameObject.SetActive(true);
		
		// Cached across opens; if no VIP item is found it is looked up again on the next open, and
		// no price appears meanwhile.
		if (_vipPackData == null)
        {
			_vipPackData = ConfigPattern<IAPDataConfig, IAPData>.Instance.GetVipItem();
		}

        transform.parent.localScale = Vector3.zero;
        HOTween.To(transform.parent, TransitionTime, new TweenParms()
            .Prop("localScale", _scaleFactor)
            .Ease(TransitionEaseOpen)
            .OnComplete(() => OnCompleteOpen()));

        if (!ProductList.Instance.ProductListReceived)
        {
            if (ProductList.Instance.InProgress)
            {
                // Removing before adding keeps repeated opens from registering the handler twice.
                ProductList.Instance.OnCompleted -= OnProductListCompleted;
                ProductList.Instance.OnCompleted += OnProductListCompleted;
            }
            else
            {
                // This branch passes the handler as the fetch's callback rather than subscribing
                // to OnCompleted.
                ProductList.Instance.RetrieveAllProductsFromStore(
                    ProductList.ProgressFeedback.None,
                    ProductList.ErrorFeedback.Verbose,
                    null,
                    OnProductListCompleted);
            }
        }
        else
        {
            OnProductListCompleted();
        }
    }

    protected override void OnClose()
    {
        // Drops the subscription made when a fetch was already running.
        ProductList.Instance.OnCompleted -= OnProductListCompleted;

        HOTween.To(transform.parent, TransitionTime, new TweenParms()
            .Prop("localScale", Vector3.zero)
            .Ease(TransitionEaseClose)
            .OnComplete(() => OnCompleteClose()));
    }

    public void OnVipPurchaseClicked()
    {
        if (_vipPackData != null)
        {
            string productId = _vipPackData.Id;
            var discount = ConfigPattern<IAPDataConfig, IAPData>.Instance.GetDiscountDetail(productId);
            // With a discount configured, the discount product is bought instead, matching the
            // discounted price shown.
            if (discount != null)
            {
                productId = discount.Id;
            }

            PurchaseProduct.Instance.Purchase(productId, 1, PurchaseLocation.Menu);
            MenuSoundHelper.PlayIapSFX();
        }
    }

    private void OnProductListCompleted()
    {
        if (_vipPackData != null)
        {
            var product = ProductList.Instance.GetStoreProduct(_vipPackData.Id);
            // If the store has no such product, the loader stays visible and no price is shown.
            if (product != null)
            {
                var discount = ConfigPattern<IAPDataConfig, IAPData>.Instance.GetDiscountDetail(product.ProductIdentifier);
                if (discount != null)
                {
                    ShowDiscountPrice(product, discount);
                }
                else
                {
                    ShowRegularPrice(product.FormattedPrice);
                }
                ProductLoadingGameObject.SetActive(false);
            }
        }
    }

    private void ShowRegularPrice(string price)
    {
        ProductPrice.text = price;
        ProductPrice.gameObject.SetActive(true);
    }

    private void ShowDiscountPrice(StoreProduct product, PackData.DiscountDetail detail)
    {
        // The discount pair is shown only when the discounted product is also in the store list;
        // otherwise the plain price is used.
        var discountProduct = ProductList.Instance.GetStoreProduct(detail.Id);
        if (discountProduct != null)
        {
            PriceDiscountDetailGroup.SetActive(true);

            PriceOriginal.text = product.FormattedPrice;
            PriceWithDiscount.text = discountProduct.FormattedPrice;
        }
        else
        {
            ShowRegularPrice(product.FormattedPrice);
        }
    }
}
