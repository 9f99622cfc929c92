/*
 * Runs the settings screen, with audio, notification and distance-unit sliders, a cycling language
 * picker, links and a credits panel. Awake sets up the platform connection button and the support
 * key, and records the saved language. OnEnable loads the saved values into the sliders and
 * localizes every label. Slider changes are written to the profile at once, but a new language is
 * applied only on back, by rebooting into the Boot context. Signing in or out of the platform also
 * reboots.
 */
using System.Collections.Generic;
using UnityEngine;

public class SettingsMenu : BaseMenu
{
	#region Inspector
	public UISlider SoundSlider;
	public UISlider MusicSlider;
	public UISlider NotificationSlider;
	public UISlider DistanceSlider;
	public UILabel LanguageLabel;
	public UILabel Title;
	public UILabel SoundEffectLabel;
	public UILabel MusicLabel;
	public UILabel DistanceLabel;
	public UILabel FAQLabel;
	public UILabel YardsLabel;
	public UILabel MetersLabel;
	public UILabel SupportLabel;
	public UILabel TermsOfServiceLabel;
	public UILabel PrivacyPolicyLabel;
	public UILabel CreditLabel;
	public UILabel SoundEffectOnLabel;
	public UILabel SoundEffectOffLabel;
	public UILabel MusicOnLabel;
	public UILabel MusicOffLabel;
	public UILabel DistanceYardsLabel;
	public UILabel DistanceMetersLabel;
    public UILabel SupportKey;
	public GameObject GameCenterButton;
	public GameObject GooglePlayGamesButton;
	public GameObject Settings;
	public GameObject Credit;
    public CreditsRoll CreditRoll;

    public GameObject GooglePlayConnectionButton;
    public UILabel GooglePlayConnectionLabel;

    /// <summary>
    /// Its order is the order the arrow buttons cycle through; it is filled in Awake.
    /// </summary>
    private List<SystemLanguage> _languages = new List<SystemLanguage>();
	/// <summary>
	/// The language loaded in Awake, compared on back with _selectedLanguage to decide between a
	/// reboot and a plain back transition.
	/// </summary>
	private SystemLanguage _originalLanguage;
    private SystemLanguage _selectedLanguage;
    /// <summary>
    /// True while OnEnable assigns the saved values, so any slider change handler that runs in that
    /// window plays no sound.
    /// </summary>
    private bool _initializeSlider;

    private static SettingsMenu _instance = null;

    public static SettingsMenu Instance
    {
        get
        {
            return _instance;
        }
    }

    #endregion

    #region Main Methods
    private void Awake()
    {
        _instance = this;

        // Game Center and Google Play Games
        bool displayExternalSite = false;

        GooglePlayConnectionButton.SetActive(true);

        // When the player is authenticated, the button offers disconnection and both platform
        // buttons are shown; otherwise it offers connection and hides them.
        if(GamePlatformServicesManager.Instance.IsPlayerAuthenticated)
        {
            GooglePlayConnectionLabel.text = Localization.instance.Get("id_disconnect_googleplay");
            GameCenterButton.SetActive(true);
            GooglePlayGamesButton.SetActive(true);
        }
        else
        {
            GooglePlayConnectionLabel.text = Localization.instance.Get("id_connect_googleplay");
            GameCenterButton.SetActive(false);
            GooglePlayGamesButton.SetActive(false);
        }

        displayExternalSite = true;

        // Support Key
        if (displayExternalSite && !string.IsNullOrEmpty(AppSettingsBinding.GetSupportId()))
		{
			SupportKey.text = Localization.instance.Get("id_settings_supportkey") + " " + AppSettingsBinding.GetSupportId();
			SupportKey.enabled = true;
		}
		else
		{
			SupportKey.enabled = false;
		}		

		// Log Visit to Page
		UnityService<MarketingServices>.Instance.LogVisitMenu("Settings");

        // remove the badge count
        UnityService<MenuBadgeManager>.Instance.BadgeCounts.ResetBadgeCount(BadgeCategory.Settings);
        
        _originalLanguage = UnityService<PersistentManager>.Instance.ProfileSetting.Language;
        _selectedLanguage = _originalLanguage;

        _languages.Add(SystemLanguage.English);
        _languages.Add(SystemLanguage.French);
        _languages.Add(SystemLanguage.German);
        _languages.Add(SystemLanguage.Italian);
        _languages.Add(SystemLanguage.Spanish);
        _languages.Add(SystemLanguage.Portuguese);
        _languages.Add(SystemLanguage.Russian);
    }

    private void OnDestroy()
    {
        SoundSlider = null;
        MusicSlider = null;
        NotificationSlider = null;
        DistanceSlider = null;
        GameCenterButton = null;
        Settings = null;
        Credit = null;
        GamePlatformServicesManager.OnLogoutCompleted -= OnGooglePlayLogoutCB;
    }

    protected override void Update()
    {
        // Escape first closes the credits panel if it is open, and otherwise acts as back, never
        // while a popup is showing.
        base.Update();

		if (Input.GetKeyDown(KeyCode.Escape) && !MessagePopup.Instance.IsShowing() )
        {
			if( Credit.activeSelf  )
			{
				OnDoneCreditClicked();
			}
			else
			{
				OnBackSelected();
			}
        }
    }

    /// <summary>
    /// Runs on each enable, so every reopening reloads saved values, re-localizes labels and
    /// returns to the settings panel with input on.
    /// </summary>
    private void OnEnable()
    {
        GamePlatformServicesManager.OnLogoutCompleted += OnGooglePlayLogoutCB;

        _initializeSlider = true;

        // Apply the loaded data
        SoundSlider.sliderValue = UnityService<PersistentManager>.Instance.ProfileSetting.SoundVolume;
        MusicSlider.sliderValue = UnityService<PersistentManager>.Instance.ProfileSetting.MusicVolume;
		// The on/off settings map to slider ends: on or metric gives 1, off or yards gives 0.
		NotificationSlider.sliderValue = UnityService<PersistentManager>.Instance.ProfileSetting.Notifications ? 1f : 0f;
		DistanceSlider.sliderValue = (UnitConvertor.IsMetric()) ? 1f : 0f;
        _initializeSlider = false;

        UpdateLanguageLabelText();

        Title.text = Localization.instance.Get("id_title_menusettings");
		SoundEffectLabel.text = Localization.instance.Get("id_settings_sound_effects_title");
		MusicLabel.text = Localization.instance.Get("id_settings_music_title");
		DistanceLabel.text = Localization.instance.Get("id_settings_distance_title");
		SoundEffectOnLabel.text = Localization.instance.Get("id_common_on");	
		MusicOnLabel.text = Localization.instance.Get("id_common_on");	
		SoundEffectOffLabel.text = Localization.instance.Get("id_common_off");	
		MusicOffLabel.text = Localization.instance.Get("id_common_off");
		DistanceMetersLabel.text = Localization.instance.Get("id_settings_meters");
		DistanceYardsLabel.text = Localization.instance.Get("id_settings_yards");		
		FAQLabel.text = Localization.instance.Get("id_settings_faq");
		SupportLabel.text = Localization.instance.Get("id_settings_support");
		TermsOfServiceLabel.text = Localization.instance.Get("id_settings_terms_of_service");
		PrivacyPolicyLabel.text = Localization.instance.Get("id_settings_privacy_policy");
		CreditLabel.text = Localization.instance.Get("id_settings_credits");
        
		Settings.SetActive(true);
		Credit.SetActive(false);
		CreditRoll.enabled = false;
		SetInputEnabled( true );
    }

    /// <summary>
    /// Sliders are null-checked because OnDestroy clears those references.
    /// </summary>
    public override void SetInputEnabled(bool enabled)
    {
        base.SetInputEnabled(enabled);

        // Need to disable sliders as well
        if (SoundSlider != null)
        {
            SoundSlider.enabled = enabled;
        }
        if (MusicSlider != null)
        {
            MusicSlider.enabled = enabled;
        }
        if (NotificationSlider != null)
        {
            NotificationSlider.enabled = enabled;
        }
        if (DistanceSlider != null)
        {
            DistanceSlider.enabled = enabled;
        }
    }
    #endregion
	
	#region Input Handlers
	/// <summary>
	/// Acts only with a selection present and input available. A changed language is saved together
	/// with a matching distance unit, and achievements are reset before the move to Boot. An
	/// unchanged language just saves and goes back.
	/// </summary>
	private void OnBackSelected() 
	{
		if (null != InputSelected &&
			InputAvailable)
		{
            // Update the com of language selection
            if (_originalLanguage != _selectedLanguage)
            {
                UnityService<PersistentManager>.Instance.ProfileSetting.SetLanguageSetting(_selectedLanguage);
                // English implies US units and every other language metric; for example, switching
                // from English to German saves Metric.
                if (_selectedLanguage == SystemLanguage.English)
                {
                    UnityService<PersistentManager>.Instance.ProfileSetting.SetDistanceUnitSetting(Setting.DistanceUnitValues.US);
                }
                else
                {
                    UnityService<PersistentManager>.Instance.ProfileSetting.SetDistanceUnitSetting(Setting.DistanceUnitValues.Metric);
                }
                UnityService<PersistentManager>.Instance.Profile.FlagForSave(ProfileName.Setting);
                
                UnityService<AchievementHandler>.Instance.Reset();

                RequestContextTransition(GameFlowContextGroup.ContextID.Boot);
            }
            else
            {
                UnityService<PersistentManager>.Instance.Profile.FlagForSave(ProfileName.Setting);

                RequestBackTransition();
            }
		}
	}

    public void OnSoundSliderChange(float sliderValue)
    {
        UnityService<PersistentManager>.Instance.ProfileSetting.SetSoundVolumeSetting(sliderValue);
        PlayOptionSelectSFX();
    }

    public void OnMusicSliderChange(float sliderValue)
    {
        UnityService<PersistentManager>.Instance.ProfileSetting.SetMusicVolumeSetting(sliderValue);
        PlayOptionSelectSFX();
    }

    /// <summary>
    /// Only exactly 0 turns notifications off; any other value, such as 0.5, turns them on.
    /// </summary>
    public void OnNotificationSliderChange(float sliderValue)
    {
        if (sliderValue == 0.0f)
        {
            UnityService<PersistentManager>.Instance.ProfileSetting.SetNotificationSetting(false);
        }
        else
        {
            UnityService<PersistentManager>.Instance.ProfileSetting.SetNotificationSetting(true);
        }
        PlayOptionSelectSFX();
    }

    /// <summary>
    /// Same threshold as notifications: exactly 0 means US units, anything else metric.
    /// </summary>
    public void OnDistanceSliderChange(float sliderValue)
    {
        if (sliderValue == 0.0f)
        {
            UnityService<PersistentManager>.Instance.ProfileSetting.SetDistanceUnitSetting(Setting.DistanceUnitValues.US);
        }
        else
        {
            UnityService<PersistentManager>.Instance.ProfileSetting.SetDistanceUnitSetting(Setting.DistanceUnitValues.Metric);
        }
        PlayOptionSelectSFX();
    }

    void PlayOptionSelectSFX()
    {
        if (!_initializeSlider)
        {
            MenuSoundHelper.PlayOptionSelectSFX();
        }
    }

    /// <summary>
    /// Steps back one language and wraps around: from English at index 0 it goes to Russian, the
    /// last entry.
    /// </summary>
    public void OnLanguageArrowLeft()
    {
        int index = _languages.FindIndex(x => x == _selectedLanguage);
        if (index == 0)
        {
            _selectedLanguage = _languages[_languages.Count - 1];
        }
        else
        {
            _selectedLanguage = _languages[index - 1];
        }

        UpdateLanguageLabelText();
        PlayOptionSelectSFX();
    }

    /// <summary>
    /// Steps forward and wraps: from Russian, the last entry, back to English at index 0.
    /// </summary>
    public void OnLanguageArrowRight()
    {
        int index = _languages.FindIndex(x => x == _selectedLanguage);
        if (index == _languages.Count - 1)
        {
            _selectedLanguage = _languages[0];
        }
        else
        {
            _selectedLanguage = _languages[index + 1];
        }
        UpdateLanguageLabelText();
        PlayOptionSelectSFX();
    }

    /// <summary>
    /// Languages without a case of their own fall through the default label to English. Chinese,
    /// Japanese and Korean have labels even though the cycle list does not include them.
    /// </summary>
    public void UpdateLanguageLabelText()
    {
        switch (_selectedLanguage)
        {
            default:
            case SystemLanguage.English: LanguageLabel.text = Localization.instance.Get("id_settings_english"); break;
            case SystemLanguage.French: LanguageLabel.text = Localization.instance.Get("id_settings_french"); break;
            case SystemLanguage.German: LanguageLabel.text = Localization.instance.Get("id_settings_german"); break;
            case SystemLanguage.Italian: LanguageLabel.text = Localization.instance.Get("id_settings_italian"); break;
            case SystemLanguage.Spanish: LanguageLabel.text = Localization.instance.Get("id_settings_spanish"); break;
            case SystemLanguage.Portuguese: LanguageLabel.text = Localization.instance.Get("id_settings_portuguese"); break;
            case SystemLanguage.Russian: LanguageLabel.text = Localization.instance.Get("id_settings_russian"); break;
            case SystemLanguage.Chinese: LanguageLabel.text = Localization.instance.Get("id_settings_chinese"); break;
            case SystemLanguage.Japanese: LanguageLabel.text = Localization.instance.Get("id_settings_japanese"); break;
            case SystemLanguage.Korean: LanguageLabel.text = Localization.instance.Get("id_settings_korean"); break;
        }
    }

    public void OnCurrencySelected()
    {
        RequestContextTransition(GameFlowContextGroup.ContextID.IAPShop);
    }

	/// <summary>
	/// The link address comes from a localization key, so each language can open its own page.
	/// </summary>
	void OnLegalClicked()
	{
        if (InputAvailable)
        {
            // Log Visit to Page
            UnityService<MarketingServices>.Instance.LogVisitMenu("Legal");

            Application.OpenURL(Localization.instance.Get("id_settings_legal_link"));
        }
	}
	
	/// <summary>
	/// Swaps the settings panel for credits and starts the roll; OnDoneCreditClicked reverses this
	/// without checking input availability.
	/// </summary>
	void OnCreditClicked()
	{
        if (InputAvailable)
        {
            Title.text = Localization.instance.Get("id_title_menucredit");

            Settings.SetActive(false);
            Credit.SetActive(true);
            CreditRoll.enabled = true;

            // Log Visit to Page
            UnityService<MarketingServices>.Instance.LogVisitMenu("Credits");
        }
	}
	
	void OnDoneCreditClicked()
	{
		Title.text = Localization.instance.Get("id_title_menusettings");

		Settings.SetActive(true);
		Credit.SetActive(false);
		CreditRoll.enabled = false;
	}

	/// <summary>
	/// Logs the visit and opens the external help page in the system browser.
	/// </summary>
	void OnFaqClicked()
	{
        if (InputAvailable)
        {
            // Log Visit to Page
            UnityService<MarketingServices>.Instance.LogVisitMenu("FAQ");

            Application.OpenURL("https://support.example/hc/en-us");
        }
	}
	
	/// <summary>
	/// Opens the same help page as the FAQ button, under its own logged visit name.
	/// </summary>
	void OnSupportClicked()
	{
        if (InputAvailable)
        {
            // Log Visit to Page
            UnityService<MarketingServices>.Instance.LogVisitMenu("Support");

            Application.OpenURL("https://support.example/hc/en-us");
        }
	}

    /// <summary>
    /// Logs the visit and asks the purchase system to restore earlier purchases.
    /// </summary>
    void OnRestoreClicked()
    {
        if (InputAvailable)
        {
            UnityService<MarketingServices>.Instance.LogVisitMenu("Restore");

            PurchaseProduct.Instance.RestorePurchases();
        }
    }

    void OnSmartTipsClicked()
    {
        if (InputAvailable)
        {
            // Log Visit to Page
            UnityService<MarketingServices>.Instance.LogVisitMenu("SmartTips");

            RequestContextTransition(GameFlowContextGroup.ContextID.SmartTips);
        }
    }

    /// <summary>
    /// When authenticated, this only asks for confirmation, and OnPopupGooglePlayLogout handles the
    /// answer. Otherwise it resets achievements and authentication, marks connection as allowed
    /// with 1 and logs out of Facebook if needed. It then reboots into Boot and zeroes the stored
    /// login-attempt key.
    /// </summary>
    void OnGooglePlayConnectionClicked()
    {
        if (GamePlatformServicesManager.Instance.IsPlayerAuthenticated)
        {
            // Logout
            MessagePopup.Instance.Show(Localization.instance.Get("id_googleplay_logout"), Localization.instance.Get("id_common_yes"), Localization.instance.Get("id_common_no"), OnPopupGooglePlayLogout, string.Empty, false);
        }
        else
        {
            UnityService<AchievementHandler>.Instance.Reset();
            GamePlatformServicesManager.Instance.ResetAuthenticatePlayer();
            AppSettingsBinding.SetCanConnectToGooglePlay(1);
            if (FacebookManager.Instance.IsLoggedIn())
            {
                FacebookManager.Instance.CallFBLogout();
                WWWCache.Instance.ResetFacebookLinkedId();
            }
            RequestContextTransition(GameFlowContextGroup.ContextID.Boot);
            PlayerPrefs.SetInt("AttemptedGooglePlayLoginKey", 0);
        }
    }

    /// <summary>
    /// Button index 0, the first choice passed to the popup, starts the sign-out; the teardown
    /// itself runs in OnGooglePlayLogoutCB when the logout completes. Any other choice only
    /// re-enables input.
    /// </summary>
    public void OnPopupGooglePlayLogout(int buttonIndex, string buttonText)
    {
        if (buttonIndex == 0)
        {
            GamePlatformServicesManager.Instance.SignOut();
            PlayerPrefs.SetInt("AttemptedGooglePlayLoginKey", 0);
        }
        else
        {
            SetInputEnabled(true);
        }  
    }

    /// <summary>
    /// Subscribed in OnEnable. It clears authentication, marks connection as not allowed with 0,
    /// forgets the current account, logs out of Facebook if needed and reboots into Boot.
    /// </summary>
    public void OnGooglePlayLogoutCB()
    {
        GamePlatformServicesManager.Instance.ResetAuthenticatePlayer();
        AppSettingsBinding.SetCanConnectToGooglePlay(0);
        AppSettingsBinding.ResetCurrentUserGooglePlayAccount();
        if (FacebookManager.Instance.IsLoggedIn())
        {
            FacebookManager.Instance.CallFBLogout();
            WWWCache.Instance.ResetFacebookLinkedId();
        }
        RequestContextTransition(GameFlowContextGroup.ContextID.Boot);
    }

    #endregion
}
