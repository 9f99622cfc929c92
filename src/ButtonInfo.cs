using UnityEngine;

/// <summary>
/// One button of a popup: the button object found by name under the popup, its "Label" and its
/// optional "Icon", and the index it reports when clicked.
/// </summary>
public class ButtonInfo
{
    private const string kLabelName = "Label";
    private const string kIconName = "Icon";

    /// <summary>
    /// The button object.
    /// </summary>
    public Transform Button { get; private set; }

    /// <summary>
    /// The button's text.
    /// </summary>
    public UILabel Label { get; private set; }

    /// <summary>
    /// The button's icon; null for a button without one.
    /// </summary>
    public UISprite Icon { get; private set; }

    /// <summary>
    /// Index the button reports when clicked, given by ShowButton.
    /// </summary>
    public int Index { get; private set; }

    /// <summary>
    /// Finds the button named buttonName under parent, with its label and icon.
    /// </summary>
    public void Init(Transform parent, string buttonName)
    {
        Button = parent.Find(buttonName);
        Transform label = Button.Find(kLabelName);
        Label = label != null ? label.GetComponent<UILabel>() : null;
        Transform icon = Button.Find(kIconName);
        Icon = icon != null ? icon.GetComponent<UISprite>() : null;
    }

    /// <summary>
    /// Shows the button with the text and the index it reports; the icon stays hidden until
    /// ShowIcon. On two lines, the text breaks at its first space.
    /// </summary>
    public void ShowButton(string text, int index, bool textOnTwoLine = false)
    {
        Index = index;
        if (textOnTwoLine && text != null)
        {
            int space = text.IndexOf(' ');
            if (space >= 0)
            {
                text = text.Substring(0, space) + "\n" + text.Substring(space + 1);
            }
        }
        Label.text = text;
        if (Icon != null)
        {
            Icon.gameObject.SetActive(false);
        }
        Button.gameObject.SetActive(true);
    }

    /// <summary>
    /// Hides the button.
    /// </summary>
    public void HideButton()
    {
        Button.gameObject.SetActive(false);
    }

    /// <summary>
    /// Shows the sprite as the button's icon (buttons without an icon ignore it).
    /// </summary>
    public void ShowIcon(string spriteName)
    {
        if (Icon != null)
        {
            Icon.spriteName = spriteName;
            Icon.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Enables or disables the button when it reports this index.
    /// </summary>
    public void Enable(int index, bool enabled)
    {
        if (Index != index)
        {
            return;
        }
        UIImageButton imageButton = Button.GetComponent<UIImageButton>();
        if (imageButton != null)
        {
            imageButton.isEnabled = enabled;
        }
        Collider buttonCollider = Button.GetComponent<Collider>();
        if (buttonCollider != null)
        {
            buttonCollider.enabled = enabled;
        }
    }

    /// <summary>
    /// Drops the references to the button's objects.
    /// </summary>
    public void ClearReferences()
    {
        Button = null;
        Label = null;
        Icon = null;
    }
}
