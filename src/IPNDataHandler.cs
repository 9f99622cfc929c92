/*
 * Callbacks a push notification server makes into its data handler for completed, failed and
 * canceled requests, resubscription and reset. Two further hooks decide, per action, whether
 * request parameters are generated and then build them.
 */
using MiviDex.Game.PushNotifications;
public interface IPNDataHandler
{
    void OnRequestCompleted(PNServer server, IRESTRequest request);
    void OnRequestFailed(PNServer server, IRESTRequest request);
    void OnRequestCanceled(PNServer server, IRESTRequest request);
    void OnResubscribe(PNServer server);

    void OnReset(PNServer server);
    bool ShouldGenerateParameters(PNServer server, string action);
    RESTRequestParams GenerateParameters(PNServer server, string action, RESTRequestParams values);
}
