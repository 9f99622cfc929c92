namespace ChartboostSDK
{
/// <summary>
/// An enum value for data use consent.
/// This controls the data use consent for this user.
/// The setting will apply to all Chartboost adverts displayed to this user.
/// </summary>
    public enum CBPIDataUseConsent
    {
        /// <summary>
        /// GDPR behavioral consent is unknown.
        /// In this case, the user has not been asked for behavioral consent.
        /// </summary>
        Unknown = -1,
        /// <summary>
        /// GDPR behavioral consent is no.
        /// In this case, the user has expressly denied GDPR behavioral consent.
        /// </summary>
        NoBehavioral = 0,
        /// <summary>
        /// GDPR behavioral consent is yes.
        /// In this case, the user has expressly provided GDPR behavioral consent.
        /// </summary>
        YesBehavioral = 1,
    }
}
