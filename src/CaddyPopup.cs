using UnityEngine;

/// <summary>
/// The caddy of the tutorial: a speech bubble that shows a message at one of four heights of the
/// screen. A message shown with hideOnClick goes away at the next touch of the screen.
/// </summary>
public class CaddyPopup : MonoBehaviour
{
    /// <summary>
    /// Height of the screen at which the caddy shows its message.
    /// </summary>
    public enum DisplayHeightPosition
    {
        Top,
        MiddleTop,
        Center,
        MiddleBottom
    }

    #region Inspector
    /// <summary>
    /// The caddy and its bubble.
    /// </summary>
    public GameObject Visual;
    public UILabel MessageLabel;
    /// <summary>
    /// Local height of the caddy for each DisplayHeightPosition, in the enum's order.
    /// </summary>
    public float[] HeightPositions = new float[] { 250f, 120f, 0f, -120f };
    #endregion

    private static CaddyPopup _instance;

    private bool _isPopupShowing;
    private bool _hideOnClick;

    /// <summary>
    /// The caddy of the scene.
    /// </summary>
    public static CaddyPopup Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<CaddyPopup>();
            }
            return _instance;
        }
    }

    /// <summary>
    /// True from ShowMessage until Hide.
    /// </summary>
    public bool IsPopupShowing
    {
        get { return _isPopupShowing; }
    }

    private void Awake()
    {
        _instance = this;
        Visual.SetActive(false);
    }

    private void OnDestroy()
    {
        if (_instance == this)
        {
            _instance = null;
        }
    }

    /// <summary>
    /// Shows the message (a text key, or a text already localized) at the height, after the delay
    /// in seconds.
    /// </summary>
    public void ShowMessage(string message, DisplayHeightPosition height, bool hideOnClick = false, float delay = 0f)
    {
        CancelInvoke("ShowVisual");
        MessageLabel.text = Localization.instance.Get(message);
        Vector3 position = Visual.transform.localPosition;
        Visual.transform.localPosition = new Vector3(position.x, HeightPositions[(int)height], position.z);
        _hideOnClick = hideOnClick;
        _isPopupShowing = true;

        if (delay > 0f)
        {
            Invoke("ShowVisual", delay);
        }
        else
        {
            ShowVisual();
        }
    }

    /// <summary>
    /// Shows the caddy with its current message again (after the menu under it was reloaded).
    /// </summary>
    public void ShowVisual()
    {
        Visual.SetActive(true);
    }

    /// <summary>
    /// Hides the caddy and its message.
    /// </summary>
    public void Hide()
    {
        CancelInvoke("ShowVisual");
        _isPopupShowing = false;
        _hideOnClick = false;
        Visual.SetActive(false);
    }

    /// <summary>
    /// A touch of the screen hides a message shown with hideOnClick.
    /// </summary>
    private void OnFingerPress()
    {
        if (_isPopupShowing && _hideOnClick)
        {
            Hide();
        }
    }
}
