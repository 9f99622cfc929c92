/*
 * Forwards a click to PowerUpMenu as a FunctionToCall message carrying this button's PowerUpType;
 * an empty name makes the click do nothing.
 */
using UnityEngine;

public class PowerUpMenuButton : MonoBehaviour
{
    public UITweener SelectedTween;
    public UISprite PowerUpIcon;
    public UILabel StockLabel;
    public PowerUpType PowerUpType;

    public string FunctionToCall;

    public void OnClick()
    {
        if (!string.IsNullOrEmpty(this.FunctionToCall))
        {
            PowerUpMenu.Instance.SendMessage(this.FunctionToCall, this.PowerUpType);
        }
    }
}
