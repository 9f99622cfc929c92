
/// <summary>
/// Stores a LoginFeedbackMode, and each of its three feedback methods returns at once when that
/// mode is Slient; in any other mode they run to the end of an otherwise empty body.
/// </summary>
public class CustomLoginFeedback
{
	//--Private members
	LoginFeedbackMode _feedbackMode;

	//--Public functions

	public CustomLoginFeedback()
	{
	}

	public LoginFeedbackMode FeedbackMode
	{
		get {	return _feedbackMode; }
		set {	_feedbackMode = value; }
	}

	public void ShowProgress()
	{
		if (FeedbackMode == LoginFeedbackMode.Slient)
			return;
	}

	public void HideProgress()
	{
		if (FeedbackMode == LoginFeedbackMode.Slient)
			return;
	}

	public void ShowWelcome()
	{
		if (FeedbackMode == LoginFeedbackMode.Slient)
			return;
	}
}
