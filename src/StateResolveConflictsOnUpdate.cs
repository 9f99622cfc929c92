/*
 * Login state that resolves local against online profiles during play and always asks the player.
 * Choosing online waits for the local save to finish behind an accessing popup and then reboots
 * the game flow. When resolution completes, the machine returns to LogInIdle.
 */
using UnityEngine;

public class StateResolveConflictsOnUpdate : State<LogInStateMachine, LogInManager, LogInStateMachine.States> {

    private System.Action<bool> _onlineOrLocalCallback;
    private string _waitForRebootPopupUid;

	public StateResolveConflictsOnUpdate()
	{
		
	}

    public override void Init()
    {
    }

    public override void In()
    {
        _onlineOrLocalCallback = null;
        _waitForRebootPopupUid = null;
        // Handlers are attached before resolution starts, so a request raised during that call is
        // caught.
        UnityService<PersistentManager>.Instance.Profile.OnRequestInputOnlineOrLocal += RequestInputOnlineOrLocal;
        UnityService<PersistentManager>.Instance.Profile.OnResolveProfilesCompleted += ResolveProfilesCompleted;
        UnityService<PersistentManager>.Instance.Profile.ResolveLocalVsOnlineProfiles(
            ProfileResolveMode.RequestInput);
    }

    public override void Execute()
    {
    }

    public override void Out()
    {
        UnityService<PersistentManager>.Instance.Profile.OnRequestInputOnlineOrLocal -= RequestInputOnlineOrLocal;
    }

    private void RequestInputOnlineOrLocal(System.Action<bool> callback)
    {
        UnityService<PersistentManager>.Instance.Profile.OnRequestInputOnlineOrLocal -= RequestInputOnlineOrLocal;
        _onlineOrLocalCallback = callback;
        SM.ControlledObject.ShowOnlineOrLocalPopup(OnlineOrLocalCallback);
    }

    private void OnlineOrLocalCallback(bool localProfileIsChosen)
    {
        if (_onlineOrLocalCallback != null)
        {
            // The save handler and popup are set up before the choice is passed on, so a save that
            // completes during that call still hides the popup and reboots.
            if (localProfileIsChosen == false)
            {
                UnityService<PersistentManager>.Instance.Profile.OnSaveLocallyCompleted += OnOverwriteLocalProfileCompleted;
                _waitForRebootPopupUid = MessagePopup.Instance.Show(Localization.instance.Get("id_common_accessing"), string.Empty, true);
            }
            _onlineOrLocalCallback(localProfileIsChosen);
            _onlineOrLocalCallback = null;
        }
    }

    private void OnOverwriteLocalProfileCompleted()
    {
        UnityService<PersistentManager>.Instance.Profile.OnSaveLocallyCompleted -= OnOverwriteLocalProfileCompleted;
        // The popup id is cleared after hiding, so the popup is hidden only once.
        if (string.IsNullOrEmpty(_waitForRebootPopupUid) == false){
            MessagePopup.Instance.Hide(_waitForRebootPopupUid);
            _waitForRebootPopupUid = null;
        }
        GameFlowContextGroup.Reboot();
    }

    private void ResolveProfilesCompleted()
    {
        UnityService<PersistentManager>.Instance.Profile.OnResolveProfilesCompleted -= ResolveProfilesCompleted;
        // LogInIdle is entered whatever the choice; for the online choice, the reboot follows
        // separately when the local save finishes.
        SM.ChangeState(LogInStateMachine.States.LogInIdle);
    }
}
