using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The saved profile: data flagged in ProfileHandler is written on Update to the player's
    /// folder under the persistent data path and read back by a fresh handler; FileHandler keeps
    /// single files, encrypted unless told otherwise.
    /// </summary>
    [Collection("Engine")]
    public class ProfileTests : IDisposable
    {
        private const string kPlayerFolder = "LocalUser";

        private readonly TestDataFolder _data = new TestDataFolder();

        public void Dispose()
        {
            _data.Dispose();
        }

        private static ProfileHandler LoadProfile()
        {
            ProfileHandler profile = new ProfileHandler(new Dictionary<ProfileName, Type>
            {
                { ProfileName.Setting, typeof(Setting) },
                { ProfileName.Wallet, typeof(Wallet) },
            });
            profile.PlayerSubFolder = kPlayerFolder;
            profile.LoadLocally();
            return profile;
        }

        [Fact]
        public void WalletDepositAndWithdrawalAreKeptAcrossSaveAndLoad()
        {
            ProfileHandler profile = LoadProfile();
            Wallet wallet = profile.Get<Wallet>(ProfileName.Wallet);
            wallet.Deposit(WalletName.SoftCurrency, 500, "Test");
            wallet.Withdraw(WalletName.SoftCurrency, 200, "Test");
            wallet.Deposit(WalletName.HardCurrency, 7, "Test");
            profile.FlagForSave(ProfileName.Wallet);
            profile.Update();

            Wallet loaded = LoadProfile().Get<Wallet>(ProfileName.Wallet);

            Assert.Equal(300, loaded.GetValue(WalletName.SoftCurrency));
            Assert.Equal(7, loaded.GetValue(WalletName.HardCurrency));
            Assert.True(File.Exists(Path.Combine(_data.DataPath, kPlayerFolder, "Wallet")));
        }

        [Fact]
        public void WithdrawalBeyondBalanceIsRefused()
        {
            Wallet wallet = LoadProfile().Get<Wallet>(ProfileName.Wallet);
            wallet.Deposit(WalletName.SoftCurrency, 100, "Test");

            Assert.False(wallet.Withdraw(WalletName.SoftCurrency, 150, "Test"));
            Assert.Equal(100, wallet.GetValue(WalletName.SoftCurrency));
            Assert.False(wallet.HasAmount(WalletName.SoftCurrency, 150));
            Assert.True(wallet.Withdraw(WalletName.SoftCurrency, 100, "Test"));
            Assert.Equal(0, wallet.GetValue(WalletName.SoftCurrency));
        }

        [Fact]
        public void SettingsAreKeptAcrossReload()
        {
            ProfileHandler profile = LoadProfile();
            Setting setting = profile.Get<Setting>(ProfileName.Setting);
            setting.SetSoundVolumeSetting(0.25f);
            setting.SetMusicVolumeSetting(0.75f);
            setting.SetDistanceUnitSetting(Setting.DistanceUnitValues.Metric);
            setting.SetLanguageSetting(SystemLanguage.German);
            profile.FlagForSave(ProfileName.Setting);
            profile.Update();

            Setting loaded = LoadProfile().Get<Setting>(ProfileName.Setting);

            Assert.Equal(0.25f, loaded.SoundVolume);
            Assert.Equal(0.75f, loaded.MusicVolume);
            Assert.Equal(Setting.DistanceUnitValues.Metric, loaded.DistanceUnit);
            Assert.Equal(SystemLanguage.German, loaded.Language);
        }

        [Fact]
        public void UnflaggedChangeIsNotSaved()
        {
            ProfileHandler profile = LoadProfile();
            profile.Get<Wallet>(ProfileName.Wallet).Deposit(WalletName.SoftCurrency, 50, "Test");
            profile.Update();

            Assert.Equal(0, LoadProfile().Get<Wallet>(ProfileName.Wallet).GetValue(WalletName.SoftCurrency));
        }

        [Fact]
        public void EncryptedFileIsNotPlainTextAndLoadsBack()
        {
            FileHandler<LoadingStatistics> handler = new FileHandler<LoadingStatistics>();
            handler.Load();
            handler.Data.SetLoadingStepCompletedOnce(LoadingStatistics.LoadingSteps.L70_LoadMap);
            handler.Save();

            string stored = Encoding.UTF8.GetString(File.ReadAllBytes(Path.Combine(_data.DataPath, "LoadingStatistics")));
            Assert.DoesNotContain("StepsCompletedOnce", stored);
            Assert.DoesNotContain("Version", stored);

            FileHandler<LoadingStatistics> loaded = new FileHandler<LoadingStatistics>();
            loaded.Load();
            Assert.True(loaded.Data.IsLoadingStepCompletedOnce(LoadingStatistics.LoadingSteps.L70_LoadMap));
            Assert.False(loaded.Data.IsLoadingStepCompletedOnce(LoadingStatistics.LoadingSteps.L10_DownloadAssets));
        }

        [Fact]
        public void PlainFileIsReadableJsonAndLoadsBack()
        {
            FileHandler<LoadingStatistics> handler = new FileHandler<LoadingStatistics>();
            handler.OverrideEncryptPersistentData(false);
            handler.Load();
            handler.Data.SetLoadingStepCompletedOnce(LoadingStatistics.LoadingSteps.L60_LoadFTUE);
            handler.Save();

            Assert.Contains("\"StepsCompletedOnce\"", File.ReadAllText(Path.Combine(_data.DataPath, "LoadingStatistics")));

            FileHandler<LoadingStatistics> loaded = new FileHandler<LoadingStatistics>();
            loaded.OverrideEncryptPersistentData(false);
            loaded.Load();
            Assert.True(loaded.Data.IsLoadingStepCompletedOnce(LoadingStatistics.LoadingSteps.L60_LoadFTUE));
        }

        [Fact]
        public void FileOfAnotherVersionStartsNew()
        {
            FileHandler<LoadingStatistics> handler = new FileHandler<LoadingStatistics>();
            handler.OverridePersistentVersion("1.0.0");
            handler.Load();
            handler.Data.SetLoadingStepCompletedOnce(LoadingStatistics.LoadingSteps.L70_LoadMap);
            handler.Save();

            FileHandler<LoadingStatistics> loaded = new FileHandler<LoadingStatistics>();
            loaded.OverridePersistentVersion("2.0.0");
            loaded.Load();

            Assert.NotNull(loaded.Data);
            Assert.False(loaded.Data.IsLoadingStepCompletedOnce(LoadingStatistics.LoadingSteps.L70_LoadMap));
        }

        [Fact]
        public void DamagedProfileFileStartsNew()
        {
            Directory.CreateDirectory(Path.Combine(_data.DataPath, kPlayerFolder));
            File.WriteAllBytes(Path.Combine(_data.DataPath, kPlayerFolder, "Wallet"), new byte[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16, 17 });

            ProfileHandler profile = LoadProfile();

            Assert.True(profile.IsLocalLoaded());
            Assert.Equal(0, profile.Get<Wallet>(ProfileName.Wallet).GetValue(WalletName.SoftCurrency));
        }
    }
}
