/*
 * Holds two booleans, whether the cash shop and the caddy screen have been opened, each read and
 * written through a plain property, next to private integer fields for each kind of power-up.
 */
using UnityEngine;

/// <summary>
/// Management of Save Data
/// </summary>
public class SaveData : UnityService<SaveData>
{
	/// <summary>
	/// Both start false on each new instance.
	/// </summary>
	bool _openedCashShopOnce = false;
	bool _openedCaddyScreenOnce = false;
	int _powerUpPowerShot;
	int _powerUpWindLine;
	int _powerUpShotSpinIncrease;
	int _powerUpAirSpinIncrease;
	int _powerUpSnapSave;
	int _powerUpSlowBallGrowth;
	int _powerUpNoWind;
	int _powerUpDoubleCash;

	/// <summary>
	/// Constructor
	/// </summary>
	public SaveData()
	{
	}

	// Persistant data
	public bool OpenedCashShopOnce
	{
		get { return _openedCashShopOnce; }
		set { _openedCashShopOnce = value; }
	}

	public bool OpenedCaddyScreenOnce
	{
		get { return _openedCaddyScreenOnce; }
		set { _openedCaddyScreenOnce = value; }
	}
	
	/// <summary>
	/// Save
	/// </summary>
	public void Save()
	{
	}
	
}
