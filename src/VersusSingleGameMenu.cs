

/*
 * Lets the player choose a random or a friend versus match and passes the choice to the owning
 * betting menu, which must be set through Owner before any button fires. The random match and the
 * betting friend match both check soft currency against the entry fee first. When funds are short,
 * a popup offers the store. The button colliders are switched off while a popup or request is
 * pending.
 */
using UnityEngine;


public class VersusSingleGameMenu : MonoBehaviour
{
    // Inspector members
	public GameObject BackButton;
	public VersusGameDataSlot VersusGameData;
	public UILabel YourFees;
	public UILabel OpponentFees;
	public UILabel BonusFriendReward;
	public BoxCollider BackButtonCollider;
	public BoxCollider FriendsGameCollider;
	public BoxCollider RandomGameCollider;

	// Private members
	private VersusBettingMenu _owner;


    public VersusBettingMenu Owner
    {
        get { return _owner; }
        set { _owner = value; }
    }

	
	private void OnDestroy()
	{
		this.BackButton = null;
		this.VersusGameData = null;
		this._owner = null;
	}

    /// <summary>
    /// Switches all three button colliders together so clicks don't reach the panel while something
    /// else is showing.
    /// </summary>
    public void EnableButtonColider(bool enable)
    {
        this.BackButtonCollider.enabled = enable;
        this.FriendsGameCollider.enabled = enable;
        this.RandomGameCollider.enabled = enable;
    }

    public void OnRandomOpponentGameSelected()
    {
        // On insufficient funds HasAmount has already shown the store popup, so nothing more
        // happens here.
        if (this.HasAmount())
        {
            EnableButtonColider(false);
            this.Owner.RequestRandomMatch();
        }
    }

    public void OnFriendlyGameSelected()
    {
        // Disable button coliders so that they won't receive click message when pop up is been shown.
        EnableButtonColider(false);
        MessagePopup.Instance.Show(/*Message*/Localization.instance.Get("id_versus_allowBetting"), /*First button text =>*//*Button text*/Localization.instance.Get("id_common_no"), /*Second button text =>*//*Button text*/Localization.instance.Get("id_common_yes"), FriendlyBettingPopUpCallback);
    }

    /// <summary>
    /// Index 1 is the second button, the localized yes. Yes enables betting and requires the entry
    /// fee, while no opens the friend list with no fund check.
    /// </summary>
    private void FriendlyBettingPopUpCallback(int buttonIndex, string buttonText)
    {
        EnableButtonColider(true);
        if (buttonIndex == 1)
        {
            this.Owner.IsBetting = true;
            if (this.HasAmount())
            {
                this.Owner.GoToFriendList();
            }
        }
        else
        {
            this.Owner.IsBetting = false;
            this.Owner.GoToFriendList();
        }
    }

    /// <summary>
    /// Checking funds shows the store offer as a side effect, so callers act only on true.
    /// </summary>
    private bool HasAmount()
    {
        bool hasAmount = UnityService<PersistentManager>.Instance.ProfileWallet.HasAmount(WalletName.SoftCurrency, this.VersusGameData.VersusGameData.EntryFee);
        if (!hasAmount) // If no sufficient funds, show pop up and give user chance to buy.
        {
            MessagePopup.OnButtonClickHandler callback = new MessagePopup.OnButtonClickHandler(this.StorePopupCallback);
            string title = Localization.instance.Get("id_not_enough_money_title");
            string message = Localization.instance.Get("id_not_enough_money_betting_popupMsg");
            MessagePopup.Instance.Show(message, /*First button text =>*//*Button text*/Localization.instance.Get("id_common_no"), /*Second button text =>*//*Button text*/Localization.instance.Get("id_common_yes"), callback, title);
        }

        return hasAmount;
    }

    /// <summary>
    /// Yes opens the owner's currency screen; no just dismisses the popup.
    /// </summary>
    private void StorePopupCallback(int buttonIndex, string buttonText)
    {
        if (buttonIndex == 1)
        {
            this.Owner.OnCurrencySelected();
        }
    }


}
