using System;
using System.IO;
using System.Text;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The saved profile through PersistentManager as the game uses it: parts changed and flagged
	/// with Profile.FlagForSave are written on the next frame to the active player's folder,
	/// encrypted, and read back by a fresh load.
	/// </summary>
	[Collection("Engine")]
	public class ProfileTests : IDisposable
	{
		private readonly TestDataFolder _data = new TestDataFolder();

		public ProfileTests()
		{
			FreshLoad();
		}

		public void Dispose()
		{
			Engine.Reset();
			_data.Dispose();
		}

		/// <summary>
		/// The game started again on the same data folder: the engine's objects are gone and the
		/// manager loads the players and the active player's profile from the files.
		/// </summary>
		private static PersistentManager FreshLoad()
		{
			Engine.Reset();
			UnityService<AssetDownloader>.Instance.Reset();
			UnityService<PersistentManager>.Instance.LoadPlayers();
			return UnityService<PersistentManager>.Instance;
		}

		/// <summary>
		/// Flags a profile part as the game does and runs the frame that saves it.
		/// </summary>
		private static void SaveOnNextFrame(ProfileName name)
		{
			UnityService<PersistentManager>.Instance.Profile.FlagForSave(name);
			Engine.Run(1, 1f / 30f);
		}

		private string WalletFile
		{
			get { return Path.Combine(_data.DataPath, "LocalUser", "Wallet"); }
		}

		[Fact]
		public void WalletDepositAndWithdrawalAreKeptAcrossSaveAndFreshLoad()
		{
			Wallet wallet = UnityService<PersistentManager>.Instance.ProfileWallet;
			wallet.Deposit(WalletName.SoftCurrency, 500, "Test");
			Assert.True(wallet.Withdraw(WalletName.SoftCurrency, 200, "Test"));
			SaveOnNextFrame(ProfileName.Wallet);

			PersistentManager manager = FreshLoad();

			Assert.True(manager.IsLoaded());
			Assert.Equal(300, manager.ProfileWallet.GetValue(WalletName.SoftCurrency));
		}

		[Fact]
		public void WithdrawalBeyondBalanceIsRefused()
		{
			Wallet wallet = UnityService<PersistentManager>.Instance.ProfileWallet;
			wallet.Deposit(WalletName.HardCurrency, 100, "Test");

			Assert.False(wallet.Withdraw(WalletName.HardCurrency, 150, "Test"));
			Assert.Equal(100, wallet.GetValue(WalletName.HardCurrency));
		}

		[Fact]
		public void SettingsAreKeptAcrossReload()
		{
			Setting setting = UnityService<PersistentManager>.Instance.ProfileSetting;
			setting.SetSoundVolumeSetting(0.25f);
			setting.SetMusicVolumeSetting(0.75f);
			setting.SetDistanceUnitSetting(Setting.DistanceUnitValues.Metric);
			setting.SetLanguageSetting(SystemLanguage.German);
			SaveOnNextFrame(ProfileName.Setting);

			Setting loaded = FreshLoad().ProfileSetting;

			Assert.Equal(0.25f, loaded.SoundVolume);
			Assert.Equal(0.75f, loaded.MusicVolume);
			Assert.Equal(Setting.DistanceUnitValues.Metric, loaded.DistanceUnit);
			Assert.Equal(SystemLanguage.German, loaded.Language);
		}

		[Fact]
		public void EncryptedFilesAreNotPlainTextAndLoadBack()
		{
			UnityService<PersistentManager>.Instance.ProfileWallet.Deposit(WalletName.SoftCurrency, 42, "Test");
			SaveOnNextFrame(ProfileName.Wallet);

			foreach (string file in new[] { WalletFile, Path.Combine(_data.DataPath, "PlayerData") })
			{
				string stored = Encoding.UTF8.GetString(File.ReadAllBytes(file));
				Assert.DoesNotContain("Version", stored);
			}
			Assert.Equal(42, FreshLoad().ProfileWallet.GetValue(WalletName.SoftCurrency));
		}

		[Fact]
		public void UnflaggedChangeIsNotSaved()
		{
			UnityService<PersistentManager>.Instance.ProfileSetting.SetSoundVolumeSetting(0.25f);
			Engine.Run(1, 1f / 30f);

			Assert.Equal(0f, FreshLoad().ProfileSetting.SoundVolume);
		}

		[Fact]
		public void FileOfAnotherVersionStartsNew()
		{
			Wallet old = new Wallet();
			old.Deposit(WalletName.SoftCurrency, 70, "Test");
			PersistentFile.Write(WalletFile, old, typeof(Wallet), "0.9.0", true);

			Assert.Equal(0, FreshLoad().ProfileWallet.GetValue(WalletName.SoftCurrency));
		}

		[Fact]
		public void DamagedProfileFileStartsNew()
		{
			Directory.CreateDirectory(Path.GetDirectoryName(WalletFile));
			File.WriteAllBytes(WalletFile, new byte[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16, 17 });

			PersistentManager manager = FreshLoad();

			Assert.True(manager.IsLoaded());
			Assert.Equal(0, manager.ProfileWallet.GetValue(WalletName.SoftCurrency));
		}
	}
}
