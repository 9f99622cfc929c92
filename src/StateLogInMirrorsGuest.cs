/*
 * Login state that warns the player about playing as a guest and then logs in with a guest
 * account, reusing a cached one when it exists.
 */
using UnityEngine;

public class StateLogInMirrorsGuest : State<LogInStateMachine, LogInManager, LogInStateMachine.States> {

	public StateLogInMirrorsGuest()
	{
		
	}
	
	public override void Init ()
	{
	}
	
	public override void In ()
	{
        UnityService<ContextProgression>.Instance.SetTargetProgression(89, 0, 1);

        SM.ControlledObject.ShowGuestWarningPopup(GuestWarningCallback);
	}
	
	public override void Execute ()
	{
	}
	
	public override void Out ()
	{
	}

    /// <summary>
    /// Any button continues, because the index and text are not read. A cached guest account is
    /// made active again if needed and logged in again; otherwise a new guest login starts.
    /// </summary>
    private void GuestWarningCallback(int buttonIndex, string buttonText)
    {
        if (LoginCache.HasGuestAccount())
        {
            if (LoginCache.ActiveAccountProvider != AccountProvider.Guest){
                LoginCache.RestoreGuestAccountInfo();
            }
            // Subscribing before the login call catches a completion raised during that call.
            UserLogin.Instance.OnLoginCompleted += OnLoginCompleted;
            UserLogin.Instance.ReLogin();
        }
        else
        {
            UserLogin.Instance.OnLoginCompleted += OnLoginCompleted;
            UserLogin.Instance.Login(AccountProvider.Guest, LoginFeedbackMode.Slient);
        }
    }

    private void OnLoginCompleted(bool succeeded, UserLogin.ErrorCode errorCode)
    {
        // Unsubscribing first makes this handler run once per login attempt.
        UserLogin.Instance.OnLoginCompleted -= OnLoginCompleted;

        if (succeeded){
            SM.ControlledObject.SetState(LogInManager.LogInState.LoggedInAsGuest);
            // The DebugCloudDataViaGuest setting picks the next state. When it is set, success
            // leads to cloud loading and failure to offline data; when it is not set, both
            // outcomes lead to local user data.
            if (ConfigPattern<WWWConfig, UnityWWWConfig>.Instance.DebugCloudDataViaGuest){
                SM.ChangeState(LogInStateMachine.States.LoadCloudDataOnStart);
            }
            else{
                SM.ChangeState(LogInStateMachine.States.LoadLocalUserData);
            }
        }
        else{
            if (ConfigPattern<WWWConfig, UnityWWWConfig>.Instance.DebugCloudDataViaGuest){
                SM.ChangeState(LogInStateMachine.States.LoadOfflineData);
            }
            else{
                SM.ChangeState(LogInStateMachine.States.LoadLocalUserData);
            }
        }
    }
}
