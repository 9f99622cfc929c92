/// <summary>
/// The account a player is signed in with: a guest account on the game server, the game's own
/// account, or one of the platform and social providers.
/// </summary>
public enum AccountProvider
{
    None = 0,
    Guest,
    Ninja,
    Facebook,
    GameCenter,
    GooglePlay
}
