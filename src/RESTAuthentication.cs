/// <summary>
/// The user name and password a provider sends as HTTP credentials.
/// </summary>
public class RESTAuthentication
{
    public string Username { get; set; }
    public string Password { get; set; }
}
