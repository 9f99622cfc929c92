#region

using UnityEngine;

#endregion

/// <summary>
/// Secondary group (ID 1) with two registered IDs.
/// </summary>
public class OffGameFlowContextGroup : GameFlowSystem.ContextGroup
{
    public enum ContextID
    {
        Settings = 1,
        MyGolfer = 2
    }

    public const uint kContextGroupID = 1;

    public OffGameFlowContextGroup(GameFlowSystem.Domain domain)
        : base(domain)
    {
        RegisterContextUid((uint) ContextID.Settings);
        RegisterContextUid((uint) ContextID.MyGolfer);
    }

    public override string Name
    {
        get { return "OffGameFlowContextGroup"; }
    }

    /// <summary>
    /// This always returns null, whichever ID is passed.
    /// </summary>
    protected override GameFlowSystem.Context CreateContext(uint aContextUid)
    {
        switch (aContextUid)
        {
            default:
                break;
        }
        return null;
    }
}
