/*
 * Runs the golfer customization screen. It reads the gender and equipped parts from the persistent
 * profile, shows them on six global-view buttons, and builds a 3D character through
 * CharacterDisplay. Clicking a global button swaps to a grid of item buttons for one category.
 * Focusing an item previews it on the character, and the select button either equips it into the
 * profile or first buys it with soft currency. Backing out reverts any preview that was not
 * equipped and returns to the global view, whose panel's active state is the mode flag the other
 * methods read.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CustomizationMenu : BaseMenu
{
	/// <summary>
	/// Seconds the items panel stays disabled after the item grid is rebuilt; Update compares the
	/// accumulated time against the same 0.05 value.
	/// </summary>
	private const float renderDelay = 0.05f;

	public GameObject CharacterArrowPrefab;

	public GameObject CustomizationCameraPrefab;

	public GameObject ClubPrefab;

	public Transform CharacterTransfo;

	public Transform GlobalCameraTransfo;

	public Transform HatMaleCameraTransfo;

	public Transform HatFemaleCameraTransfo;

	public Transform ShoesCameraTransfo;

	public Transform GloveCameraTransfo;

	public GameObject SpecificViewItemsSelectionPanel;

	public GameObject GlobalViewItemsSelectionPanel;

	public GameObject HairItemsSelectionPanel;

	public GameObject LockedDescriptionPanel;

	public CustomizationGenderItem MaleItemButton;

	public CustomizationGenderItem FemaleItemButton;

	public GameObject SelectButton;

	public GameObject LoadingIcon;

	public CustomizationMenuItem ItemPrefab;

	public UIPanel ItemsPanel;

	public UIDraggablePanel ItemsDraggablePanel;

	public UIGrid ItemsGrid;

	public UILabel HairLabel;

	public UILabel SelectButtonLabel;

	public UILabel LockedDescription;

	public UILabel StatBonusLabel;

	public UIFilledSprite LockedCompletionBar;

	public Camera MenuCamera;

	public GameObject _menuRoot;

	/// <summary>
	/// Global-view buttons indexed by GlobalSelectionType, so the list must hold head, hat, top,
	/// glove, bottom and shoe in that order.
	/// </summary>
	public List<CustomizationMenuItem> GlobalViewItemSelection;

	/// <summary>
	/// Item buttons for the open category, indexed by grid slot; replaced with a new list each time
	/// a category opens and destroyed on the return to the global view.
	/// </summary>
	public List<CustomizationMenuItem> SpecificItemSelection;

	/// <summary>
	/// Hair color buttons whose index is expected to match the hair info id, because SetFocusItem
	/// uses _hairItem.Id directly as an index.
	/// </summary>
	public List<CustomizationHairItem> HairItemSelection;

	public List<GameObject> CustomizationLights;

	public FacebookLoginButton FBLoginButton;

	public FacebookShareButton FBShareButton;

	private CharacterDisplay _characterDisplay;

	/// <summary>
	/// The equipped top as read from the profile; together with the following equipped-item fields
	/// it is what the character shows when no preview is active.
	/// </summary>
	private ItemInfo _topItem;

	private ItemInfo _bottomItem;

	private ItemInfo _gloveItem;

	private ItemInfo _shoeItem;

	private ItemInfo _headItem;

	private ItemInfo _hatItem;

	private HairItemInfo _hairItem;

	/// <summary>
	/// The item currently previewed in the specific view; it can differ from the equipped item
	/// until the select button is pressed.
	/// </summary>
	private ItemInfo _focusItem;

	/// <summary>
	/// The grid button of the equipped item in the open category; OnBackSelected compares it with
	/// _focusItem to decide whether the preview must be reverted.
	/// </summary>
	private CustomizationMenuItem _selectedItemMenu;

	/// <summary>
	/// Decides what the select button does: SELECT equips _focusItem, BUY purchases it.
	/// SetFocusItem sets it from ownership.
	/// </summary>
	private CustomizationMenu.SelectButtonState _currentButtonState;

	private Vector3 _cachedItemPanelPosition;

	private MyGolferMenu _myGolferMenu;

	/// <summary>
	/// Set by OnCurrencySelected so that OnQuit keeps the camera position and the item view instead
	/// of resetting them.
	/// </summary>
	private bool _goingToStore;

	private float _currentRenderDelay;

	/// <summary>
	/// When true, Update counts _currentRenderDelay up and re-enables ItemsPanel once it passes
	/// 0.05 seconds.
	/// </summary>
	private bool _activateRenderDelay;

	/// <summary>
	/// Initialised with an empty delegate so that OnBodyLoadedCB can invoke it even when nobody has
	/// subscribed.
	/// </summary>
	public static event CustomizationMenu.OnCharacterReadyHandler OnCharacterReadyHandlerCB = delegate
	{
	};

	public Vector3 CachedItemPanelPosition
	{
		get
		{
			return this._cachedItemPanelPosition;
		}
	}

	public MyGolferMenu MyGolferMenu
	{
		get
		{
			return this._myGolferMenu;
		}
		set
		{
			this._myGolferMenu = value;
		}
	}

	public CharacterDisplay CharacterDisplay
	{
		get
		{
			return this._characterDisplay;
		}
	}

	public void Awake()
	{
		// Paired with the unsubscribe in OnDestroy so the manager stops calling into this menu
		// once it is destroyed.
		UnityService<CustomizeManager>.Instance.LoadingBundleItemCountChanged += this.LoadingBundleItemCountCB;
		// Captured before anything scrolls or moves the panel, so callers can restore the original
		// position.
		this._cachedItemPanelPosition = this.ItemsPanel.transform.position;
		this._characterDisplay = new CharacterDisplay(this._menuRoot, base.gameObject, this.CustomizationCameraPrefab, this.CharacterTransfo, this.GlobalCameraTransfo, this.HatMaleCameraTransfo, this.HatFemaleCameraTransfo, this.ShoesCameraTransfo, this.GloveCameraTransfo, this.MenuCamera, this.CharacterArrowPrefab, this.ClubPrefab, this.LoadingIcon);
		// Camera, arrow and club are initialised before SetGolferFromProfile starts the body load,
		// whose callback attaches the club.
		this._characterDisplay.InitCharacterCamera();
		this._characterDisplay.InitCharacterArrow();
		this._characterDisplay.InitCharacterClub();
		// The loading icon starts visible and is hidden by LoadingBundleItemCountCB once the
		// pending bundle count drops to zero.
		this.LoadingIcon.SetActive(true);
		this.HairLabel.text = Localization.instance.Get("id_hair_color");
		this.SelectButtonLabel.text = Localization.instance.Get("id_common_select");
		this.StatBonusLabel.text = string.Empty;
		this._currentButtonState = CustomizationMenu.SelectButtonState.SELECT;
		this._activateRenderDelay = false;
		this._currentRenderDelay = 0f;
		// saveOnline is false here, so the initial build from the profile is saved only locally.
		this.SetGolferFromProfile(false);
		// Called again after the gender setup so the hair buttons are refreshed from the manager's
		// hair list.
		this.SetHairColorFromConfig();
	}

	/// <summary>
	/// Unsubscribes from the manager and clears references. The lights and hair lists are nulled
	/// after their entries are cleared, so no method that iterates them may run after destruction.
	/// </summary>
	public void OnDestroy()
	{
		UnityService<CustomizeManager>.Instance.LoadingBundleItemCountChanged -= this.LoadingBundleItemCountCB;
		this.MaleItemButton = null;
		this.FemaleItemButton = null;
		this.ItemPrefab = null;
		this._characterDisplay = null;
		this._topItem = null;
		this._bottomItem = null;
		this._gloveItem = null;
		this._shoeItem = null;
		this._headItem = null;
		this._hatItem = null;
		this._hairItem = null;
		this._focusItem = null;
		this._selectedItemMenu = null;
		for (int i = 0; i < this.GlobalViewItemSelection.Count; i++)
		{
			this.GlobalViewItemSelection[i] = null;
		}
		for (int j = 0; j < this.SpecificItemSelection.Count; j++)
		{
			this.SpecificItemSelection[j] = null;
		}
		for (int k = 0; k < this.HairItemSelection.Count; k++)
		{
			this.HairItemSelection[k] = null;
		}
		for (int l = 0; l < this.CustomizationLights.Count; l++)
		{
			this.CustomizationLights[l] = null;
		}
		this.SpecificViewItemsSelectionPanel = null;
		this.GlobalViewItemsSelectionPanel = null;
		this.HairItemSelection = null;
		this.CustomizationLights = null;
	}

	protected override void Update()
	{
		base.Update();
		// Tells the character display whether the global view is showing, so it can act on the
		// current mode each frame.
		this._characterDisplay.Update(this.IsFocusOnGlobalViewPanel());
		if (this._activateRenderDelay)
		{
			this._currentRenderDelay += Time.deltaTime;
			// Example: with frames of about 0.016 seconds, the panel comes back on the fourth
			// frame, when the total reaches about 0.064 and exceeds 0.05.
			if (this._currentRenderDelay > 0.05f)
			{
				this._activateRenderDelay = false;
				this._currentRenderDelay = 0f;
				this.ItemsPanel.enabled = true;
			}
		}
	}

	protected override void LateUpdate()
	{
		base.LateUpdate();
	}

	public void OnEnter()
	{
		// During the tutorial, the visit group is reset if the buy step is unfinished, and it is
		// force-completed if the visit step itself is unfinished.
		if (NFtueManager.Instance.InFtue)
		{
			if (!UnityService<PersistentManager>.Instance.ProfileFtue.IsBuyItemCompleted)
			{
				NFtueManager.Instance.ResetTutorialActionGroup(FtueProgress.FtueStage.VisitMyGolfer.ToString());
			}
			if (!UnityService<PersistentManager>.Instance.ProfileFtue.IsVisitItemCompleted)
			{
				NFtueManager.Instance.ForceCompletingTutorialActionGroup(FtueProgress.FtueStage.VisitMyGolfer.ToString(), true);
			}
		}
		this._goingToStore = false;
		this._characterDisplay.StartTimerToActivateCharacter();
		// Turns the camera on and resets both camera position and character rotation; this does
		// nothing unless MyGolferMenu reports InGolferMenu.
		this.EnableCharacterCamera(true, true, true);
		this.EnableLights(true);
		this.FBLoginButton.RefreshButton();
		this.FBShareButton.RefreshButton();
		// When the previous game-flow context uid is 18, the golfer is rebuilt from the profile
		// with an online save.
		if (UnityService<GameFlowService>.Instance.GetPreviousContextUid(0u) == 18u)
		{
			this.SetGolferFromProfile(true);
		}
	}

	public void OnQuit()
	{
		// Going to the store turns the camera off without resetting it, so the view is unchanged
		// on return; any other exit resets both camera and rotation.
		if (this._goingToStore)
		{
			this.EnableCharacterCamera(false, false, false);
		}
		else
		{
			this.EnableCharacterCamera(false, true, true);
		}
		// From a category grid the menu returns to the global view, unless the player is heading
		// to the store, in which case the grid stays open. From the global view only the loading
		// icon is shown.
		if (!this.IsFocusOnGlobalViewPanel())
		{
			if (!this._goingToStore)
			{
				this.SwapToGlobalViewItemSelection();
			}
		}
		else
		{
			this.LoadingIcon.SetActive(true);
		}
	}

	public void EnableLights(bool enable)
	{
		for (int i = 0; i < this.CustomizationLights.Count; i++)
		{
			this.CustomizationLights[i].SetActive(enable);
		}
	}

	public void AttachCharacterToMenu()
	{
		if (this._characterDisplay != null)
		{
			this.EnableLights(true);
			this._characterDisplay.AttachCharacterToMenu();
		}
	}

	/// <summary>
	/// Handles changes in the number of bundles still loading, and only while the golfer menu is
	/// open. A count of zero or less shows the character and hides the icon. A positive count hides
	/// the character and shows the icon, but only if the icon is not already showing, so repeated
	/// counts do not toggle it again.
	/// </summary>
	private void LoadingBundleItemCountCB(int loadingCountItem)
	{
		if (this._myGolferMenu != null && this._myGolferMenu.InGolferMenu)
		{
			if (loadingCountItem <= 0)
			{
				this.EnableCharacterCamera(true, true, true);
				this.LoadingIcon.SetActive(false);
			}
			else if (!this.LoadingIcon.activeSelf)
			{
				this.EnableCharacterCamera(false, false, false);
				this.LoadingIcon.SetActive(true);
			}
		}
	}

	/// <summary>
	/// Passes the call to CharacterDisplay only while MyGolferMenu.InGolferMenu is true.
	/// MyGolferMenu must be assigned first, because this method dereferences it without a null
	/// check.
	/// </summary>
	public void EnableCharacterCamera(bool enable, bool resetCameraPosition = true, bool resetCharacterRotation = true)
	{
		if (this._myGolferMenu.InGolferMenu)
		{
			this._characterDisplay.EnableCharacterCamera(enable, resetCameraPosition, resetCharacterRotation);
		}
	}

	/// <summary>
	/// Repeats the initialisation sequence from Awake without the event subscription, the panel
	/// position capture or a new CharacterDisplay, so it rebuilds the existing display from the
	/// profile.
	/// </summary>
	public void ReloadCharacter()
	{
		this._characterDisplay.InitCharacterCamera();
		this._characterDisplay.InitCharacterArrow();
		this._characterDisplay.InitCharacterClub();
		this.LoadingIcon.SetActive(true);
		this.HairLabel.text = Localization.instance.Get("id_hair_color");
		this.SelectButtonLabel.text = Localization.instance.Get("id_common_select");
		this.StatBonusLabel.text = string.Empty;
		this._currentButtonState = CustomizationMenu.SelectButtonState.SELECT;
		this._activateRenderDelay = false;
		this._currentRenderDelay = 0f;
		this.SetGolferFromProfile(false);
		this.SetHairColorFromConfig();
	}

	/// <summary>
	/// Any gender other than Male is treated as female.
	/// </summary>
	private void SetGolferFromProfile(bool saveOnline)
	{
		if (UnityService<PersistentManager>.Instance.ProfileCustomization.Gender == GolferGender.Male)
		{
			this.SetMale(saveOnline);
		}
		else
		{
			this.SetFemale(saveOnline);
		}
	}

	/// <summary>
	/// Fills the hair buttons in order (slot i gets hairsInfo[i]) and clears their focus. If the
	/// two counts differ, every button is left untouched.
	/// </summary>
	private void SetHairColorFromConfig()
	{
		List<HairItemInfo> hairsInfo = UnityService<CustomizeManager>.Instance.HairsInfo;
		if (hairsInfo.Count == this.HairItemSelection.Count)
		{
			for (int i = 0; i < hairsInfo.Count; i++)
			{
				this.HairItemSelection[i].SetFocusItem(false);
				this.HairItemSelection[i].SetHairInfo(hairsInfo[i]);
			}
		}
	}

	private void OnMaleClicked()
	{
		// Does nothing when the profile is already male, so a repeated click neither rebuilds the
		// character nor plays the sound.
		if (UnityService<PersistentManager>.Instance.ProfileCustomization.Gender != GolferGender.Male)
		{
			this.SetMale(true);
			UnityService<PersistentManager>.Instance.Profile.FlagForSave(ProfileName.Customization);
			MenuSoundHelper.PlayAcceptSFX();
		}
	}

	private void OnFemaleClicked()
	{
		if (UnityService<PersistentManager>.Instance.ProfileCustomization.Gender != GolferGender.Female)
		{
			this.SetFemale(true);
			UnityService<PersistentManager>.Instance.Profile.FlagForSave(ProfileName.Customization);
			MenuSoundHelper.PlayAcceptSFX();
		}
	}

	/// <summary>
	/// The gender is written first because SetupCharacterParts reads the golfer parts from the same
	/// profile customization. The display is then rebuilt, and the global buttons and save follow,
	/// with saveOnline passed through.
	/// </summary>
	private void SetFemale(bool saveOnline)
	{
		UnityService<PersistentManager>.Instance.ProfileCustomization.SetGender(false);
		this.MaleItemButton.SetFocusItem(false);
		this.FemaleItemButton.SetFocusItem(true);
		this.SetHairColorFromConfig();
		this.SetupCharacterParts();
		this.SetupCharacterDisplay();
		this.SetupGlobalViewItemsTextures(saveOnline);
	}

	private void SetMale(bool saveOnline)
	{
		UnityService<PersistentManager>.Instance.ProfileCustomization.SetGender(true);
		this.MaleItemButton.SetFocusItem(true);
		this.FemaleItemButton.SetFocusItem(false);
		this.SetHairColorFromConfig();
		this.SetupCharacterParts();
		this.SetupCharacterDisplay();
		this.SetupGlobalViewItemsTextures(saveOnline);
	}

	/// <summary>
	/// Resolves every part id from the profile into item info and caches it in the equipped-item
	/// fields. Hair is resolved through its own lookup because it has a separate info type.
	/// </summary>
	private void SetupCharacterParts()
	{
		Customization.GolferParts golferParts = UnityService<PersistentManager>.Instance.ProfileCustomization.GetGolferParts();
		this._topItem = UnityService<CustomizeManager>.Instance.GetItemInfo(golferParts.TopId);
		this._bottomItem = UnityService<CustomizeManager>.Instance.GetItemInfo(golferParts.BottomId);
		this._gloveItem = UnityService<CustomizeManager>.Instance.GetItemInfo(golferParts.GloveId);
		this._shoeItem = UnityService<CustomizeManager>.Instance.GetItemInfo(golferParts.ShoeId);
		this._headItem = UnityService<CustomizeManager>.Instance.GetItemInfo(golferParts.HeadId);
		this._hatItem = UnityService<CustomizeManager>.Instance.GetItemInfo(golferParts.HatId);
		this._hairItem = UnityService<CustomizeManager>.Instance.GetHairItemInfo(golferParts.HairId);
		this.ItemValidation(this._topItem, this._bottomItem, this._gloveItem, this._shoeItem, this._headItem, this._hatItem, this._hairItem);
	}

	private void ItemValidation(ItemInfo topItem, ItemInfo bottomItem, ItemInfo gloveItem, ItemInfo shoeItem, ItemInfo headItem, ItemInfo hatItem, HairItemInfo hairItem)
	{
	}

	private void SetupCharacterDisplay()
	{
		// Loads the body from the equipped parts. The hat and club are added later in
		// OnBodyLoadedCB, after the body reports success.
		this._characterDisplay.InitBodyMesh(this._topItem, this._bottomItem, this._gloveItem, this._shoeItem, this._headItem, new CharacterDisplay.OnBodyLoadedHandler(this.OnBodyLoadedCB));
	}

	/// <summary>
	/// Unloads the old button images, clears the new marker on each of the six equipped items, and
	/// saves the customization. It then refills the six global buttons, in GlobalSelectionType
	/// order, with the equipped items.
	/// </summary>
	private void SetupGlobalViewItemsTextures(bool saveOnline)
	{
		for (int i = 0; i < this.GlobalViewItemSelection.Count; i++)
		{
			this.GlobalViewItemSelection[i].UnloadImage();
		}
		if (UnityService<CustomizeManager>.Instance.IsItemNew(this._headItem.Id))
		{
			UnityService<CustomizeManager>.Instance.UpdateNewSaveItem(this._headItem.Id, false, false);
		}
		if (UnityService<CustomizeManager>.Instance.IsItemNew(this._hatItem.Id))
		{
			UnityService<CustomizeManager>.Instance.UpdateNewSaveItem(this._hatItem.Id, false, false);
		}
		if (UnityService<CustomizeManager>.Instance.IsItemNew(this._topItem.Id))
		{
			UnityService<CustomizeManager>.Instance.UpdateNewSaveItem(this._topItem.Id, false, false);
		}
		if (UnityService<CustomizeManager>.Instance.IsItemNew(this._gloveItem.Id))
		{
			UnityService<CustomizeManager>.Instance.UpdateNewSaveItem(this._gloveItem.Id, false, false);
		}
		if (UnityService<CustomizeManager>.Instance.IsItemNew(this._bottomItem.Id))
		{
			UnityService<CustomizeManager>.Instance.UpdateNewSaveItem(this._bottomItem.Id, false, false);
		}
		if (UnityService<CustomizeManager>.Instance.IsItemNew(this._shoeItem.Id))
		{
			UnityService<CustomizeManager>.Instance.UpdateNewSaveItem(this._shoeItem.Id, false, false);
		}
		// Saving happens after the new flags are cleared, so the cleared flags are part of the
		// same save.
		UnityService<CustomizeManager>.Instance.SaveCustomization(saveOnline);
		this.GetGlobalViewItem(CustomizationMenu.GlobalSelectionType.HEAD).SetItemProperty(this._headItem, true);
		this.GetGlobalViewItem(CustomizationMenu.GlobalSelectionType.HAT).SetItemProperty(this._hatItem, true);
		this.GetGlobalViewItem(CustomizationMenu.GlobalSelectionType.TOP).SetItemProperty(this._topItem, true);
		this.GetGlobalViewItem(CustomizationMenu.GlobalSelectionType.GLOVE).SetItemProperty(this._gloveItem, true);
		this.GetGlobalViewItem(CustomizationMenu.GlobalSelectionType.BOTTOM).SetItemProperty(this._bottomItem, true);
		this.GetGlobalViewItem(CustomizationMenu.GlobalSelectionType.SHOE).SetItemProperty(this._shoeItem, true);
	}

	private void OnHeadClicked()
	{
		// Clears the button's new marker before opening the grid for that category; the other five
		// handlers below follow the same pattern.
		this.GetGlobalViewItem(CustomizationMenu.GlobalSelectionType.HEAD).UpdateNewItem();
		this.SwapToSpecificViewItemSelection(CustomizationMenu.GlobalSelectionType.HEAD);
	}

	private void OnGloveClicked()
	{
		this.GetGlobalViewItem(CustomizationMenu.GlobalSelectionType.GLOVE).UpdateNewItem();
		this.SwapToSpecificViewItemSelection(CustomizationMenu.GlobalSelectionType.GLOVE);
	}

	private void OnTopClicked()
	{
		this.GetGlobalViewItem(CustomizationMenu.GlobalSelectionType.TOP).UpdateNewItem();
		this.SwapToSpecificViewItemSelection(CustomizationMenu.GlobalSelectionType.TOP);
	}

	private void OnBottomClicked()
	{
		this.GetGlobalViewItem(CustomizationMenu.GlobalSelectionType.BOTTOM).UpdateNewItem();
		this.SwapToSpecificViewItemSelection(CustomizationMenu.GlobalSelectionType.BOTTOM);
	}

	private void OnShoeClicked()
	{
		this.GetGlobalViewItem(CustomizationMenu.GlobalSelectionType.SHOE).UpdateNewItem();
		this.SwapToSpecificViewItemSelection(CustomizationMenu.GlobalSelectionType.SHOE);
	}

	private void OnHatClicked()
	{
		this.GetGlobalViewItem(CustomizationMenu.GlobalSelectionType.HAT).UpdateNewItem();
		this.SwapToSpecificViewItemSelection(CustomizationMenu.GlobalSelectionType.HAT);
	}

	/// <summary>
	/// Handles the select button. In SELECT state it equips the focused item into the profile,
	/// refreshes the matching global button and updates the character's texture. In BUY state it
	/// checks the VIP lock and the funds, withdraws the price, marks the item owned, switches to
	/// SELECT and calls itself again, which equips the item.
	/// </summary>
	public void OnItemButtonSelected()
	{
		// The equip sound plays only when the focused item is not already the selected grid item,
		// or when any of those references is null.
		if (this._selectedItemMenu == null || this._selectedItemMenu.Info == null || this._focusItem == null || this._selectedItemMenu.Info.Id != this._focusItem.Id)
		{
			MenuSoundHelper.PlayEquipSFX();
		}
		if (this._currentButtonState == CustomizationMenu.SelectButtonState.SELECT)
		{
			// Kept in a local variable so that later steps use the item that was focused when the
			// button was pressed.
			ItemInfo focusItem = this._focusItem;
			this.SetSelectedMenuItemFromItem(this._focusItem);
			UnityService<CustomizeManager>.Instance.SetNewItemInProfileCustomization(focusItem);
			this.SetSelectedStateOnItem(this._focusItem);
			// The golfer parts are read again after the profile update, so the cached equipped
			// field for the item's category reflects the profile rather than _focusItem itself.
			Customization.GolferParts golferParts = UnityService<PersistentManager>.Instance.ProfileCustomization.GetGolferParts();
			switch (focusItem.ItemCategory)
			{
			case ItemCategory.Top:
				this._topItem = UnityService<CustomizeManager>.Instance.GetItemInfo(golferParts.TopId);
				this.GetGlobalViewItem(CustomizationMenu.GlobalSelectionType.TOP).SetCustomizeItemWithNoInfo();
				this.GetGlobalViewItem(CustomizationMenu.GlobalSelectionType.TOP).SetItemProperty(this._topItem, false);
				break;
			case ItemCategory.Head:
				this._headItem = UnityService<CustomizeManager>.Instance.GetItemInfo(golferParts.HeadId);
				this.GetGlobalViewItem(CustomizationMenu.GlobalSelectionType.HEAD).SetCustomizeItemWithNoInfo();
				this.GetGlobalViewItem(CustomizationMenu.GlobalSelectionType.HEAD).SetItemProperty(this._headItem, false);
				break;
			case ItemCategory.Glove:
				this._gloveItem = UnityService<CustomizeManager>.Instance.GetItemInfo(golferParts.GloveId);
				this.GetGlobalViewItem(CustomizationMenu.GlobalSelectionType.GLOVE).SetCustomizeItemWithNoInfo();
				this.GetGlobalViewItem(CustomizationMenu.GlobalSelectionType.GLOVE).SetItemProperty(this._gloveItem, false);
				break;
			case ItemCategory.Hat:
				this._hatItem = UnityService<CustomizeManager>.Instance.GetItemInfo(golferParts.HatId);
				this.GetGlobalViewItem(CustomizationMenu.GlobalSelectionType.HAT).SetCustomizeItemWithNoInfo();
				this.GetGlobalViewItem(CustomizationMenu.GlobalSelectionType.HAT).SetItemProperty(this._hatItem, false);
				break;
			case ItemCategory.Bottom:
				this._bottomItem = UnityService<CustomizeManager>.Instance.GetItemInfo(golferParts.BottomId);
				this.GetGlobalViewItem(CustomizationMenu.GlobalSelectionType.BOTTOM).SetCustomizeItemWithNoInfo();
				this.GetGlobalViewItem(CustomizationMenu.GlobalSelectionType.BOTTOM).SetItemProperty(this._bottomItem, false);
				break;
			case ItemCategory.Shoes:
				this._shoeItem = UnityService<CustomizeManager>.Instance.GetItemInfo(golferParts.ShoeId);
				this.GetGlobalViewItem(CustomizationMenu.GlobalSelectionType.SHOE).SetCustomizeItemWithNoInfo();
				this.GetGlobalViewItem(CustomizationMenu.GlobalSelectionType.SHOE).SetItemProperty(this._shoeItem, false);
				break;
			}
			// Hats go through the hat texture; every other category goes through the body texture.
			if (focusItem.ItemCategory != ItemCategory.Hat)
			{
				this._characterDisplay.UpdateBodyTexture(focusItem);
			}
			else
			{
				this._characterDisplay.UpdateHatTexture(focusItem);
			}
			// When the tutorial is at job index 2, equipping completes the tutorial buy step and
			// its bonus job; the purchase branch below does the same.
			if (NFtueManager.Instance.InFtue && UnityService<PersistentManager>.Instance.ProfilePlayerStats.CurrentFTUEJobIndex == 2)
			{
				NFtueManager.Instance.ForceCompletingTutorialActionGroup(FtueProgress.FtueStage.BuyItem.ToString(), true);
				UnityService<BonusJobsManager>.Instance.CompleteFTUEBonusJob(BonusJobsManager.FTUEJobType.BuyCustoItem, true);
			}
		}
		else if (this._currentButtonState == CustomizationMenu.SelectButtonState.BUY)
		{
			// Example: a price of 500 with a discount of 100 costs 400. A wallet holding 350 then
			// opens the store popup instead of buying.
			int price = this._focusItem.SoftCurrencyPrice - this._focusItem.ItemDiscount;
			UnityService<MarketingServices>.Instance.LogCustomizationItemPurchaseStarted(this._focusItem.ItemName);
			// A VIP-locked item only shows the membership popup; no currency is checked or
			// withdrawn.
			if (UnityService<CustomizeManager>.Instance.IsItemVIPLocked(this._focusItem.Id))
			{
				MessagePopup.Instance.RequestVipMembershipPopup();
			}
			else if (UnityService<PersistentManager>.Instance.ProfileWallet.GetValue(WalletName.SoftCurrency) < price)
			{
				this.DisplayStorePopup();
				UnityService<MarketingServices>.Instance.LogNotEnoughSCCustomizationItem(this._focusItem.Id);
			}
			else
			{
				if (NFtueManager.Instance.InFtue && UnityService<PersistentManager>.Instance.ProfilePlayerStats.CurrentFTUEJobIndex == 2)
				{
					NFtueManager.Instance.ForceCompletingTutorialActionGroup(FtueProgress.FtueStage.BuyItem.ToString(), true);
					UnityService<BonusJobsManager>.Instance.CompleteFTUEBonusJob(BonusJobsManager.FTUEJobType.BuyCustoItem, true);
				}
				// The currency is withdrawn and flagged for save before the item is marked owned
				// in the loop below.
				UnityService<PersistentManager>.Instance.ProfileWallet.Withdraw(WalletName.SoftCurrency, price, "Customization Item");
				UnityService<PersistentManager>.Instance.Profile.FlagForSave(ProfileName.Wallet);
				Utilities.SetTopUIDirty();
				int count = this.SpecificItemSelection.Count;
				for (int i = 0; i < count; i++)
				{
					CustomizationMenuItem customizationMenuItem = this.SpecificItemSelection[i];
					if (customizationMenuItem.Info.Id == this._focusItem.Id)
					{
						UnityService<CustomizeManager>.Instance.UpdateOwnedSaveItem(this._focusItem.Id, true, true);
						customizationMenuItem.SetCostItem(this._focusItem, false);
						customizationMenuItem.SelectItem(true);
						this._selectedItemMenu = customizationMenuItem;
						this._currentButtonState = CustomizationMenu.SelectButtonState.SELECT;
						this.SelectButtonLabel.text = Localization.instance.Get("id_common_select");
						// The state is already SELECT and _selectedItemMenu is this item, so the
						// recursive call equips the item without playing the equip sound again.
						// The loop then goes on to deselect the remaining buttons.
						this.OnItemButtonSelected();
					}
					else
					{
						customizationMenuItem.SelectItem(false);
					}
				}
				UnityService<MarketingServices>.Instance.LogCustomizationItemPurchaseCompleted(this._focusItem.ItemName);
			}
		}
	}

	/// <summary>
	/// Returns the first grid button whose item id matches, or null when none matches.
	/// </summary>
	private CustomizationMenuItem GetMenuItemObjectFromItemInfo(ItemInfo itemInfo)
	{
		int count = this.SpecificItemSelection.Count;
		for (int i = 0; i < count; i++)
		{
			CustomizationMenuItem customizationMenuItem = this.SpecificItemSelection[i];
			if (customizationMenuItem.Info.Id == itemInfo.Id)
			{
				return customizationMenuItem;
			}
		}
		return null;
	}

	/// <summary>
	/// The last matching button wins. If no button matches, _selectedItemMenu keeps its previous
	/// value.
	/// </summary>
	private void SetSelectedMenuItemFromItem(ItemInfo itemInfo)
	{
		int count = this.SpecificItemSelection.Count;
		for (int i = 0; i < count; i++)
		{
			CustomizationMenuItem customizationMenuItem = this.SpecificItemSelection[i];
			if (customizationMenuItem.Info.Id == itemInfo.Id)
			{
				this._selectedItemMenu = customizationMenuItem;
			}
		}
	}

	/// <summary>
	/// Marks every matching button selected and all others deselected, so exactly the equipped item
	/// shows as selected when ids are unique.
	/// </summary>
	private void SetSelectedStateOnItem(ItemInfo itemInfo)
	{
		int count = this.SpecificItemSelection.Count;
		for (int i = 0; i < count; i++)
		{
			CustomizationMenuItem customizationMenuItem = this.SpecificItemSelection[i];
			if (customizationMenuItem.Info.Id == itemInfo.Id)
			{
				customizationMenuItem.SelectItem(true);
			}
			else
			{
				customizationMenuItem.SelectItem(false);
			}
		}
	}

	private void DisplayStorePopup()
	{
		MessagePopup.OnButtonClickHandler handler = new MessagePopup.OnButtonClickHandler(this.StorePopupCallback);
		string title = Localization.instance.Get("id_not_enough_money_title");
		string message = Localization.instance.Get("id_not_enough_money_popupMsg");
		MessagePopup.Instance.Show(message, Localization.instance.Get("id_common_no"), Localization.instance.Get("id_common_yes"), handler, title, false);
	}

	/// <summary>
	/// Only button index 1 does anything: it asks MyGolferMenu to open the currency view. Any other
	/// index does nothing here.
	/// </summary>
	private void StorePopupCallback(int buttonIndex, string buttonText)
	{
		switch (buttonIndex)
		{
		case 1:
			this.MyGolferMenu.OnCurrencySelected();
			break;
		}
	}

	/// <summary>
	/// Opens the grid for one category. It disables the items panel for a short render delay, hides
	/// the global panel and focuses the equipped item. It builds one button per catalogue item and
	/// places each in a slot chosen by its display order, then scrolls the grid so the focused
	/// item's row is visible.
	/// </summary>
	private void SwapToSpecificViewItemSelection(CustomizationMenu.GlobalSelectionType selectionType)
	{
		this.ItemsPanel.enabled = false;
		this._activateRenderDelay = true;
		this._currentRenderDelay = 0f;
		this.GlobalViewItemsSelectionPanel.SetActive(false);
		List<ItemInfo> list = new List<ItemInfo>();
		switch (selectionType)
		{
		case CustomizationMenu.GlobalSelectionType.HEAD:
			this._focusItem = this._headItem;
			this.HairItemsSelectionPanel.SetActive(false);
			list = UnityService<CustomizeManager>.Instance.GetItemsByCategory(ItemCategory.Head);
			break;
		case CustomizationMenu.GlobalSelectionType.HAT:
			this._focusItem = this._hatItem;
			this.HairItemsSelectionPanel.SetActive(true);
			list = UnityService<CustomizeManager>.Instance.GetItemsByCategory(ItemCategory.Hat);
			// Only hat, glove and shoes move to a dedicated camera; head, top and bottom keep the
			// current camera.
			this._characterDisplay.GoToHatCamera();
			break;
		case CustomizationMenu.GlobalSelectionType.TOP:
			this._focusItem = this._topItem;
			this.HairItemsSelectionPanel.SetActive(false);
			list = UnityService<CustomizeManager>.Instance.GetItemsByCategory(ItemCategory.Top);
			break;
		case CustomizationMenu.GlobalSelectionType.GLOVE:
			this._focusItem = this._gloveItem;
			this.HairItemsSelectionPanel.SetActive(false);
			list = UnityService<CustomizeManager>.Instance.GetItemsByCategory(ItemCategory.Glove);
			this._characterDisplay.GoToGloveCamera();
			break;
		case CustomizationMenu.GlobalSelectionType.BOTTOM:
			this._focusItem = this._bottomItem;
			this.HairItemsSelectionPanel.SetActive(false);
			list = UnityService<CustomizeManager>.Instance.GetItemsByCategory(ItemCategory.Bottom);
			break;
		case CustomizationMenu.GlobalSelectionType.SHOE:
			this._focusItem = this._shoeItem;
			this.HairItemsSelectionPanel.SetActive(false);
			list = UnityService<CustomizeManager>.Instance.GetItemsByCategory(ItemCategory.Shoes);
			this._characterDisplay.GoToShoesCamera();
			break;
		}
		this.SpecificItemSelection = new List<CustomizationMenuItem>();
		// Slots taken by items with an explicit MenuDisplayOrder are marked first, so items
		// without an order fill only the slots left free.
		bool[] claimedSlots = new bool[list.Count];
		for (int i = 0; i < list.Count; i++)
		{
			if (list[i].MenuDisplayOrder > 0)
			{
				claimedSlots[list[i].MenuDisplayOrder - 1] = true;
			}
			// Filled with nulls so that slots can be assigned by index in any order below.
			this.SpecificItemSelection.Add(null);
		}
		int focusPosition = -1;
		for (int j = 0; j < list.Count; j++)
		{
			CustomizationMenuItem customizationMenuItem = UnityEngine.Object.Instantiate(this.ItemPrefab) as CustomizationMenuItem;
			customizationMenuItem.transform.parent = this.ItemsGrid.transform;
			customizationMenuItem.transform.localPosition = Vector3.zero;
			customizationMenuItem.Owner = this;
			customizationMenuItem.SetDraggablePanel();
			customizationMenuItem.DragPanelContentsVertical.draggablePanel = this.ItemsDraggablePanel;
			customizationMenuItem.SetItemProperty(list[j], false);
			// An order of n puts the item in slot n-1. Example: orders [2,0,0,1] put the first
			// item in slot 1 and the last in slot 0, and the two unordered items take slots 2 and
			// 3 in list order.
			if (list[j].MenuDisplayOrder > 0)
			{
				if (list[j].MenuDisplayOrder <= 10)
				{
					// Slots 0 to 9 get a leading zero, so a name prefix such as "02" or "11" keeps
					// the grid's name-based sort in slot order.
					customizationMenuItem.gameObject.name = "0" + (list[j].MenuDisplayOrder - 1) + customizationMenuItem.gameObject.name;
				}
				else
				{
					customizationMenuItem.gameObject.name = (list[j].MenuDisplayOrder - 1) + customizationMenuItem.gameObject.name;
				}
				this.SpecificItemSelection[list[j].MenuDisplayOrder - 1] = customizationMenuItem;
			}
			else
			{
				// An unordered item takes the lowest free slot and claims it, with the same
				// zero-padded name prefix.
				for (int k = 0; k < claimedSlots.Length; k++)
				{
					if (!claimedSlots[k])
					{
						claimedSlots[k] = true;
						if (k < 10)
						{
							customizationMenuItem.gameObject.name = "0" + k + customizationMenuItem.gameObject.name;
						}
						else
						{
							customizationMenuItem.gameObject.name = k + customizationMenuItem.gameObject.name;
						}
						this.SpecificItemSelection[k] = customizationMenuItem;
						break;
					}
				}
			}
		}
		// focusPosition ends up as the 1-based position of the focused item, or stays -1 if it is not in the
		// list.
		for (int l = 0; l < this.SpecificItemSelection.Count; l++)
		{
			if (this._focusItem.Id == this.SpecificItemSelection[l].Info.Id)
			{
				focusPosition = l;
				focusPosition++;
				break;
			}
		}
		// Sorting is requested after all buttons are named, so the grid lays them out by their
		// slot prefixes.
		this.ItemsGrid.sorted = true;
		this.ItemsGrid.repositionNow = true;
		for (int m = 0; m < this.HairItemSelection.Count; m++)
		{
			this.HairItemSelection[m].SetFocusItem(false);
		}
		this.SetSelectedStateOnItem(this._focusItem);
		this.SetSelectedMenuItemFromItem(this._focusItem);
		// _focusItem already equals the item passed here, so the body-type and hat-prefab
		// comparisons inside SetFocusItem match, and the preview only refreshes textures.
		this.SetFocusItem(this._focusItem, null);
		this.SpecificViewItemsSelectionPanel.SetActive(true);
		// Example: 7 items give ceil(3.5) = 4 rows. A focus position of 5 gives row ceil(2.5) = 3,
		// and a focus position of 7 gives row 4, which equals the row count and is lowered to 3.
		float halfItemCount = (float)list.Count / 2f;
		int rowCount = (int)Math.Ceiling((double)halfItemCount);
		float halfFocusPosition = (float)focusPosition / 2f;
		int focusRow = (int)Math.Ceiling((double)halfFocusPosition);
		Vector3 localPosition = this.ItemsGrid.transform.localPosition;
		if (focusRow == rowCount)
		{
			focusRow--;
		}
		// The grid is scrolled up by one cellHeight per row. With focusPosition at -1 the row is ceil(-0.5)
		// = 0, so there is no scroll.
		localPosition.y += this.ItemsGrid.cellHeight * (float)focusRow;
		this.ItemsGrid.transform.localPosition = localPosition;
		MenuSoundHelper.PlayAcceptSFX();
	}

	/// <summary>
	/// Makes itemInfo the previewed item. On its grid button this sets focus, clears the new
	/// marker, shows the locked panel or the hair panel as needed and sets the select button state.
	/// It then updates the character, reloading a mesh only when the body type or hat prefab
	/// differs from the previously focused item. All other buttons lose focus.
	/// </summary>
	public void SetFocusItem(ItemInfo itemInfo, CustomizationMenuItem itemMenuButton = null)
	{
		// The previous focus is kept so the mesh comparisons below can tell whether only a texture
		// needs to change.
		ItemInfo focusItem = this._focusItem;
		this._focusItem = itemInfo;
		int count = this.SpecificItemSelection.Count;
		for (int i = 0; i < count; i++)
		{
			CustomizationMenuItem customizationMenuItem = this.SpecificItemSelection[i];
			if (customizationMenuItem.Info.Id == itemInfo.Id)
			{
				customizationMenuItem.SetFocusItem(true);
				customizationMenuItem.UpdateNewItem();
				if (UnityService<CustomizeManager>.Instance.IsItemLocked(itemInfo.Id))
				{
					AchievementHandler.LocalAchievementRecord achievementByIdentifier = UnityService<AchievementHandler>.Instance.GetAchievementByIdentifier(itemInfo.AchievementID);
					if (achievementByIdentifier != null)
					{
						float completion = 0f;
						if (achievementByIdentifier.CurrentSteps > 0)
						{
							// Example: 3 of 10 steps fills 0.3 of the bar. 1 of 1000 would be
							// 0.001 and is raised to 0.01 so some progress shows. Zero steps leave
							// the bar empty.
							completion = Mathf.Max((float)achievementByIdentifier.CurrentSteps / (float)achievementByIdentifier.StepsToCompletion, 0.01f);
						}
						this.LockedCompletionBar.fillAmount = completion;
						this.LockedDescription.text = achievementByIdentifier.UnachievedDescription;
					}
					else
					{
						this.LockedDescription.text = "Achievement not found";
						this.LockedCompletionBar.fillAmount = 1f;
					}
					this.LockedDescriptionPanel.SetActive(true);
				}
				else
				{
					this.LockedDescriptionPanel.SetActive(false);
				}
				if (itemInfo.ItemCategory == ItemCategory.Hat)
				{
					// Hair ids double as indexes into HairItemSelection; an id past the end simply
					// leaves every hair button unfocused.
					if (this._hairItem.Id < this.HairItemSelection.Count)
					{
						this.HairItemSelection[this._hairItem.Id].SetFocusItem(true);
					}
					this.HairItemsSelectionPanel.SetActive(true);
				}
				else
				{
					this.HairItemsSelectionPanel.SetActive(false);
				}
				if (UnityService<CustomizeManager>.Instance.IsItemOwned(itemInfo.Id))
				{
					this._currentButtonState = CustomizationMenu.SelectButtonState.SELECT;
					this.SelectButtonLabel.text = Localization.instance.Get("id_common_select");
					this.SelectButton.SetActive(true);
				}
				else if (UnityService<CustomizeManager>.Instance.IsItemLocked(itemInfo.Id))
				{
					this.SelectButton.SetActive(false);
				}
				else
				{
					this._currentButtonState = CustomizationMenu.SelectButtonState.BUY;
					this.SelectButtonLabel.text = Localization.instance.Get("id_common_buy");
					this.SelectButton.SetActive(true);
				}
				if (itemInfo.ItemCategory != ItemCategory.Hat)
				{
					bool flag = true;
					// A top or bottom with a different body-type support needs a new body mesh,
					// loaded with the previewed item in place of the equipped one; otherwise only
					// the texture changes.
					if (itemInfo.ItemCategory == ItemCategory.Top && itemInfo.TopBodyTypeSupport != focusItem.TopBodyTypeSupport)
					{
						flag = false;
						this._characterDisplay.InitBodyMesh(itemInfo, this._bottomItem, this._gloveItem, this._shoeItem, this._headItem, new CharacterDisplay.OnBodyLoadedHandler(this.OnBodyLoadedCB));
					}
					if (itemInfo.ItemCategory == ItemCategory.Bottom && itemInfo.BottomBodyTypeSupport != focusItem.BottomBodyTypeSupport)
					{
						flag = false;
						this._characterDisplay.InitBodyMesh(this._topItem, itemInfo, this._gloveItem, this._shoeItem, this._headItem, new CharacterDisplay.OnBodyLoadedHandler(this.OnBodyLoadedCB));
					}
					if (flag)
					{
						this._characterDisplay.UpdateBodyTexture(itemInfo);
					}
				}
				else if (itemInfo.PrefabNameHatToSpawn == focusItem.PrefabNameHatToSpawn)
				{
					this._characterDisplay.UpdateHatTexture(itemInfo);
				}
				else
				{
					this._characterDisplay.InitHatMesh(itemInfo, this._hairItem);
				}
			}
			else
			{
				customizationMenuItem.SetFocusItem(false);
			}
		}
	}

	/// <summary>
	/// After a successful body load, the equipped hat and hair are added, the club is attached and
	/// the ready event is raised with the character. A failed load does nothing.
	/// </summary>
	public void OnBodyLoadedCB(string bodyName, bool success)
	{
		if (success)
		{
			this._characterDisplay.InitHatMesh(this._hatItem, this._hairItem);
			this._characterDisplay.AttachClub();
			CustomizationMenu.OnCharacterReadyHandlerCB(this._characterDisplay.Character);
		}
	}

	/// <summary>
	/// Returns false when leaving a category grid, because the back press was consumed locally, and
	/// true when leaving from the global view. Before leaving a grid, a preview that differs from
	/// the equipped item is reverted with the same texture-or-mesh rules as SetFocusItem.
	/// </summary>
	public bool OnBackSelected()
	{
		bool result = true;
		if (!this.IsFocusOnGlobalViewPanel())
		{
			if (this._selectedItemMenu.Info.Id != this._focusItem.Id)
			{
				if (this._selectedItemMenu.Info.ItemCategory == ItemCategory.Hat)
				{
					if (this._selectedItemMenu.Info.PrefabNameHatToSpawn == this._focusItem.PrefabNameHatToSpawn)
					{
						this._characterDisplay.UpdateHatTexture(this._selectedItemMenu.Info);
					}
					else
					{
						this._characterDisplay.InitHatMesh(this._selectedItemMenu.Info, this._hairItem);
					}
				}
				else
				{
					bool flag = true;
					if (this._selectedItemMenu.Info.ItemCategory == ItemCategory.Top && this._selectedItemMenu.Info.TopBodyTypeSupport != this._focusItem.TopBodyTypeSupport)
					{
						flag = false;
						this._characterDisplay.InitBodyMesh(this._selectedItemMenu.Info, this._bottomItem, this._gloveItem, this._shoeItem, this._headItem, new CharacterDisplay.OnBodyLoadedHandler(this.OnBodyLoadedCB));
					}
					if (this._selectedItemMenu.Info.ItemCategory == ItemCategory.Bottom && this._selectedItemMenu.Info.BottomBodyTypeSupport != this._focusItem.BottomBodyTypeSupport)
					{
						flag = false;
						this._characterDisplay.InitBodyMesh(this._topItem, this._selectedItemMenu.Info, this._gloveItem, this._shoeItem, this._headItem, new CharacterDisplay.OnBodyLoadedHandler(this.OnBodyLoadedCB));
					}
					if (flag)
					{
						this._characterDisplay.UpdateBodyTexture(this._selectedItemMenu.Info);
					}
				}
			}
			result = false;
			this.SwapToGlobalViewItemSelection();
		}
		else
		{
			// Leaving the screen during the tutorial with the buy step unfinished resets the visit
			// group, so the step is offered again.
			if (NFtueManager.Instance.InFtue && !UnityService<PersistentManager>.Instance.ProfileFtue.IsBuyItemCompleted)
			{
				NFtueManager.Instance.ResetTutorialActionGroup("VisitMyGolfer");
			}
			this.EnableCharacterCamera(false, true, true);
		}
		return result;
	}

	/// <summary>
	/// Sets the store flag before turning the camera off without reset, so the later OnQuit also
	/// keeps the camera as it was.
	/// </summary>
	public void OnCurrencySelected()
	{
		this._goingToStore = true;
		this.EnableCharacterCamera(false, false, false);
	}

	/// <summary>
	/// Applies the hair color whose id matches: it records it as the current hair, focuses its
	/// button, retextures the hair under the previewed hat and writes it to the profile. Every
	/// other hair button loses focus.
	/// </summary>
	public void ChangeHairColor(HairItemInfo hairInfo)
	{
		for (int i = 0; i < this.HairItemSelection.Count; i++)
		{
			CustomizationHairItem customizationHairItem = this.HairItemSelection[i];
			if (customizationHairItem.HairInfo.Id == hairInfo.Id)
			{
				this._hairItem = hairInfo;
				customizationHairItem.SetFocusItem(true);
				this._characterDisplay.UpdateHairTexture(this._focusItem, hairInfo);
				UnityService<CustomizeManager>.Instance.SetNewHairInProfileCustomization(hairInfo);
			}
			else
			{
				customizationHairItem.SetFocusItem(false);
			}
		}
	}

	/// <summary>
	/// Destroys every grid button, unloading each image except the one belonging to the equipped
	/// item, then shows the global panel and the global camera. The list still holds the destroyed
	/// buttons until the next category is opened. _selectedItemMenu must be set, because its id is
	/// read for each button.
	/// </summary>
	public void SwapToGlobalViewItemSelection()
	{
		if (this.SpecificItemSelection != null)
		{
			foreach (CustomizationMenuItem current in this.SpecificItemSelection)
			{
				if (this._selectedItemMenu.Info.Id != current.Info.Id)
				{
					current.UnloadImage();
				}
				UnityEngine.Object.Destroy(current.gameObject);
			}
		}
		this.ItemsGrid.repositionNow = true;
		this.SpecificViewItemsSelectionPanel.SetActive(false);
		this.GlobalViewItemsSelectionPanel.SetActive(true);
		this._characterDisplay.GoToGlobalCamera();
	}

	/// <summary>
	/// The active state of the global panel is the only record of which view is showing.
	/// </summary>
	public bool IsFocusOnGlobalViewPanel()
	{
		return this.GlobalViewItemsSelectionPanel.activeSelf;
	}

	private CustomizationMenuItem GetGlobalViewItem(CustomizationMenu.GlobalSelectionType type)
	{
		// Indexes by enum value: HEAD 0, HAT 1, TOP 2, GLOVE 3, BOTTOM 4, SHOE 5.
		return this.GlobalViewItemSelection[(int)type];
	}

	/// <summary>
	/// Signature of the static event raised with the character object once its body has loaded.
	/// </summary>
	public delegate void OnCharacterReadyHandler(GameObject character);

	/// <summary>
	/// The six slots shown in the global view, also used as indexes into GlobalViewItemSelection.
	/// </summary>
	private enum GlobalSelectionType
	{
		HEAD,
		HAT,
		TOP,
		GLOVE,
		BOTTOM,
		SHOE
	}

	/// <summary>
	/// Select-button modes. SetFocusItem and the purchase path assign SELECT and BUY, and Awake and
	/// ReloadCharacter start in SELECT.
	/// </summary>
	private enum SelectButtonState
	{
		NONE,
		SELECT,
		BUY,
		COUNT
	}
}
