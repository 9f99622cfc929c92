/// <summary>
/// The refund profile. It is an online-priority profile (CustomPlayerProfile): when profiles are
/// resolved its copy is always taken from the game server. Nothing in the game reads or writes
/// its data yet.
/// </summary>
public class Refund : BaseProfileData
{
}
