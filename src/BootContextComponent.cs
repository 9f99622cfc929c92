using GameFlowSystem;

/// <summary>
/// This is the context that will load the initial scene
/// </summary>
public class BootContextComponent : GameFlowSystem.ContextComponent
{
    #region Private data

    // Flow control
    private MasterTaskHandle _enterTask;

    #endregion // Private data

    #region Constructors

    ///
    /// <see cref="BootContextComponent"/> class constructor
    ///
    public BootContextComponent() 
    {
        // we want the entry to be waited by the transition system.
        SetActionTaskCount(ContextAction.eEnter, 1);
        // The transition system waits on both enter and leave.
        SetActionTaskCount(ContextAction.eLeave, 1);
    }

    #endregion // Constructors

    #region Context

    /// <summary>
    /// Enter our context
    /// </summary>
    /// <param name="aActionTaskUid"></param>
    /// <returns></returns>
	protected override TaskHandle Enter(uint aActionTaskUid)
	{
        SoundController.Instance.PlaySound("MenuMusic", "Menu", 1.0f, false);
		// Players who have not finished the FTUE go to the tutorial level. Others go to gender
		// selection once, then to the main menu.
		if(UnityService<PersistentManager>.Instance.ProfilePlayerStats.HasCompletedFtue)
		{
			if(!UnityService<PersistentManager>.Instance.ProfilePlayerStats.HasSeenGenderSelectionMenu)
			{
                uint genderContextID = (uint)SceneLoaderConfig.Context.GenderSelectionMenu;
                UnityService<GameFlowService>.Instance.RequestTransition(0, genderContextID, 0, true);
			}
			else
			{
                uint mainContextID = (uint)SceneLoaderConfig.Context.MainMenu;
				UnityService<GameFlowService>.Instance.RequestTransition(0, mainContextID, 0, true);
			}
		}
		else
		{
			// The tutorial path requests no transition here.
			FtueManager.Instance.LoadTutorialLevel();

            UnityService<MarketingServices>.Instance.LogDeviceInfo();
		}

        // Returns done at once, so the requested transition is not blocked by this component.
        return Domain.DoneTaskHandle;
    }

    protected override TaskHandle Leave(uint aActionTask)
	{
        return base.Leave(aActionTask);
	}
	 
	#endregion // Context
}
