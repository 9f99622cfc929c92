/*
 * Base popup with a message, a title and up to three buttons, which opens and closes by tweening
 * its parent's scale between zero and ScaleFactor. Init binds the three ButtonInfo helpers and
 * hides their buttons and the popup itself, and OnDestroy clears them.
 */
using Holoville.HOTween;
using UnityEngine;


public class GenericPopup : AbstractPopup
{
    public UILabel MessageLabel;
	public UILabel MessageLabelAlone;
	public UILabel TitleLabel;
	public GameObject PopupBackground;

	/// <summary>
	/// Left, middle and right button helpers; Init binds each one to a named child under this
	/// transform.
	/// </summary>
	public ButtonInfo LeftButton = new ButtonInfo();
	public ButtonInfo MiddleButton = new ButtonInfo();
	public ButtonInfo RightButton = new ButtonInfo();
	
	public EaseType TransitionEaseOpen;
	public EaseType TransitionEaseClose;
		
	private Transform _cachedTransform;

    /// <summary>
    /// Initialize
    /// </summary>
    public override void Init()
    {
		// Cached once so that repeated Init calls reuse the same transform.
		if( _cachedTransform == null ) _cachedTransform = transform;
		
		LeftButton.Init(_cachedTransform, "Button Left");
		MiddleButton.Init(_cachedTransform, "Button Middle");
		RightButton.Init(_cachedTransform, "Button Right");
		
		// All three buttons start hidden, so each caller has to activate the buttons it wants.
		LeftButton.Button.gameObject.SetActive(false);
		MiddleButton.Button.gameObject.SetActive(false);
		RightButton.Button.gameObject.SetActive(false);
		
		gameObject.SetActive(false);
        base.Init();
    }
	
	private void OnDestroy()
	{
		PopupBackground = null;

		// ClearReferences is called before each field is nulled, because the helper can't be
		// reached afterwards.
		LeftButton.ClearReferences();
		LeftButton = null;
		
		MiddleButton.ClearReferences();
		MiddleButton = null;
		
		RightButton.ClearReferences();
		RightButton = null;
    }
	
	private Vector3 _scaleFactor = Vector3.one;
	
	public Vector3 ScaleFactor
	{
		get { return _scaleFactor; }
		set { _scaleFactor = value; }
	}

    /// <summary>
    /// called when opening
    /// </summary>
    protected override void OnOpen()
    {
        // Grows from zero to _scaleFactor, and OnCompleteOpen runs only after the tween ends.
        transform.parent.localScale = Vector3.zero;
        HOTween.To(transform.parent, TransitionTime, new TweenParms().Prop("localScale", _scaleFactor).Ease(TransitionEaseOpen).OnComplete(() => OnCompleteOpen()));
    }

    /// <summary>
    /// called when closing
    /// </summary>
    protected override void OnClose()
    {
        HOTween.To(transform.parent, TransitionTime, new TweenParms().Prop("localScale", Vector3.zero).Ease(TransitionEaseClose).OnComplete(() => OnCompleteClose()));
    }
}
