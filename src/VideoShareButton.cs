
/*
 * Drives a share-replay button tied to Everyplay. The tally methods show the button only for the
 * allowed game modes and only when recording is possible. A click locks the button, builds a
 * VideoCustomData for the current mode and passes its four strings to EveryplayManager.ShareVideo.
 * Everyplay's static events then update the button: WasClosed restores it unless an upload is
 * running, UploadDidStart locks it, and UploadDidComplete hides it and resets its label. The
 * _uploading flag is the state these handlers share.
 */
using UnityEngine;


public class VideoShareButton : MonoBehaviour
{
    public UILabel BtnLabel;
    public UILabel DescriptionTextButton;
    public string  DescriptionTextId;
    public Collider BtnCollider;
    
    private bool _uploading;
    private VideoCustomData _videoCustomData;
    
    private void Awake()
    {
        if (DescriptionTextButton != null)
        {
            // An empty text id hides the description label instead of showing a lookup result.
            if(DescriptionTextId.Length > 0)
            {    
                DescriptionTextButton.text = Localization.Get(DescriptionTextId);
                DescriptionTextButton.enabled = true;
            }
            else
            {
                 DescriptionTextButton.enabled = false;
            }
        }

        ResetVideoCustomData();

        // The handlers attach to static Everyplay events and are removed in OnDestroy, so a
        // destroyed button receives no more callbacks.
        Everyplay.WasClosed += WasClosed;
        Everyplay.UploadDidStart += UploadDidStart;
        Everyplay.UploadDidProgress += UploadDidProgress;
        Everyplay.UploadDidComplete += UploadDidComplete;
    }
    
    private void OnDestroy()
    {
        Everyplay.WasClosed -= WasClosed;
        Everyplay.UploadDidStart -= UploadDidStart;
        Everyplay.UploadDidProgress -= UploadDidProgress;
        Everyplay.UploadDidComplete -= UploadDidComplete;
    }

    private void ResetVideoCustomData()
    {
        _uploading = false;
        _videoCustomData = null;
    }
    
    /// <summary>
    /// Holds the four strings passed to ShareVideo: game name, mode title, player first name and
    /// score text.
    /// </summary>
    private class VideoCustomData
    {
        public string GameName;
        public string GameMode;
        public string PlayerName;
        public string ScoreDescription;

        public VideoCustomData(string gameName, string gameMode, string playerName, string scoreDescription)
        {
            GameName = gameName;
            GameMode = gameMode;
            PlayerName = playerName;
            ScoreDescription = scoreDescription;
        }
    }

    public void EnableVideoSharedButton()
    {
        gameObject.SetActive(true);
        BtnCollider.enabled = true;
    }

	public void ActivateVideoSharedButtonOnTallyForCareerOrDaily()
	{
		// Only SinglePlayer and Daily can show the button here. Every other mode hides it, as does
		// a device that cannot record.
		if (UnityService<TransientDataManager>.Instance.CurrentGameMode == TransientDataManager.GameMode.SinglePlayer ||  UnityService<TransientDataManager>.Instance.CurrentGameMode == TransientDataManager.GameMode.Daily)
		{
			if (UnityService<EveryplayManager>.Instance.CanRecord)
			{
				EnableVideoSharedButton();
			}
			else
			{
				gameObject.SetActive(false);
			}
		}
		else
		{
			gameObject.SetActive(false);
		}
	}

	public void ActivateVideoSharedButtonOnTallyForVersus()
	{
		// Every mode except Replay can show the button here, as long as recording is possible.
		if (UnityService<TransientDataManager>.Instance.CurrentGameMode != TransientDataManager.GameMode.Replay && UnityService<EveryplayManager>.Instance.CanRecord)
		{
			EnableVideoSharedButton();
		}
		else
		{
			gameObject.SetActive(false);
		}
	}

    public void OnVideoShareClicked()
    {
        // The collider stays off until WasClosed or the end of an upload enables or hides the
        // button again.
        BtnCollider.enabled = false;
        BtnLabel.text = Localization.Get("id_fb_share_inprogress");

        SetVideoCustomData();
        UnityService<EveryplayManager>.Instance.ShareVideo(_videoCustomData.GameName, _videoCustomData.GameMode, _videoCustomData.PlayerName, _videoCustomData.ScoreDescription);
    }

    private void GetVideoShareResponse(int buttonIndex, string buttonText)
    {
        // Button index 1 shares the video again. Any other index opens the video editor.
        if (buttonIndex == 1)
        {
            UnityService<EveryplayManager>.Instance.ShareVideo(_videoCustomData.GameName, _videoCustomData.GameMode, _videoCustomData.PlayerName, _videoCustomData.ScoreDescription);
        }
        else
        {
            UnityService<EveryplayManager>.Instance.EditVideo();
        }
    }
    
    private void SetVideoCustomData()
    {
        // Only SinglePlayer, Daily and Versus build new data. Any other mode leaves the field as
        // it was, and ResetVideoCustomData sets that to null.
        switch (UnityService<TransientDataManager>.Instance.CurrentGameMode)
        {
            case TransientDataManager.GameMode.SinglePlayer:
                // Only the text before the first space of the active player's name is used. For
                // example, "Ann Lee" becomes "Ann", and a name without a space is used whole.
                _videoCustomData = new VideoCustomData(Localization.Get("id_game_name"), GetGameModeName(TransientDataManager.GameMode.SinglePlayer),
                                                       UnityService<PersistentManager>.Instance.Players.ActivePlayer.Name.Split(' ')[0], GetScoreDescription());
                break;
            
            case TransientDataManager.GameMode.Daily:
                _videoCustomData = new VideoCustomData(Localization.Get("id_game_name"), GetGameModeName(TransientDataManager.GameMode.Daily),
                                                       UnityService<PersistentManager>.Instance.Players.ActivePlayer.Name.Split(' ')[0], GetScoreDescription());
               
                break;
            
            case TransientDataManager.GameMode.Versus:
                _videoCustomData = new VideoCustomData(Localization.Get("id_game_name"), GetGameModeName(TransientDataManager.GameMode.Versus),
                                                       UnityService<PersistentManager>.Instance.Players.ActivePlayer.Name.Split(' ')[0], GetScoreDescription());
                break;
        }       
    }

    private string GetGameModeName(TransientDataManager.GameMode gameMode)
    {
        switch (gameMode)
        {
            case TransientDataManager.GameMode.SinglePlayer:
                return Localization.Get("id_replay_share_mode_career_title");
            
            case TransientDataManager.GameMode.Daily:
                return Localization.Get("id_replay_share_mode_daily_title");
            
            case TransientDataManager.GameMode.Versus:
                return Localization.Get("id_replay_share_mode_versus_title");
        }

        // A mode outside the three handled cases falls back to this fixed text.
        return "Unknown Mode";
    }

    private string GetScoreDescription()
    {
        switch (UnityService<ScoreManager>.Instance.FinalScoreForLevel)
        {
            case ScoreManager.Score.HoleInOne:
                return Localization.Get("id_replay_share_hole_in_1");
            
            case ScoreManager.Score.Albatross:
                return Localization.Get("id_replay_share_albatross");
            
            case ScoreManager.Score.Eagle:
                return Localization.Get("id_replay_share_eagle");
            
            case ScoreManager.Score.Birdie:
                return Localization.Get("id_replay_share_birdie");
            
            case ScoreManager.Score.Par:
                return Localization.Get("id_replay_share_par");
            
            case ScoreManager.Score.Bogey:
                return Localization.Get("id_replay_share_bogey");
            
            case ScoreManager.Score.DoubleBogey:
                return Localization.Get("id_replay_share_doubleBogey");
            
            case ScoreManager.Score.TripleBogey:
                return Localization.Get("id_replay_share_tripleBogey");
            
            case ScoreManager.Score.Plus:
                // A level 8 over par uses the snowman text. Any other Plus score shows the raw
                // count, so 5 over par gives the unlocalized text "+ 5".
                if (UnityService<ScoreManager>.Instance.FromParForLevel == 8)
                {
                    return Localization.Get("id_replay_share_snowman");
                }
             
                string plus = "+ " + UnityService<ScoreManager>.Instance.FromParForLevel.ToString();
                return plus;                
        }

        return "Unknown result";
    }
    
	private void WasClosed()
	{
		// While an upload is running the button stays locked, and UploadDidComplete handles it
		// instead.
		if (!_uploading)
		{
			BtnCollider.enabled = true;
			BtnLabel.text = Localization.Get("id_share_replay");
		}
	}

	private void UploadDidStart(int videoId)
	{
        _uploading = true;
        BtnCollider.enabled = false;
		BtnLabel.text = Localization.Get("id_fb_share_inprogress");
	}

	private void UploadDidProgress(int videoId, float progress)
	{
	}

	private void UploadDidComplete(int videoId)
	{
        _uploading = false;
        // After a finished upload the button is hidden, and its label is reset for the next time
        // it is shown.
        gameObject.SetActive(false);
        BtnLabel.text = Localization.Get("id_share_replay");
    }
}
