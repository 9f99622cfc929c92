/// <summary>
/// No login under way: the machine waits here before LogInUser and after a login or a later
/// conflict resolution has ended.
/// </summary>
public class LogInIdle : State<LogInStateMachine, LogInManager, LogInStateMachine.States>
{
}
