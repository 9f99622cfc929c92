/*
 * Handles push-notification request callbacks. When a "Subscribe" request completes, its response
 * body is stored; if the body is a dictionary, its subscriberId string is kept in SubscriberID.
 * For the three actions in NeedsSubscriberId, ShouldGenerateParameters returns true and
 * GenerateParameters writes that ID into the request's path values under "id". Until a Subscribe
 * response has supplied an ID, GenerateParameters logs an error and returns null. Failures and
 * cancellations are only logged.
 */
using MiviDex.Game.PushNotifications;
using System;
using System.Collections.Generic;
public class PNBHVRDataHandler : IPNDataHandler
{
    public const string kSubscriberIDKey = "subscriberId";
    
    public PNBHVRDataHandler()
    {
        Responses = new Dictionary<string, object>();
    }
    
    /// <summary>
    /// Holds the latest response body per action; OnRequestCompleted stores only "Subscribe" and
    /// replaces any earlier body.
    /// </summary>
    public Dictionary<string, object> Responses { get; set; }
    
    /// <summary>
    /// Stays empty until a Subscribe response yields a string subscriberId. A later response
    /// without one keeps the earlier value.
    /// </summary>
    public string SubscriberID { get; protected set; }
    
    
    // IPNDataHandler implementation
    
    public void OnRequestCompleted(PNServer server, IRESTRequest request)
    {
        string action = request.Action;
        
        // On completion, any other action is ignored: nothing is stored and no ID is read.
        if (action == "Subscribe")
        {
            if ( Responses.ContainsKey(action) )
            {
                Responses[action] = request.ResponseBody;
            }
            else
            {
                Responses.Add(action, request.ResponseBody);
            }
            
            // A null or non-dictionary body is logged as unparseable, and SubscriberID stays as it
            // was.
            if (Responses[action] is System.Collections.IDictionary )
            {
                RetrieveSubscriberID(request.ResponseBody as System.Collections.IDictionary);
            }
            else
            {
                PNLogger.Out.Error("PNBHVRDataHandler : Cannot parse subscription payload.");
            }
        }
    }
    
    
    void RetrieveSubscriberID(System.Collections.IDictionary response)
    {
        if (response != null && response.Contains(kSubscriberIDKey) )
        {
            object subscriberId = response[kSubscriberIDKey];
            // A non-string value, such as a number, is logged and not converted.
            if ( subscriberId != null && subscriberId is string )
            {
                SubscriberID = subscriberId as string;
            }
            else
            {
                PNLogger.Out.Error("PNBHVRDataHandler : Invalid subscriberId.");
            }
        }
        else
        {
            PNLogger.Out.Error("PNBHVRDataHandler : Cannot find subscriberId in payload.");
        }
    }
    
    
    public void OnRequestFailed(PNServer server, IRESTRequest request)
    {
        PNLogger.Out.Error("PNBHVRDataHandler : Request failed. action : " + request.Action);
    }
    
    
    public void OnRequestCanceled(PNServer server, IRESTRequest request)
    {
        PNLogger.Out.Error("PNBHVRDataHandler : Request canceled. action : " + request.Action);
    }
    
    
    /// <summary>
    /// Returns true for the subscriber-scoped actions even before an ID is known;
    /// GenerateParameters reports the missing ID later.
    /// </summary>
    public bool ShouldGenerateParameters(PNServer server, string action)
    {
        if ( NeedsSubscriberId(action) )
        {
            return true;
        }
        
        return false;
    }
    
    
    public RESTRequestParams GenerateParameters(PNServer server, string action, RESTRequestParams values)
    {
        // If values is null or the action needs no ID, the method logs and falls through to the
        // final return null.
        if (NeedsSubscriberId(action) && values != null)
        {
            if ( !string.IsNullOrEmpty(SubscriberID) )
            {
                // PathValues is created when missing, so the "id" entry can be set on a request
                // that had no path values.
                if (values.PathValues == null)
                {
                    values.PathValues = new Dictionary<string, object>();
                }
                
                string key = "id";
                
                // An existing "id" entry is overwritten, so the stored subscriber ID takes its
                // place.
                if ( values.PathValues.Contains(key) )
                {
                    values.PathValues[key] = SubscriberID;
                }
                else
                {
                    values.PathValues.Add(key, SubscriberID);
                }
                
                return values;
            }
            else
            {
                PNLogger.Out.Error("PNBHVRDataHandler : 'subscriberId' is invalid. Cannot set value for action " + action);
            }
        }
        else
        {
            PNLogger.Out.Error("PNBHVRDataHandler: Invalid action name or parameters of action " + action);
        }
        
        return null;
    }
    
    
    public void OnResubscribe(PNServer server)
    {
        // nothing.
    }
    
    
    public void OnReset(PNServer server)
    {
        // nothing.
    }
    
    
    bool NeedsSubscriberId(string action)
    {
        switch (action)
        {
            // Only these three actions receive the subscriber ID; any other action, "Subscribe"
            // included, gets false.
            case PNAction.SubscribeToEvent:
            case PNAction.ResetBadges:
            case PNAction.UpdateSubscription:
                return true;
            default:
                return false;
        }
    }
    
    
    object GetResponse(string action)
    {
        if ( Responses.ContainsKey(action) )
        {
            return Responses[action];
        }
        
        return null;
    }
    
    
    /// <summary>
    /// Casts the stored response. A missing action yields null, which throws for a value-type T and
    /// returns null for a reference type.
    /// </summary>
    T GetResponse<T>(string action)
    {
        return (T)GetResponse(action);
    }
}
