/*
 * Login state that resolves the local profile against the online one at startup. The profile
 * manager decides automatically and asks the player only when it requests input. The state then
 * records which side won and how the choice was made, and moves to LogInComplete.
 */
using UnityEngine;

public class StateResolveConflictsOnStart : State<LogInStateMachine, LogInManager, LogInStateMachine.States> {

    private System.Action<bool> _onlineOrLocalCallback;

	public StateResolveConflictsOnStart()
	{
		
	}
	
	public override void Init ()
	{
	}
	
	public override void In ()
	{
        _onlineOrLocalCallback = null;
        // Both handlers are attached before resolution starts, so events raised during that call
        // are caught.
        UnityService<PersistentManager>.Instance.Profile.OnRequestInputOnlineOrLocal += RequestInputOnlineOrLocal;
        UnityService<PersistentManager>.Instance.Profile.OnResolveProfilesCompleted += ResolveProfilesCompleted;
        UnityService<PersistentManager>.Instance.Profile.ResolveLocalVsOnlineProfiles(
            ProfileResolveMode.AutoThenRequestInput);
	}
	
	public override void Execute ()
	{
	}
	
	public override void Out ()
	{
        // Removing a handler that has already removed itself does nothing, so this covers the case
        // where input was never requested.
        UnityService<PersistentManager>.Instance.Profile.OnRequestInputOnlineOrLocal -= RequestInputOnlineOrLocal;
	}

    private void RequestInputOnlineOrLocal(System.Action<bool> callback)
    {
        // Only the first input request shows a popup.
        UnityService<PersistentManager>.Instance.Profile.OnRequestInputOnlineOrLocal -= RequestInputOnlineOrLocal;
        _onlineOrLocalCallback = callback;
        SM.ControlledObject.ShowOnlineOrLocalPopup(OnlineOrLocalCallback);
    }

    private void OnlineOrLocalCallback(bool promoteLocal)
    {
        // The stored callback is used once and then cleared, so a repeated popup answer is
        // ignored.
        if (_onlineOrLocalCallback != null)
        {
            _onlineOrLocalCallback(promoteLocal);
            _onlineOrLocalCallback = null;
        }
    }

    private void ResolveProfilesCompleted()
    {
        UnityService<PersistentManager>.Instance.Profile.OnResolveProfilesCompleted -= ResolveProfilesCompleted;
        // Four end points are possible: a manual or automatic choice, each ending in either local
        // or online.
        if (UnityService<PersistentManager>.Instance.Profile.IsInputRequestedWhenResolve == true){
            if (UnityService<PersistentManager>.Instance.Profile.IsLocalChosen == true){
                SM.ControlledObject.LoginStats.SetLoginEndPoint(LoginStatistics.LoginEndPoint.ManualResolveLocal);
            }
            else{
                SM.ControlledObject.LoginStats.SetLoginEndPoint(LoginStatistics.LoginEndPoint.ManualResolveOnline);
            }
        }
        else{
            if (UnityService<PersistentManager>.Instance.Profile.IsLocalChosen == true){
                SM.ControlledObject.LoginStats.SetLoginEndPoint(LoginStatistics.LoginEndPoint.AutoResolveLocal);
            }
            else{
                SM.ControlledObject.LoginStats.SetLoginEndPoint(LoginStatistics.LoginEndPoint.AutoResolveOnline);
            }
        }

        SM.ChangeState(LogInStateMachine.States.LogInComplete);
    }
}
