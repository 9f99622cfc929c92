/*
 * A debug menu page that reads and edits the saved player profile through the PersistentManager
 * service, and also tests login state, achievements and JSON round trips. Most handlers change one
 * profile section and flag that section for save. They then either re-read the value into its
 * UIValue label or close the menu. OnOpen fills the three labels, and the click handlers assume
 * those fields are assigned. The two cookie handlers share one unencrypted DebugLoginInfo file,
 * and the two JSON handlers share _jsonStr, so serialization must run before deserialization.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DebugMenuPage2 : DebugMenuPageBase
{
	/// <summary>
	/// The amount each currency button deposits or withdraws. Only the soft-currency withdrawal
	/// limits it to the current balance.
	/// </summary>
	private const int kDeltaCurrency = 6000;

	public UIValue SoftCurrencyValue;
	public UIValue HardCurrencyValue;
	public UIValue GolferGenderValue;

	// **** Debug purposes ***
	string _jsonStr = string.Empty;   // Debug
	/// <summary>
	/// Static, so it is shared by every instance and keeps counting for as long as the app runs. It
	/// starts at 1, so achievement id 0 is never incremented here.
	/// </summary>
	public static int idxAch = 1;

	// Used for test login function.
	public class DebugLoginInfo
	{
		public string Cookie;
		public string Id;
		public string Name;
		public string SupportId;

		/// <summary>
		/// Every field starts non-null, so a freshly created record can be saved before any field
		/// is filled in.
		/// </summary>
		public DebugLoginInfo()
		{
			Cookie = string.Empty;
			Id = string.Empty;
			Name = string.Empty;
			SupportId = string.Empty;
		}
	}

	//======
	// Host
	//======

	public override void OnOpen()
	{
		// Shows the wallet's current balances and gender each time the page opens, because changes
		// made elsewhere are not pushed to these labels.
		SoftCurrencyValue.SetValue(UnityService<PersistentManager>.Instance.ProfileWallet.GetValue(WalletName.SoftCurrency).ToString());
		HardCurrencyValue.SetValue(UnityService<PersistentManager>.Instance.ProfileWallet.GetValue(WalletName.HardCurrency).ToString());
		GolferGenderValue.SetValue(UnityService<PersistentManager>.Instance.ProfileCustomization.Gender.ToString());
	}

	//=================
	// UI Button Logic
	//=================
	public void OnDepositSoftCurrencyClick()
	{
		// After the deposit the wallet section is flagged so it persists. The label is then
		// re-read from the wallet instead of being computed, so it shows the stored balance.
		// UpdateTopMenu keeps the top menu's display in step.
		UnityService<PersistentManager>.Instance.ProfileWallet.Deposit(WalletName.SoftCurrency, kDeltaCurrency, "DebugMenu");
		UnityService<PersistentManager>.Instance.Profile.FlagForSave(ProfileName.Wallet);
		SoftCurrencyValue.SetValue(UnityService<PersistentManager>.Instance.ProfileWallet.GetValue(WalletName.SoftCurrency).ToString());
		UpdateTopMenu();
	}

	public void OnWithdrawSoftCurrencyClick()
	{
		// Read once before any withdrawal so the else branch can take exactly the remaining
		// balance. For example, a balance of 2500 (below 6000) withdraws 2500 and leaves 0.
		int cachedSoftCurrency = UnityService<PersistentManager>.Instance.ProfileWallet.GetValue(WalletName.SoftCurrency);

		// For example, a balance of 10000 takes the full 6000 and leaves 4000.
		if (UnityService<PersistentManager>.Instance.ProfileWallet.GetValue(WalletName.SoftCurrency) >= kDeltaCurrency)
		{
			UnityService<PersistentManager>.Instance.ProfileWallet.Withdraw(WalletName.SoftCurrency, kDeltaCurrency, "DebugMenu");
		}
		else
		{
			// withdraw whatever is left
			UnityService<PersistentManager>.Instance.ProfileWallet.Withdraw(WalletName.SoftCurrency, cachedSoftCurrency, "DebugMenu");
		}

		UnityService<PersistentManager>.Instance.Profile.FlagForSave(ProfileName.Wallet);
		SoftCurrencyValue.SetValue(UnityService<PersistentManager>.Instance.ProfileWallet.GetValue(WalletName.SoftCurrency).ToString());
		UpdateTopMenu();
	}

	public void OnDepositHardCurrencyClick()
	{
		UnityService<PersistentManager>.Instance.ProfileWallet.Deposit(WalletName.HardCurrency, kDeltaCurrency, "DebugMenu");
		UnityService<PersistentManager>.Instance.Profile.FlagForSave(ProfileName.Wallet);
		HardCurrencyValue.SetValue(UnityService<PersistentManager>.Instance.ProfileWallet.GetValue(WalletName.HardCurrency).ToString());
		UpdateTopMenu();
	}

	public void OnWithdrawHardCurrencyClick()
	{
		UnityService<PersistentManager>.Instance.ProfileWallet.Withdraw(WalletName.HardCurrency, kDeltaCurrency, "DebugMenu");
		UnityService<PersistentManager>.Instance.Profile.FlagForSave(ProfileName.Wallet);
		HardCurrencyValue.SetValue(UnityService<PersistentManager>.Instance.ProfileWallet.GetValue(WalletName.HardCurrency).ToString());
		UpdateTopMenu();
	}

	public void OnGolferGenderPrevClick()
	{
		// The enum is cast to int for the index helper, with COUNT as the bound and Male as the
		// first value, and the result is cast back.
		int newIdx = GetPrevIndex((int)UnityService<PersistentManager>.Instance.ProfileCustomization.Gender, (int)GolferGender.COUNT, (int)GolferGender.Male);
		UnityService<PersistentManager>.Instance.ProfileCustomization.Gender = (GolferGender)newIdx;
		UnityService<PersistentManager>.Instance.Profile.FlagForSave(ProfileName.Customization);
		GolferGenderValue.SetValue(UnityService<PersistentManager>.Instance.ProfileCustomization.Gender.ToString());
	}

	public void OnGolferGenderNextClick()
	{
		// This uses the same int casting and bounds as the previous handler, but steps forward
		// instead of back.
		int newIdx = GetNextIndex((int)UnityService<PersistentManager>.Instance.ProfileCustomization.Gender, (int)GolferGender.COUNT, (int)GolferGender.Male);
		UnityService<PersistentManager>.Instance.ProfileCustomization.Gender = (GolferGender)newIdx;
		UnityService<PersistentManager>.Instance.Profile.FlagForSave(ProfileName.Customization);
		GolferGenderValue.SetValue(UnityService<PersistentManager>.Instance.ProfileCustomization.Gender.ToString());
	}

	public void OnResetPersistentClick()
	{
		// No label is refreshed and the menu stays open, so the shown values stay stale until the
		// page is reopened.
		UnityService<PersistentManager>.Instance.DeleteAll();
	}

	public void OnLoadPersistentClick()
	{
		UnityService<PersistentManager>.Instance.LoadPlayers();
		CloseDebugMenu();
	}

	public void OnLogoutClick()
	{
		// Clears both the active and the guest account info as well as the web cache.
		// OnLoadCookieClick relies on this to start from an empty login state.
		LoginCache.ResetActiveAccountInfo();
		LoginCache.ResetGuestAccountInfo();
		WWWCache.Instance.Reset();
		CloseDebugMenu();
	}

	public void OnUnlockAllLevelsClick()
	{
		// Unlocks every hole and every course. The map menu is then rebuilt so it shows the new
		// unlocks without a restart.
		UnityService<PersistentManager>.Instance.ProfilePlayerScore.SetLastUnlockedHoleForAllCourses(false);
		UnityService<PersistentManager>.Instance.ProfilePlayerScore.SetAllUnlockedCourse();

		// Re-initialize the map menu.
		UnityService<MapMenuController>.Instance.InitMapMenuDebug();

        CloseDebugMenu();
	}

	public void GetNextAchievement()
	{
		// Each press pushes one achievement id by 100000, from 1 up to 43. After 43 presses,
		// further presses only close the menu.
		if (idxAch < 44)
		{
			AchievementIdentifier id = (AchievementIdentifier)idxAch;
			UnityService<AchievementHandler>.Instance.IncrementAchievement(id.ToString(), 100000);
			idxAch++;
		}
		else
		{
			// nothing to do
		}
		CloseDebugMenu();
	}

	public void SavePersistentData()
	{
		// Unlike the other save calls here, this one names no profile section.
		UnityService<PersistentManager>.Instance.Profile.FlagForSave();
		CloseDebugMenu();
	}

	public void ResetAchievements()
	{
		// Uses the Google Play plugin singleton. idxAch is not reset, so GetNextAchievement
		// carries on from its current id.
		SA_Singleton<GooglePlayManager>.instance.ResetAllAchievements();
		CloseDebugMenu();
	}

	public void ResetFtueCompleted()
	{
		UnityService<PersistentManager>.Instance.ProfilePlayerStats.ResetFTUE();
		CloseDebugMenu();
	}

	public void ResetCustomizationCompleted()
	{
		// Re-initializes the customization inventory and flags that section, so the reset is
		// written on the next save.
		UnityService<PersistentManager>.Instance.ProfileCustomization.InitInventory();
		UnityService<PersistentManager>.Instance.Profile.FlagForSave(ProfileName.Customization);
		CloseDebugMenu();
	}



	public void OnJsonSerialzationClick()
	{
		// Builds nested bool lists, a three-level list of MyClass entries and a serializable
		// Vector3, so that WWWJson is exercised on nested generic and custom types.
		TestData1 testDataClass = new TestData1();
		testDataClass.TestList = new List<List<bool>>();
		testDataClass.TestList.Add(new List<bool>());
		testDataClass.TestList[0].Add(true);
		testDataClass.TestList[0].Add(true);
		testDataClass.TestList[0].Add(false);
		testDataClass.TestList.Add(new List<bool>());
		testDataClass.TestList[1].Add(true);
		testDataClass.TestList[1].Add(false);
		testDataClass.TestList[1].Add(true);

		testDataClass.TestList1 = new List<List<List<MyClass>>>();
		testDataClass.TestList1.Add(new List<List<MyClass>>());
		testDataClass.TestList1[0].Add(new List<MyClass>());
		testDataClass.TestList1[0][0].Add(new MyClass("test111", 11, typeof(string)));
		testDataClass.TestList1[0][0].Add(new MyClass("test222", 12, typeof(int), System.DateTime.Now));

		testDataClass.TestV3Serializable = new WWWSerializable.Vector3(1234.5677f, 5678.1235f, 9999.889f);

		_jsonStr = WWWJson.SerializeObject(testDataClass);
	}

	public void OnJsonDeserialzationClick()
	{
		// Reads the text stored by OnJsonSerialzationClick.
		TestData1 testData1Deserialize = WWWJson.DeserializeObject<TestData1>(_jsonStr);
	}

	public void OnSaveCookieClick()
	{
		FileHandler<DebugLoginInfo> fileHandler = new FileHandler<DebugLoginInfo>();
		// The version and encryption overrides match those in OnLoadCookieClick, so both handlers
		// read and write the same plain file.
		fileHandler.OverridePersistentVersion("1.0.0");
		fileHandler.OverrideEncryptPersistentData(false);
		fileHandler.Load();	
		// Copies the current cookie, user id, user name and support id into the record before it
		// is saved.
		fileHandler.Data.Cookie = WWWCache.Instance.Cookie;
		fileHandler.Data.Id = WWWCache.Instance.LoginUserId;
		fileHandler.Data.Name = WWWCache.Instance.LoginUserName;
		fileHandler.Data.SupportId = AppSettingsBinding.GetSupportId();
		fileHandler.Save();
	}


	public void OnLoadCookieClick()
	{
		FileHandler<DebugLoginInfo> fileHandler = new FileHandler<DebugLoginInfo>();
		fileHandler.OverridePersistentVersion("1.0.0");
		fileHandler.OverrideEncryptPersistentData(false);
		fileHandler.Load();

		// Needs both a cookie and an id. Otherwise nothing changes and the menu stays open.
		if (fileHandler.Data != null && string.IsNullOrEmpty(fileHandler.Data.Cookie) == false && string.IsNullOrEmpty(fileHandler.Data.Id) == false)
		{
			// For test purpose only: Force to use the loaded debug login info for the Session Login API call (GameFlow.cs)
			Cheats.UseDebugLoginInfoFromFile = true;
			// Must run before the lines below, because it clears the active and guest info that
			// they then set. It also closes the menu.
			OnLogoutClick();
			// The loaded name is passed for both name arguments, and the two remaining string
			// arguments are empty.
			LoginCache.SetActiveAccountInfo(AccountProvider.Guest, fileHandler.Data.Id, fileHandler.Data.Name, fileHandler.Data.Name, string.Empty, string.Empty, fileHandler.Data.Cookie);
			LoginCache.SaveGuestAccountInfo();
			LoginCache.GuestSupportId = fileHandler.Data.SupportId;
			// Restarts the game flow, so that login runs again with the account info just written.
			GameFlowContextGroup.Reboot();
		}
	}

	private void OnResetEquipmentClick()
	{
		UnityService<PersistentManager>.Instance.ProfilePlayerStats.InitEquippedClub();
		UnityService<PersistentManager>.Instance.ProfilePlayerStats.InitEquippedBall();
		UnityService<PersistentManager>.Instance.Profile.FlagForSave(ProfileName.PlayerStats);
		Cheats.ResetEquipment = true;
		// Resets the equipped club and ball, saves the player stats section and sets the
		// ResetEquipment cheat flag before the menu closes.
		CloseDebugMenu();
	}
}
