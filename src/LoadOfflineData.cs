/// <summary>
/// The login failed: loads the players and the active player's profile from the device alone and
/// completes the login offline.
/// </summary>
public class LoadOfflineData : State<LogInStateMachine, LogInManager, LogInStateMachine.States>
{
    public override void In()
    {
        UnityService<PersistentManager>.Instance.LoadPlayers();
        SM.ChangeState(LogInStateMachine.States.LogInComplete);
    }
}
