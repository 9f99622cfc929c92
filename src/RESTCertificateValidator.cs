using System.Collections.Generic;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

/// <summary>
/// Accepts a server certificate that the platform accepts, or any certificate of a white-listed
/// host.
/// </summary>
public class RESTCertificateValidator
{
    private readonly HashSet<string> _whiteList = new HashSet<string>();

    public void AddToWhiteList(string host)
    {
        _whiteList.Add(host);
    }

    /// <summary>
    /// The certificate validation callback; sender is the web request being validated.
    /// </summary>
    public bool OnValidate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
    {
        if (sslPolicyErrors == SslPolicyErrors.None)
        {
            return true;
        }

        WebRequest request = sender as WebRequest;
        return request != null && _whiteList.Contains(request.RequestUri.Host);
    }
}
