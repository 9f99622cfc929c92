/*
 * Shop tile for a club: it shrinks the farther its world y is from the owner menu's cached panel
 * position, and it plays buy or upgrade particles with a sound after a half-second delay.
 */
using UnityEngine;

public class ClubShopItem : MonoBehaviour
{
    public UISprite         Sprite;
    public UISprite         LockedSprite;
    public UISprite         DisabledSprite;
    public UILabel          DisabledLabel;
    public GameObject       DisabledObject;
    public ParticleSystem   BuyFX;
    public ParticleSystem   UpgradeFX;
    public ClubStats        Stats;
    public GearUpMenu       Owner;

    private float           kSizeDecreaseRatio = 0.5f;
    private float           kMinimumSize = 0.8f;

    private void Awake()
    {
        // DisabledLabel is set only when DisabledObject exists, and that object starts hidden.
        if (DisabledObject != null)
        {
            DisabledLabel.text = Localization.instance.Get("id_daily_unavailable");
            DisabledObject.SetActive(false);
        }
    }
    
    private void Update()
    {
        float dis = Mathf.Abs( transform.position.y - Owner.CachedClubsPanelPosition.y );
        // Scale falls by half the vertical gap and is clamped at 0.8, e.g. gap 0.3 gives 0.85 and
        // gap 0.5 gives 0.8.
        transform.localScale = Vector3.one * Mathf.Max( 1f - dis * kSizeDecreaseRatio, kMinimumSize );
    }

    public void StartUpgradeFXDelay()
    {
        // Invoke looks the method up by name, so renaming PlayUpgradeFX breaks this call without
        // an error.
        Invoke("PlayUpgradeFX", 0.5f);           
    }
    
    public void StartBuyFXDelay()
    {
        Invoke("PlayBuyFX", 0.5f);           
    }
    
    public void PlayUpgradeFX()
    {
        if (UpgradeFX != null)
        {
            UpgradeFX.Play();
            MenuSoundHelper.PlayUpgradeSFX();
        }
    }
    
    public void PlayBuyFX()
    {
        if (BuyFX != null)
        {
            BuyFX.Play();
            MenuSoundHelper.PlayUpgradeSFX();
        }
    }
    
    private void OnDestroy()
    {
        // Clears materials and references on the sprites, owner and effects as the tile goes away.
        Sprite.material = null;
        Sprite = null;
        LockedSprite.material = null;
        LockedSprite = null;
        DisabledSprite.material = null;
        DisabledSprite = null;
        Owner = null;
        UpgradeFX = null;
        BuyFX = null;
    }
}
