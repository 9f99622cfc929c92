/*
 * Unity service that owns the game flow context system. Start builds the system and starts its
 * session, and Update advances it by Time.deltaTime each frame until the session handle reports
 * done. Every other method looks up a context group by id and forwards to it, so Start must have
 * run before any of them is called.
 */
#region

using UnityEngine;

#endregion

public class GameFlowService : UnityService<GameFlowService>
{
    private GameFlowContextSystem _contextSystem;
    private GameFlowSystem.TaskHandle _contextSession;

    public override void Start()
    {
        _contextSystem = new GameFlowContextSystem();
        _contextSession = _contextSystem.Start();
    }

    public override void Update()
    {
        // Once the session is done, the context system is no longer updated.
        if (!_contextSession.IsDone)
        {
            _contextSystem.Update(Time.deltaTime);
        }
    }

    public void RequestTransition(uint contextGroupID, uint contextID, uint transitionID = 0, bool pushToNavigationStack = true)
    {
        _contextSystem.GetContextGroup(contextGroupID).RequestTransition(contextID, transitionID, pushToNavigationStack);
    }

    public void RequestBackTransition(uint contextGroupID, uint contextID = 0, uint transitionID = 0)
    {
        _contextSystem.GetContextGroup(contextGroupID).RequestBackTransition(contextID, transitionID);
    }

    public uint GetPreviousContextUid(uint contextGroupID)
    {
        return _contextSystem.GetContextGroup(contextGroupID).PreviousContextUid;
    }

    public uint GetCurrentContextUid(uint contextGroupID)
    {
        return _contextSystem.GetContextGroup(contextGroupID).CurrentContextUid;
    }

    /// <summary>
    /// The raw uid is cast to the main group's enum whatever group is asked, so uid 2 from group 1
    /// (MyGolfer there) reads as Map.
    /// </summary>
    public GameFlowContextGroup.ContextID GetCurrentContext(uint contextGroupID)
    {
        return (GameFlowContextGroup.ContextID)GetCurrentContextUid(contextGroupID);
    }

    public uint GetNextContextUid(uint contextGroupID)
    {
        return _contextSystem.GetContextGroup(contextGroupID).NextContextUid;
    }

    public void ClearNavigationStack(uint contextGroupID)
    {
        _contextSystem.GetContextGroup(contextGroupID).ClearNavigationStack();
    }
}
