/// <summary>
/// Service that receives the links the game is opened with. This build is never opened by a link,
/// so it only stands ready for the whole session.
/// </summary>
public class DeepLinkListener : UnityService<DeepLinkListener>
{
}
