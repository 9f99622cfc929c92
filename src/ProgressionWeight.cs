using UnityEngine;

// This class hold the progression weigth for each service/context of the loading
// Everytine you call the service/context, the lastest loaded is set as the progression
// if the current one is above. It rely on closing the lower progression call as completed
// for lower setting.
public class ProgressionWeight
{
    /// <summary>
    /// Weights are absolute percent targets, not increments. Because ContextProgression ignores
    /// lower targets, each load step only moves the bar forward.
    /// </summary>
    public const int Completed   = 100;

    // Context Weight
    public class LogoContext
    {
        public const int LoadBundleDictionary = 2;
        public const int LoadLocalizationText = 4;
        public const int LoadWWWConfig = 6;
        public const int LoadGameConfig = 8;
        public const int LoadBallConfig = 10;
        public const int LoadClubConfig = 12;
        public const int LoadClubHouseConfig = 14;
        public const int LoadPowerUpConfig = 16;
        public const int LoadDailyDataSettings = 18;
        public const int LoadScoreBonusDataSettings = 20;

        /// <summary>
        /// There is a gap from 20 to 70 here, so whatever runs between these two steps shows as a
        /// jump of 50%.
        /// </summary>
        public const int LoadGameProgressionMapSettings = 70;
        public const int LoadSmartTipsDataSettings = 71;
        public const int LoadMeshConfig = 72;
        public const int LoadHairItemConfig = 74;
        public const int LoadCustomizeDictonnaryConfig = 75;

        public const int LoadRankedPlayDataSettings = 76;
        public const int LoadIAPDataConfig = 77;
        public const int LoadLeagueDataConfig = 78;
        public const int LoadVersusGameDataSettings = 79;
        public const int LoadBonusJobConfig = 80;
        public const int LoadObjectiveText = 81;

        public const int RevisionCheckStarted = 82;
        public const int RevisionCheckCompleted = 83;
        
        public const int LoginEntry = 84;
        
		public const int LoadPlayer = 85;

        /// <summary>
        /// Both logins share 87, since only one of them runs on a given platform.
        /// </summary>
        public const int LoginGooglePlay = 87;
        public const int LoginGameCenter = 87;
        public const int LoginGuest = 89;

        public const int LoadCloudData = 90;
        public const int LoadOfflineData = 91;

        public const int LoadLocalUserData = 92;
        public const int LoadLocalProfile = 93;

        public const int LoadOnlineProfile = 95;

        public const int ResolveConflicts = 99;
    }

    /// <summary>
    /// The value 10 sits below the others, and a lower target never lowers progress once a higher
    /// one is set.
    /// </summary>
    public class LoadingContext
    {
        public const int LoadLevelScenes = 90;
        public const int LoadLevelLauncherScene = 10;
        public const int LoadLevelScenesFromBundle = 90;
        public const int LoadCommonScene = 99;
    }
}
