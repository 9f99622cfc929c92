/// <summary>
/// Display names of the club and ball types, from the club and ball configs.
/// </summary>
public static class EquipmentTypeExtension
{
    /// <summary>
    /// The localized name of the club of this type in the club config, or the type's name when
    /// the config has no such club.
    /// </summary>
    public static string ToLocalizedString(this ClubType clubType)
    {
        ClubStats club = ConfigPattern<ClubConfig, UnityClubConfig>.Instance.Config.ClubStatList.Find(x => x.Type == clubType);
        return club != null ? club.LocalizeName : clubType.ToString();
    }

    /// <summary>
    /// The localized name of the ball of this type in the ball config, or the type's name when
    /// the config has no such ball.
    /// </summary>
    public static string ToLocalizedString(this BallType ballType)
    {
        BallStats ball = ConfigPattern<BallConfig, UnityBallConfig>.Instance.Config.BallStatList.Find(x => x.Type == ballType);
        return ball != null ? ball.LocalizeName : ballType.ToString();
    }
}
