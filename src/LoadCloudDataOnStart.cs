/// <summary>
/// Loads the players and the active player's profile, then always resolves it against the online
/// one (the cloud data).
/// </summary>
public class LoadCloudDataOnStart : State<LogInStateMachine, LogInManager, LogInStateMachine.States>
{
    public override void In()
    {
        UnityService<PersistentManager>.Instance.LoadPlayers();
        SM.ChangeState(LogInStateMachine.States.StateResolveConflictsOnStart);
    }
}
