/*
 * Shop entry for one ball. It hides its disabled overlay on wake and rescales itself every frame
 * by its vertical distance from the owner menu's cached panel position. On request, it plays buy
 * or upgrade particles with the upgrade sound half a second later.
 */
using UnityEngine;

public class BallShopItem : MonoBehaviour
{
	public UISprite Sprite;
	public UISprite LockedSprite;
	public UISprite DisabledSprite;
	public UILabel DisabledLabel;
	public GameObject DisabledObject;
	public ParticleSystem BuyFX;
	public ParticleSystem UpgradeFX;
	public BallStats Stats;
	public GearUpMenu Owner;
	private float kSizeDecreaseRatio = 0.5f;
	private float kMinimumSize = 0.8f;

	private void Awake()
	{
		if (DisabledObject != null)
		{
			DisabledObject.SetActive(false);
		}
	}

	private void Update()
	{
		var distance = Mathf.Abs(this.transform.position.y - this.Owner.CachedBallsPanelPosition.y);
		// Scale drops by 0.5 per unit of distance down to a floor of 0.8: distance 0.3 gives 0.85,
		// and distance 0.6 gives max(0.7, 0.8) = 0.8.
		this.transform.localScale = Vector3.one * Mathf.Max(1.0f - distance * this.kSizeDecreaseRatio, this.kMinimumSize);
	}

	public void StartUpgradeFXDelay()
	{
		// Invoke finds the method by its name string, so renaming PlayUpgradeFX or PlayBuyFX stops
		// these delayed calls without a compile error.
		this.Invoke("PlayUpgradeFX", 0.5f);
	}

	public void StartBuyFXDelay()
	{
		this.Invoke("PlayBuyFX", 0.5f);
	}

	public void PlayUpgradeFX()
	{
		if (this.UpgradeFX != null)
		{
			this.UpgradeFX.Play();
			MenuSoundHelper.PlayUpgradeSFX();
		}
	}

	public void PlayBuyFX()
	{
		if (this.BuyFX != null)
		{
			this.BuyFX.Play();
			MenuSoundHelper.PlayUpgradeSFX();
		}
	}

	private void OnDestroy()
	{
		// Each of the three sprites is dereferenced without a null check, so all of them must be
		// assigned.
		this.Sprite.material = null;
		this.Sprite = null;
		this.LockedSprite.material = null;
		this.LockedSprite = null;
		this.DisabledSprite.material = null;
		this.DisabledSprite = null;
		this.Owner = null;
		this.UpgradeFX = null;
		this.BuyFX = null;
	}
}
