/// <summary>
/// The login has ended: the profile is saved online from now on when signed in on the server, the
/// manager reports done, and the machine goes idle.
/// </summary>
public class LogInComplete : State<LogInStateMachine, LogInManager, LogInStateMachine.States>
{
    public override void In()
    {
        UnityService<PersistentManager>.Instance.Profile.EnableSaveOnline(WWWCache.Instance.IsCookieValid);
        SM.ControlledObject.SetDone();
        SM.ChangeState(LogInStateMachine.States.LogInIdle);
    }
}
