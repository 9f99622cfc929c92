/*
 * Lets the player pick a golfer gender. OnEnable seeds the pending choice from the saved profile
 * and focuses the matching item, and the select handlers change only that pending choice. OK
 * writes the choice to the profile, flags the profile for save, records that the menu was seen,
 * and moves to Main or Loading depending on whether the first-time tutorial is complete. During
 * the tutorial the tutorial manager is advanced both on enable and after confirming. OnDestroy
 * clears the textures on the hat and body materials.
 */
using System.Collections;
using UnityEngine;

public class GenderSelectionMenu : BaseMenu
{
	public CustomizationGenderItem	maleItem;
    public CustomizationGenderItem	femaleItem;
    public SkinnedMeshRenderer		maleBodyMeshRenderer;
	public SkinnedMeshRenderer		femaleBodyMeshRenderer;
	public MeshRenderer				maleHatMeshRenderer;
	public MeshRenderer				femaleHatMeshRenderer;
    public UILabel					Description;

	/// <summary>
	/// Holds the pending choice. It is saved to the profile only in OnOkClicked.
	/// </summary>
	GolferGender _selectedGolferGender;

	// Singleton
	static GenderSelectionMenu _instance = null;
	/// <summary>
	/// Awake points this at the most recently woken instance. Nothing shown here clears it on
	/// destroy.
	/// </summary>
	public static GenderSelectionMenu Instance
	{
		get
		{
			return _instance;
		}
		set
		{
			_instance = value;
		}
	}

    #region Methods

    private void Awake()
    {
        _instance = this;
    }

	void OnDestroy()
	{	
		// Textures are cleared before the item references are dropped.
		UnloadTexture();
		maleItem = null;
		femaleItem = null;
	}

	/// <summary>
	/// Clears the main texture on every material of the four hat and body renderers. Reading
	/// Renderer.materials returns that renderer's material instances.
	/// </summary>
	private void UnloadTexture()
	{
		Material[] materials = maleHatMeshRenderer.materials;
		for(int i = 0; i < materials.Length; ++i)
		{
			materials[i].mainTexture = null;
			materials[i] = null;
		}
		materials = femaleHatMeshRenderer.materials;
		for(int i = 0; i < materials.Length; ++i)
		{
			materials[i].mainTexture = null;
			materials[i] = null;
		}
		materials = maleBodyMeshRenderer.materials;
		for(int i = 0; i < materials.Length; ++i)
		{
			materials[i].mainTexture = null;
			materials[i] = null;
		}
		materials = femaleBodyMeshRenderer.materials;
		for(int i = 0; i < materials.Length; ++i)
		{
			materials[i].mainTexture = null;
			materials[i] = null;
		}
	}

    private void OnEnable()
    {
		// Any saved gender other than Male is treated as Female.
		if(UnityService<PersistentManager>.Instance.ProfileCustomization.Gender == GolferGender.Male)
        {
			_selectedGolferGender = GolferGender.Male;
			maleItem.SetFocusItem( true );
			femaleItem.SetFocusItem( false );
		}
		else
		{
			_selectedGolferGender = GolferGender.Female;
			maleItem.SetFocusItem( false );
			femaleItem.SetFocusItem( true );
		}
		// During the tutorial the description is hidden and the next tutorial step runs.
		if(NFtueManager.Instance.InFtue == true)
		{
			//just hiding the entire description so not to break localization
			Description.gameObject.SetActive(false);
			NFtueManager.Instance.ExecuteTutorial();
		}
	}

	/// <summary>
	/// Only forwards to the base implementation.
	/// </summary>
	public override void SetInputEnabled(bool enabled)
	{
		base.SetInputEnabled(enabled);
	}

	/// <summary>
	/// The button object argument is ignored. This handler updates only the pending choice and the
	/// focus state.
	/// </summary>
	private void OnSelectMale(GameObject buttonGameObject)
    {
		_selectedGolferGender = GolferGender.Male;
		maleItem.SetFocusItem( true );
		femaleItem.SetFocusItem( false );
    }

	private void OnSelectFemale(GameObject buttonGameObject)
    {
		_selectedGolferGender = GolferGender.Female;
		maleItem.SetFocusItem( false );
		femaleItem.SetFocusItem( true );
	}

	private void OnOkClicked()
	{
		// A confirm is ignored unless an input is selected and input is available.
		if(InputSelected != null && InputAvailable)
		{
			UnityService<PersistentManager>.Instance.ProfileCustomization.Gender = _selectedGolferGender;
			UnityService<PersistentManager>.Instance.Profile.FlagForSave( ProfileName.Customization );

			UnityService<PersistentManager>.Instance.ProfilePlayerStats.SetHasSeenGenderSelectionMenu();

			(AssociatedContextComponent as GenderSelectionContextComponent).FadeNextOutTransition = true;
			
			// With the tutorial completed the menu goes to Main. Otherwise it goes to Loading,
			// passing false.
			bool isFtueCompleted = UnityService<PersistentManager>.Instance.ProfilePlayerStats.HasCompletedFtue;
			if( isFtueCompleted == true )
			{
				RequestContextTransition(GameFlowContextGroup.ContextID.Main);
			}
			else
			{
				RequestContextTransition(GameFlowContextGroup.ContextID.Loading, false);
			}
			UnityService<MarketingServices>.Instance.LogGenderSelected();
			
			// The tutorial step runs after the transition has been requested.
			if(NFtueManager.Instance.InFtue == true)
			{
				NFtueManager.Instance.ExecuteTutorial();
			}
		}
	}

    #endregion

    #region Methods

    /// <summary>
    /// Turns the caddy popup's parent off and on again
    /// over the end of one frame.
    /// OnOff() is a co-routine.
    /// </summary>
    public void TurnCaddyOnOff()
    {
        StartCoroutine(OnOff());
    }

    IEnumerator OnOff()
    {
        // The parent object is toggled, so everything under that parent is switched off and on
        // along with the caddy popup.
        GameObject go = CaddyPopup.Instance.transform.parent.gameObject;

        go.SetActive(false);
        yield return new WaitForEndOfFrame();
        go.SetActive(true);
    }

    #endregion

}
