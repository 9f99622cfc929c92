/*
 * Shows a league result popup: SetWeeklyInfo sets the title and then either fills the description
 * at once (NextWeek) or asks a versus or daily leaderboard widget for the player's rank. When the
 * fetch reports back, the matching handler works out the reward from the league config.
 * HandleResult then deposits that reward as soft currency, or keeps the reward data as pending in
 * the profile on failure, or hands off to the owning popup. Awake must run before SetWeeklyInfo,
 * because both leaderboard widgets are taken from this same GameObject. Opening and closing
 * animate the parent's scale with HOTween.
 */
using Holoville.HOTween;
using UnityEngine;

public class WeeklyPopup : AbstractPopup
{
    public EaseType				TransitionEaseOpen;
    public EaseType				TransitionEaseClose;
    public UILabel				TitleLabel;
    public UILabel				DescriptionLabel;
    public UILabel				AccessingLabel;
    public UILabel				RewardLabel;
    public GameObject			RewardObject;
    public UIButtonMessage		SelectButton;

    [HideInInspector] public WeeklyType Type;
    [HideInInspector] public string Title;
    [HideInInspector] public string Description;
    /// <summary>
    /// Holds the league, week and day data that build the leaderboard ids and look up rewards; the
    /// rank handlers clear its HasVersusReward or HasDailyReward flag once a reward is worked out.
    /// </summary>
    [HideInInspector] public WeeklyLeagueReward WeeklyReward;

    private LeaderboardWidgetDaily _dailyLeaderboard;
    private LeaderboardWidgetVersus _versusLeaderboard;
    /// <summary>
    /// Target localScale of the parent at the end of the open tween; it starts at Vector3.one.
    /// </summary>
    private Vector3 _scaleFactor = Vector3.one;

    public Vector3 ScaleFactor
    {
        get { return _scaleFactor; }

        set { _scaleFactor = value; }
    }

    /// <summary>
    /// Read only by HandleResult on the Cancelled path.
    /// </summary>
    public MessagePopup Owner
    {
        private get;
        set;
    }

    public enum WeeklyType
    {
        NextWeek,
        Versus,
        Daily
    }

    private void Awake()
    {
        _dailyLeaderboard = GetComponent<LeaderboardWidgetDaily>();
        _versusLeaderboard = GetComponent<LeaderboardWidgetVersus>();
    }

    public override void Init()
    {
        gameObject.SetActive(false);
        base.Init();
    }

    public void OnDestroy()
    {
    }

    public void SetWeeklyInfo(WeeklyType type, string title, string description, WeeklyLeagueReward weeklyReward)
    {
        // Hides any reward row left from an earlier call; only a successful result with a reward
        // above zero shows it again.
        RewardObject.SetActive(false);

        TitleLabel.gameObject.SetActive(true);
        TitleLabel.text = title;
        // Kept as a format string: HandleResult fills {0} with the rank and {1} with the league
        // name, while NextWeek fills {0} with the league name.
        Description = description;
        WeeklyReward = weeklyReward;

        switch (type)
        {
            case WeeklyType.NextWeek:
                ShowInProgress(false);
                RewardObject.SetActive(false);
                // NextWeek makes no server request and ends with the description shown and the
                // select button active.
                DescriptionLabel.text = string.Format(description, ConfigPattern<LeagueDataConfig, LeagueConfig>.Instance.GetLeagueName(WeeklyReward.CurrentLeague));
                break;
            case WeeklyType.Versus:
                if (WeeklyReward != null)
                {
                    ShowInProgress(true);

                    string leaderboardId = LeaderboardConvertor.GenerateArbitraryVersusLeaderboardId(WeeklyReward.CurrentLeague, WeeklyReward.LastWeekDate, WeeklyReward.WeekNumber);
                    _versusLeaderboard.SetupVersusLeaderboard(gameObject, LeaderboardCollection.PUBLIC, leaderboardId);
                    // The completion handler unsubscribes itself first thing, so each request adds
                    // one subscription and it is removed when the fetch reports back.
                    _versusLeaderboard.RetrieveLeaderboardFromServer();
                    _versusLeaderboard.LeaderboardFetchCompleted += OnVersusWorldLeaderboardFetchCompleted;
                }
                else
                {
                    // With no reward data, control goes through the same handler as a failed
                    // fetch.
                    OnVersusWorldLeaderboardFetchCompleted(RequestResult.Failed);
                }
                break;
            case WeeklyType.Daily:
                if (WeeklyReward != null)
                {
                    ShowInProgress(true);

                    string leaderboardId = LeaderboardConvertor.GenerateArbitraryDailyLeaderboardId(WeeklyReward.LastDailyDay, WeeklyReward.CurrentLeague, WeeklyReward.LastWeekDate, WeeklyReward.WeekNumber);
                    _dailyLeaderboard.SetupDailyLeaderboard(gameObject, LeaderboardCollection.PUBLIC, WeeklyReward.LastDailyDay, leaderboardId, true, true);
                    _dailyLeaderboard.RetrieveLeaderboardFromServer();
                    _dailyLeaderboard.LeaderboardFetchCompleted += OnDailyWorldLeaderboardFetchCompleted;
                }
                else
                {
                    OnDailyWorldLeaderboardFetchCompleted(RequestResult.Failed);
                }
                break;
            default:
                break;
        }
    }

    private void OnVersusWorldLeaderboardFetchCompleted(RequestResult result)
    {
        // Unsubscribing here stops a later SetWeeklyInfo call from running this handler twice.
        _versusLeaderboard.LeaderboardFetchCompleted -= OnVersusWorldLeaderboardFetchCompleted;

        int rank = 0;
        int reward = 0;
        if (result == RequestResult.Succeeded)
        {
            // A missing slot or an invalid rank counts as Cancelled rather than Failed, so nothing
            // is stored as pending.
            if (_versusLeaderboard.MySlot != null && _versusLeaderboard.MySlot.IsRankValid())
            {
                rank = _versusLeaderboard.MySlot.rank.Value;
                reward = ConfigPattern<LeagueDataConfig, LeagueConfig>.Instance.GetVersusLeagueReward(WeeklyReward.CurrentLeague, rank);
                WeeklyReward.HasVersusReward = false;

                HandleResult(RequestResult.Succeeded, rank, reward, "VersusReward");
            }
            else
            {
                HandleResult(RequestResult.Cancelled);
            }
        }
        else
        {
            HandleResult(RequestResult.Failed);
        }
    }

    private void OnDailyWorldLeaderboardFetchCompleted(RequestResult result)
    {
        _dailyLeaderboard.LeaderboardFetchCompleted -= OnDailyWorldLeaderboardFetchCompleted;

        int rank = 0;
        int reward = 0;
        if (result == RequestResult.Succeeded)
        {
            if (_dailyLeaderboard.MySlot != null && _dailyLeaderboard.MySlot.IsRankValid())
            {
                rank = _dailyLeaderboard.MySlot.rank.Value;
                reward = ConfigPattern<LeagueDataConfig, LeagueConfig>.Instance.GetDailyLeagueReward(WeeklyReward.CurrentLeague, rank);
                WeeklyReward.HasDailyReward = false;

                HandleResult(RequestResult.Succeeded, rank, reward, "DailyReward");
            }
            else
            {
                HandleResult(RequestResult.Cancelled);
            }
        }
        else
        {
            HandleResult(RequestResult.Failed);
        }
    }

    /// <summary>
    /// Ends every path that uses a fetch, and always leaves the in-progress state first; rank,
    /// reward and rewardSource are read only on Succeeded.
    /// </summary>
    private void HandleResult(RequestResult result, int rank = 0, int reward = 0, string rewardSource = "")
    {
        ShowInProgress(false);

        switch (result)
        {
            case RequestResult.Succeeded:
                // Example: a description of "Rank {0} in {1}" with rank 12 becomes "Rank 12"
                // followed by "in" and the league's configured name.
                DescriptionLabel.text = string.Format(Description, rank.ToString(), ConfigPattern<LeagueDataConfig, LeagueConfig>.Instance.GetLeagueName(WeeklyReward.CurrentLeague));

                // With a zero reward the description still updates, but no deposit is made and the
                // reward row stays hidden.
                if (reward > 0)
                {
                    // rewardSource ("VersusReward" or "DailyReward") goes to the wallet together
                    // with the amount.
                    UnityService<PersistentManager>.Instance.ProfileWallet.Deposit(WalletName.SoftCurrency, reward, rewardSource);
                    RewardLabel.text = reward.AddCommaBetweenThousand();
                    RewardObject.SetActive(true);
                }
                break;
            case RequestResult.Failed:
                DescriptionLabel.text = Localization.instance.Get("id_daily_error_getting_result");

                // The reward data is added to the profile's pending weekly rewards, and
                // PlayerScore is flagged so the profile saves it.
                UnityService<PersistentManager>.Instance.ProfilePlayerScore.AddToPendingWeeklyReward(WeeklyReward);
                UnityService<PersistentManager>.Instance.Profile.FlagForSave(ProfileName.PlayerScore);
                break;
            case RequestResult.Cancelled:
                // Hands control to the owner's select-button handler; with no owner set, the error
                // text is shown instead.
                if (Owner != null)
                {
                    Owner.OnWeeklySelectButtonClick();
                }
                else
                {
                    DescriptionLabel.text = Localization.instance.Get("id_daily_error_getting_result");
                }
                break;
        }
    }

    private void ShowInProgress(bool inProgress)
    {
        // The "accessing" label and the description take turns being visible, and the select
        // button is hidden while a request is running.
        AccessingLabel.enabled = inProgress;
        DescriptionLabel.enabled = !inProgress;
        SelectButton.gameObject.SetActive(!inProgress);
    }

    protected override void OnOpen()
    {
        // Starts the parent at zero scale so the popup grows to _scaleFactor over TransitionTime;
        // OnCompleteOpen runs only when the tween ends.
        transform.parent.localScale = Vector3.zero;
        HOTween.To(transform.parent, TransitionTime,
            new TweenParms()
            .Prop("localScale", _scaleFactor)
            .Ease(TransitionEaseOpen)
            .OnComplete(() =>
            {
                OnCompleteOpen();
            }));
    }

    protected override void OnClose()
    {
        // Shrinks the parent from its current scale to zero, and OnCompleteClose is called once
        // that tween finishes.
        HOTween.To(transform.parent, TransitionTime,
            new TweenParms()
            .Prop("localScale", Vector3.zero)
            .Ease(TransitionEaseClose)
            .OnComplete(() =>
            {
                OnCompleteClose();
            }));
    }
}
