/*
 * Builds the two-group context system on the shared Domain, adding the main group under id 0 and
 * the off group under id 1. It then sets the entry point to the main group's Boot context, so the
 * flow starts there.
 */
#region

using UnityEngine;

#endregion

public class GameFlowContextSystem : GameFlowSystem.ContextSystem
{
    public enum ContextGroupID
    {
        MainGameFlow = 0,
        OffGameFlow = 1
    }

    private GameFlowContextGroup _gameFlowContextGroup;
    private OffGameFlowContextGroup _offGameFlowContextGroup;

    public GameFlowContextSystem()
    {
        _gameFlowContextGroup = new GameFlowContextGroup(Domain);
        Add(GameFlowContextGroup.kContextGroupID, _gameFlowContextGroup);

        _offGameFlowContextGroup = new OffGameFlowContextGroup(Domain);
        Add(OffGameFlowContextGroup.kContextGroupID, _offGameFlowContextGroup);

        SetEntryPoint(GameFlowContextGroup.kContextGroupID, (uint) GameFlowContextGroup.ContextID.Boot);
    }
}
