/// <summary>
/// Delivery of the bought packs to the player's profile: soft currency (with the bonus of the
/// pack's active discount) to the wallet, power-ups to the inventory, the VIP membership to the
/// player's stats.
/// </summary>
public partial class PurchaseCatalog
{
    #region Delivery
    private MessageListener _deliveryListener;

    partial void RegisterDeliveries()
    {
        if (_deliveryListener == null)
        {
            _deliveryListener = new MessageListener();
            _deliveryListener.RegisterMessage(kSoftCurrencyCallback, OnSoftCurrencyPackPurchased);
            _deliveryListener.RegisterMessage(kPowerUpCallback, OnPowerUpPackPurchased);
            _deliveryListener.RegisterMessage(kUnlockableCallback, OnUnlockablePackPurchased);
            return;
        }
        // A catalog built again listens to the message service there is now (which keeps each
        // listener once), without adding its callbacks twice.
        UnityService<MessageManager>.Instance.AddListener(_deliveryListener, kSoftCurrencyCallback);
        UnityService<MessageManager>.Instance.AddListener(_deliveryListener, kPowerUpCallback);
        UnityService<MessageManager>.Instance.AddListener(_deliveryListener, kUnlockableCallback);
    }

    private void OnSoftCurrencyPackPurchased(IMessage message)
    {
        PackData pack = ((PurchaseCatalogProduct)message).Argument;
        int amount = pack.SoftCurrencyToGive;
        PackData.DiscountDetail discount = ConfigPattern<IAPDataConfig, IAPData>.Instance.GetDiscountDetail(pack);
        if (discount != null)
        {
            amount += discount.BonusSoftCurrency;
        }
        UnityService<PersistentManager>.Instance.ProfileWallet.Deposit(WalletName.SoftCurrency, amount, "IAP " + pack.Id);
        UnityService<PersistentManager>.Instance.Profile.FlagForSave(ProfileName.Wallet);
    }

    private void OnPowerUpPackPurchased(IMessage message)
    {
        PackData pack = ((PurchaseCatalogProduct)message).Argument;
        if (pack.PowerUpsToGive == null)
        {
            return;
        }
        foreach (PackData.PowerUpDetail powerUp in pack.PowerUpsToGive)
        {
            UnityService<PersistentManager>.Instance.ProfilePowerUpInventory.Add(powerUp.Type, powerUp.Quantity);
        }
        UnityService<PersistentManager>.Instance.Profile.FlagForSave(ProfileName.PowerUpInventory);
    }

    private void OnUnlockablePackPurchased(IMessage message)
    {
        PackData pack = ((PurchaseCatalogProduct)message).Argument;
        if (ConfigPattern<IAPDataConfig, IAPData>.Instance.IsVipItem(pack.Id))
        {
            UnityService<PersistentManager>.Instance.ProfilePlayerStats.SetHasVipMembership();
            RaiseVipPurchased();
        }
    }
    #endregion
}
