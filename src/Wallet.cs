using System;
using System.Collections.Generic;

/// <summary>
/// The player's currencies, one account per WalletName. Deposits add to an account; a withdrawal
/// is refused when the account doesn't hold the amount. Each change flags the wallet for saving.
/// </summary>
public class Wallet : BaseProfileData
{
	/// <summary>
	/// The balance of one currency.
	/// </summary>
	public class Account
	{
		public WalletName Name;
		public int Value;
	}

	/// <summary>
	/// One account per currency.
	/// </summary>
	public List<Account> Accounts = new List<Account>();

	#region Init
	public Wallet()
	{
		for (WalletName name = 0; name < WalletName.COUNT; ++name)
		{
			Accounts.Add(new Account { Name = name });
		}
	}
	#endregion

	#region Accounts
	/// <summary>
	/// The account of a currency; one is opened when the saved wallet has none.
	/// </summary>
	public Account FindWallet(WalletName name)
	{
		Account account = Accounts.Find(x => x.Name == name);
		if (account == null)
		{
			account = new Account { Name = name };
			Accounts.Add(account);
		}
		return account;
	}

	/// <summary>
	/// The balance of a currency.
	/// </summary>
	public int GetValue(WalletName name)
	{
		return FindWallet(name).Value;
	}

	/// <summary>
	/// Whether the currency's balance covers amount.
	/// </summary>
	public bool HasAmount(WalletName name, int amount)
	{
		return GetValue(name) >= amount;
	}

	/// <summary>
	/// Adds amount to a currency and flags the wallet for saving; source tells where it came from.
	/// </summary>
	public void Deposit(WalletName name, int amount, string source)
	{
		FindWallet(name).Value += amount;
		UnityService<PersistentManager>.Instance.Profile.FlagForSave(ProfileName.Wallet);
	}

	/// <summary>
	/// Takes amount from a currency and flags the wallet for saving; reason tells what it pays for,
	/// and a soft-currency spend hands it on to the player's stats. Refused (false, nothing taken)
	/// when the balance is smaller than amount.
	/// </summary>
	public bool Withdraw(WalletName name, int amount, string reason)
	{
		Account account = FindWallet(name);
		if (account.Value < amount)
		{
			return false;
		}

		account.Value -= amount;
		if (name == WalletName.SoftCurrency)
		{
			UnityService<PersistentManager>.Instance.ProfilePlayerStats.RegisterFirstSpentAfterSCPurchased(reason);
		}
		UnityService<PersistentManager>.Instance.Profile.FlagForSave(ProfileName.Wallet);
		return true;
	}
	#endregion
}
