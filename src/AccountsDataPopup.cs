using System;
using System.Collections.Generic;
using Holoville.HOTween;
using UnityEngine;

/// <summary>
/// The MessagePopup page that lists the player's accounts to choose from: one slot per account.
/// Choosing a slot closes the MessagePopup and answers its callback with the slot's index and the
/// account's name. It scales the MessagePopup in and out like the other popups.
/// </summary>
public class AccountsDataPopup : AbstractPopup
{
    #region Inspector
    public UILabel TitleLabel;
    /// <summary>
    /// The account slots; each sends OnAccountSelected when clicked.
    /// </summary>
    public GameObject[] AccountSlots;
    /// <summary>
    /// The name label of each slot.
    /// </summary>
    public UILabel[] AccountLabels;

    public EaseType TransitionEaseOpen;
    public EaseType TransitionEaseClose;
    #endregion

    private MessagePopup _owner;

    /// <summary>
    /// Names of the accounts shown.
    /// </summary>
    public List<string> AccountsInfo { get; private set; }

    /// <summary>
    /// Hides the popup until MessagePopup shows the accounts.
    /// </summary>
    public override void Init()
    {
        gameObject.SetActive(false);
        base.Init();
    }

    /// <summary>
    /// Shows one slot per account (slots beyond the list are hidden) for the owner's callback.
    /// </summary>
    public void SetAccountsDataPopupInfo(MessagePopup owner, List<string> accountsName)
    {
        _owner = owner;
        AccountsInfo = accountsName;
        for (int i = 0; i < AccountSlots.Length; i++)
        {
            bool used = i < accountsName.Count;
            AccountSlots[i].SetActive(used);
            AccountLabels[i].text = used ? accountsName[i] : string.Empty;
        }
    }

    /// <summary>
    /// Click of an account slot: closes the MessagePopup and gives the slot's index and account to
    /// its callback.
    /// </summary>
    public void OnAccountSelected(GameObject slot)
    {
        int index = Array.IndexOf(AccountSlots, slot);
        if (index < 0 || index >= AccountsInfo.Count)
        {
            return;
        }
        MessagePopup.OnButtonClickHandler callback = _owner.OnButtonClick;
        _owner.Hide();
        if (callback != null)
        {
            callback(index, AccountsInfo[index]);
        }
    }

    protected override void OnOpen()
    {
        transform.parent.localScale = Vector3.zero;
        HOTween.To(transform.parent, TransitionTime, new TweenParms().Prop("localScale", Vector3.one).Ease(TransitionEaseOpen).OnComplete(() => OnCompleteOpen()));
    }

    protected override void OnClose()
    {
        HOTween.To(transform.parent, TransitionTime, new TweenParms().Prop("localScale", Vector3.zero).Ease(TransitionEaseClose).OnComplete(() => OnCompleteClose()));
    }
}
