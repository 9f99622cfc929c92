/// <summary>
/// Selects online, offline or both, with Both as the default zero value.
/// </summary>
public enum ConnectionMode
{
    Both,
    Online,
    Offline
}
