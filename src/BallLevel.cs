/*
 * Serializable data for one ball level: spin values, range multiplier, purchase currency and cost,
 * minimum stars, sprite name and a settable localized name.
 */
using System;

[Serializable]
public class BallLevel
{
	public string Name = string.Empty;

	public float Spin;

	public float Sidespin;

	public float RangeMultiplier = 1f;

	public float SnapControl;

	public WalletName CurrencyType;

	public int BallCost;

	public int MinStars;

	public String Sprite = string.Empty;

	public string LocalizeName
	{
		get;
		set;
	}
}
