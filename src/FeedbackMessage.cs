/// <summary>
/// One feedback queued by FeedbackManager for FeedbackPopup: its type, text and the details that
/// its type shows.
/// </summary>
public class FeedbackMessage
{
    /// <summary>
    /// Kind of feedback; decides which icons the popup shows.
    /// </summary>
    public FeedbackType Type { get; set; }

    /// <summary>
    /// Text shown.
    /// </summary>
    public string MessageText { get; set; }

    /// <summary>
    /// Soft currency rewarded, shown by objective and achievement feedbacks.
    /// </summary>
    public int RewardAmount { get; set; }

    /// <summary>
    /// Sprite of the new gear, shown by new gear feedbacks.
    /// </summary>
    public string GearDetailSpriteName { get; set; }

    /// <summary>
    /// Player id of the opponent, for versus feedbacks.
    /// </summary>
    public string OpponentPlayerId { get; set; }

    /// <summary>
    /// Avatar of the opponent, for versus feedbacks.
    /// </summary>
    public string OpponentAvatarImageUrl { get; set; }

    /// <summary>
    /// Item unlocked, for unlock feedbacks.
    /// </summary>
    public ItemInfo UnlockItemInfo { get; set; }
}
