/// <summary>
/// Loads the players and the active player's profile from the device; when signed in on the
/// server the profile is then resolved against the online one, otherwise the login is complete.
/// </summary>
public class LoadLocalUserData : State<LogInStateMachine, LogInManager, LogInStateMachine.States>
{
    public override void In()
    {
        UnityService<PersistentManager>.Instance.LoadPlayers();

        if (WWWCache.Instance.IsCookieValid)
        {
            SM.ChangeState(LogInStateMachine.States.StateResolveConflictsOnStart);
        }
        else
        {
            SM.ChangeState(LogInStateMachine.States.LogInComplete);
        }
    }
}
