/// <summary>
/// The connection check that tells the player, in a popup, when the server can't be reached.
/// </summary>
public partial class WWWManager
{
    /// <summary>
    /// True when connected to the server. Otherwise shows the offline popup (the in-game text when
    /// isInGame), starts a new server check when retryDetection asks for one, and returns false.
    /// </summary>
    public bool CheckPopupConnection(bool isInGame = false, bool retryDetection = false, MessagePopup.OnButtonClickHandler callback = null)
    {
        if (WWWStashboard.IsConnectedToServer)
        {
            return true;
        }

        if (retryDetection)
        {
            WWWStashboard.ClearServerStatusIfWasFailed();
            WWWStashboard.DetectServerStatus();
        }

        string message = isInGame ? "id_offline_feature_ingame_warning_description" : "id_versus_no_internet_connection";
        MessagePopup.Instance.Show(Localization.instance.Get(message), Localization.instance.Get("id_common_ok"), callback, Localization.instance.Get("id_offline_feature_title"), false);
        return false;
    }
}
