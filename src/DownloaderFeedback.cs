/// <summary>
/// The popups a downloader shows the player, and the player's answer to the last one.
/// </summary>
public class DownloaderFeedback
{
    /// <summary>
    /// The player's answer to a downloader popup.
    /// </summary>
    public enum FeedbackPopupResult
    {
        None,
        DownloadAllConfirmed,
        Cancelled,
        Failed
    }

    private FeedbackPopupResult _popupResult = FeedbackPopupResult.None;
    private string _refreshPopupUid = string.Empty;

    /// <summary>The answer to the last popup; None while it is open.</summary>
    public FeedbackPopupResult PopupResult
    {
        get { return _popupResult; }
    }

    /// <summary>Shows that the server's bundle list is being refreshed.</summary>
    public void ShowRefreshPopup()
    {
        HideRefreshPopup();
        _refreshPopupUid = MessagePopup.Instance.Show(Localization.instance.Get("id_common_accessing"), string.Empty, true);
    }

    /// <summary>Hides the refresh popup, if shown.</summary>
    public void HideRefreshPopup()
    {
        if (!string.IsNullOrEmpty(_refreshPopupUid))
        {
            MessagePopup.Instance.Hide(_refreshPopupUid);
            _refreshPopupUid = string.Empty;
        }
    }

    /// <summary>Shows an error; closing it fails the download.</summary>
    public void ShowErrorPopup(string message)
    {
        ShowOk(message);
    }

    /// <summary>The server's bundles need a newer game: closing it fails the download.</summary>
    public void ShowUpgradePopup()
    {
        ShowOk(Localization.instance.Get("id_bundle_failToReachServer"));
    }

    /// <summary>The game must restart to use the new bundles: closing it fails the download.</summary>
    public void ShowRestartAppConfimationPopup()
    {
        ShowOk(Localization.instance.Get("id_bundle_failToFetchDownloadInfo"));
    }

    /// <summary>
    /// Asks to download everything (size in bytes): yes confirms, no cancels.
    /// </summary>
    public void ShowDownloadAllConfirmationPopup(long size)
    {
        _popupResult = FeedbackPopupResult.None;
        string message = string.Format("{0} ({1:0.0} MB)", Localization.instance.Get("id_bundle_downloadingCourse"), size / (1024f * 1024f));
        MessagePopup.Instance.Show(message, Localization.instance.Get("id_common_yes"), Localization.instance.Get("id_common_no"),
            (buttonIndex, buttonText) => _popupResult = buttonIndex == 0 ? FeedbackPopupResult.DownloadAllConfirmed : FeedbackPopupResult.Cancelled);
    }

    private void ShowOk(string message)
    {
        _popupResult = FeedbackPopupResult.None;
        MessagePopup.Instance.Show(message, Localization.instance.Get("id_common_ok"), (buttonIndex, buttonText) => _popupResult = FeedbackPopupResult.Failed);
    }
}
