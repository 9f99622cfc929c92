/*
 * HUD button that mirrors the activated power-up and can be switched between clickable and faded
 * states. Update polls PowerUpManager each frame. When the cached type is no longer active, it
 * swaps the icon and shows or hides the labels. EnableButton and DisableButton change which
 * handler the UIButtonMessage calls and set the alpha of every child widget.
 */
using UnityEngine;

public class HUDPowerUpButton : MonoBehaviour
{
    private const float kDisabledPowerUpButtonAlpha = 0.3f;

    public UILabel TitleLabel;
    public UISprite IconSprite;
    public PowerUpMenu PowerUpMenu;
    public GameObject PowerUpLabelGroup;
    
    public bool IsDisable { get; private set; }

    /// <summary>
    /// Last type shown; Update refreshes the icon only when this type is no longer reported as
    /// active.
    /// </summary>
    private PowerUpType _displayedType;
    /// <summary>
    /// Captured in Awake, before any swap, so the original icon can be restored once no power-up is
    /// active.
    /// </summary>
    private string _HUDPowerUpButtonDefaultSpriteName;
    private UIButtonMessage _powerUpButtonMessage;
    /// <summary>
    /// Components are looked up on first use and cached, so the button can be enabled or disabled
    /// before Awake runs.
    /// </summary>
    private UIButtonMessage PowerUpButtonMessage
    {
        get
        {
            if(_powerUpButtonMessage == null)
            {
                _powerUpButtonMessage = GetComponent<UIButtonMessage>();
            }
            return _powerUpButtonMessage;
        }
    }
    private UIWidget[] _powerUpButtonWidgets;
    private UIWidget[] PowerUpButtonWidgets
    {
        get
        {
            if (_powerUpButtonWidgets == null)
            {
                // Includes every UIWidget under this object, labels as well as sprites, so all of
                // them fade together.
                _powerUpButtonWidgets = GetComponentsInChildren<UIWidget>();
            }
            return _powerUpButtonWidgets;
        }
    }

    /// <summary>
    /// Init _displayedType and _HUDPowerUpButtonDefaultSpriteName
    /// </summary>
    public void Awake()
    {
        _displayedType = PowerUpType.None;
        _HUDPowerUpButtonDefaultSpriteName = IconSprite.spriteName;
		
		TitleLabel.text = Localization.instance.Get("id_powerUpMenu_title");
        
        IsDisable = false;
    }
    
    /// <summary>
    /// If power up selection is changed, update the power up icon.
    /// Show or Hide the power up labels based on whether a power up is activated
    /// </summary>
    public void Update()
    {
        // While the cached type stays active nothing is done, so a steady selection costs one
        // check per frame.
        if(PowerUpManager.Instance != null && PowerUpManager.Instance.IsPowerUpActivated(_displayedType) == false)
        {
            _displayedType = PowerUpManager.Instance.GetActivatedPowerUp();
            
            if(!PowerUpManager.Instance.HasPowerUpActivated())
            {
                IconSprite.spriteName = _HUDPowerUpButtonDefaultSpriteName;
                ShowPowerUpLabels(true);
            }
            else
            {
                // The button icon uses the highlighted power-up's sprite name with "Slot" replaced
                // by "Btn".
                IconSprite.spriteName = this.PowerUpMenu.GetSpriteNameForHighlightedPowerUp().Replace("Slot", "Btn");
                ShowPowerUpLabels(false);
            }
        }
    }
    
    public void EnableButton()
    {
        // Changing functionName sends the click to a different handler; IsDisable records which
        // state is in use.
        PowerUpButtonMessage.functionName = "OnPowerUpClick";
        IsDisable = false;
        
        for (int i = 0; i < PowerUpButtonWidgets.Length; i++)
        {
            PowerUpButtonWidgets[i].alpha = 1.0f;
        }
    }
    
    public void DisableButton()
    {
        PowerUpButtonMessage.functionName = "OnDisabledPowerUpClick";
        IsDisable = true;
        
        for (int i = 0; i < PowerUpButtonWidgets.Length; i++)
        {
            PowerUpButtonWidgets[i].alpha = kDisabledPowerUpButtonAlpha;
        }
    }
    
    public void ShowPowerUpLabels(bool show)
    {
        // A missing label group is allowed and turns this call into a no-op.
        if(PowerUpLabelGroup == null) return;
        PowerUpLabelGroup.SetActive(show);
    }
}
