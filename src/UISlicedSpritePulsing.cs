using UnityEngine;

/// <summary>
/// This script will pulsing an override alpha white color to a UISlicedsprite
/// </summary>
public class UISlicedSpritePulsing : MonoBehaviour
{
    /// <summary>
    /// The speed of changing color
    /// </summary>
    public float PulsingCycle = 1f;

    private UISlicedSprite _sprite;
    private Color _originalColor;
    private Color _alphaColor;

    private void Start()
    {
        this._sprite = GetComponent<UISlicedSprite>();

        if (this._sprite != null)
        {
            this._originalColor = this._sprite.color;
            this._alphaColor = new Color(this._originalColor.r, this._originalColor.g, this._originalColor.b, 0);
        }
    }

    private void Update()
    {
        if (!this._sprite)
        {
            return;
        }

        // PingPong on Time.time swings 0 to 1 to 0 over two seconds; PulsingCycle scales how far
        // toward transparent it goes, not the speed.
        float cycleValue = Mathf.PingPong(Time.time, 1) * this.PulsingCycle;

        this._sprite.color = Color.Lerp(this._originalColor, this._alphaColor, cycleValue);
    }
}
