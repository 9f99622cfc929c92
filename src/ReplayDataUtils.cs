using System;
using System.IO;
using System.IO.Compression;
using System.Xml.Serialization;

/// <summary>
/// Packs a level replay for the match data (XML, Deflate-compressed, in Base64) and unpacks it,
/// and thins a replay's ball frames so it packs smaller.
/// </summary>
public static class ReplayDataUtils
{
    public enum CrunchAlgorithm
    {
        /// <summary>
        /// Drops three of every four ball frames: keeps the frames numbered 0, 4, 8, ... and the
        /// last one.
        /// </summary>
        ThreeQuarters
    }

    private static readonly XmlSerializer _serializer = new XmlSerializer(typeof(LevelReplay));

    /// <summary>
    /// The replay as Base64 text of its Deflate-compressed XML.
    /// </summary>
    public static string GetDeflatedBase64(LevelReplay replay)
    {
        using (MemoryStream packed = new MemoryStream())
        {
            using (DeflateStream deflate = new DeflateStream(packed, CompressionLevel.Optimal, true))
            {
                _serializer.Serialize(deflate, replay);
            }
            return Convert.ToBase64String(packed.ToArray());
        }
    }

    /// <summary>
    /// The replay packed by GetDeflatedBase64.
    /// </summary>
    public static LevelReplay GetReplayFromDeflatedBase64(string deflatedBase64)
    {
        using (MemoryStream packed = new MemoryStream(Convert.FromBase64String(deflatedBase64)))
        using (DeflateStream deflate = new DeflateStream(packed, CompressionMode.Decompress))
        {
            return (LevelReplay)_serializer.Deserialize(deflate);
        }
    }

    /// <summary>
    /// A copy of the replay with fewer ball frames. The frames kept keep their numbers, so playback
    /// moves the ball between them; the first and the last frame of each shot stay.
    /// </summary>
    public static LevelReplay CrunchData(LevelReplay replay, CrunchAlgorithm algorithm)
    {
        LevelReplay crunched = GetReplayFromDeflatedBase64(GetDeflatedBase64(replay));
        foreach (ShotReplay shot in crunched.ShotReplays)
        {
            int last = shot.BallTrajectory.Count - 1;
            for (int i = last - 1; i > 0; i--)
            {
                if (shot.BallTrajectory[i].FrameNum % 4 != 0)
                {
                    shot.BallTrajectory.RemoveAt(i);
                }
            }
        }
        return crunched;
    }
}
