// Stand-in for the media detector native plug-in's binding (MediaDetectorBindings): no other app's music is known on this machine, so none is playing.
/// <summary>
/// Tells whether another app plays music on the device, so that the game's music can give way.
/// Outside a phone no other player is known: the answer is no.
/// </summary>
public static class MediaDetectorBindings
{
    public static bool IsDeviceMusicPlaying()
    {
        return false;
    }
}
