using System;
using UnityEngine;

/// <summary>
/// One game type offered in the new versus game list: its name, entry fee, prize and picture, and
/// the enter button that picks it.
/// </summary>
public class VersusNewGameSlot : MonoBehaviour
{
	/// <summary>
	/// The folder of the game types' pictures (VersusGameData.NewGameTextureName).
	/// </summary>
	private const string kTextureFolder = "_Bundles/Textures/Versus/";

	/// <summary>
	/// Raised with the game type id when the enter button is pressed.
	/// </summary>
	public event Action<int> OnEnterSelected = delegate(int gameTypeId) {};

	public UILabel GameTitleLabel;
	public UILabel EntryFeeLabel;
	public UILabel PrizeLabel;
	public UITexture GameTexture;

	/// <summary>
	/// The enter button's collider: only a clickable slot takes the press.
	/// </summary>
	public Collider EnterButtonCollider;

	private VersusGameData _versusGameData;

	/// <summary>
	/// Shows the game type; the slot starts at basePosition until its grid places it. The picture
	/// comes later, with LoadTexture.
	/// </summary>
	public void Init(VersusGameData versusGameData, Vector3 basePosition)
	{
		_versusGameData = versusGameData;
		transform.position = basePosition;
		GameTitleLabel.text = Localization.instance.Get(versusGameData.GameNameId);
		EntryFeeLabel.text = versusGameData.EntryFee.ToString();
		PrizeLabel.text = versusGameData.WinReward.ToString();
	}

	public void LoadTexture()
	{
		GameTexture.mainTexture = Resources.Load(kTextureFolder + _versusGameData.NewGameTextureName, typeof(Texture2D)) as Texture2D;
	}

	public void SetClickable(bool clickable)
	{
		EnterButtonCollider.enabled = clickable;
	}

	private void OnEnterClicked()
	{
		OnEnterSelected(_versusGameData.GameTypeId);
	}
}
