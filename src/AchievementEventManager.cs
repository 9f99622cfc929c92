/// <summary>
/// Service that carries achievement events for the whole session; the achievements themselves are
/// counted by AchievementHandler.
/// </summary>
public class AchievementEventManager : UnityService<AchievementEventManager>
{
}
