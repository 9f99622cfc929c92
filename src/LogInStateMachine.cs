/// <summary>
/// The login's steps, driving LogInManager: signing in as a guest, loading the user's data (local,
/// cloud or offline), resolving the local profile against the online one, then complete and idle.
/// Each value names its state class; the lowest, LogInIdle, is where the machine starts and waits.
/// </summary>
public class LogInStateMachine : StateMachine<LogInManager, LogInStateMachine.States>
{
    [System.Flags]
    public enum States
    {
        LogInIdle = 0x0001,
        StateLogInMirrorsGuest = 0x0002,
        LoadLocalUserData = 0x0004,
        LoadCloudDataOnStart = 0x0008,
        LoadOfflineData = 0x0010,
        StateResolveConflictsOnStart = 0x0020,
        StateResolveConflictsOnUpdate = 0x0040,
        LogInComplete = 0x0080,
    }
}
