// Stand-in for NGUI: UIImageButton, a button that shows one of its sprites by state.
using UnityEngine;

/// <summary>
/// A button whose target sprite shows the normal sprite when enabled and the disabled one when not.
/// </summary>
public class UIImageButton : MonoBehaviour
{
    /// <summary>
    /// Sprite widget that shows the button's state.
    /// </summary>
    public UISprite target;

    /// <summary>
    /// Sprite shown normally.
    /// </summary>
    public string normalSprite;

    /// <summary>
    /// Sprite shown while the pointer is over the button.
    /// </summary>
    public string hoverSprite;

    /// <summary>
    /// Sprite shown while the button is pressed.
    /// </summary>
    public string pressedSprite;

    /// <summary>
    /// Sprite shown while the button is disabled.
    /// </summary>
    public string disabledSprite;

    private bool _isEnabled = true;

    /// <summary>
    /// Whether the button takes clicks; setting it shows the matching sprite.
    /// </summary>
    public bool isEnabled
    {
        get { return _isEnabled; }
        set
        {
            _isEnabled = value;
            if (target != null)
                target.spriteName = value ? normalSprite : disabledSprite;
        }
    }
}
