/*
 * REST request contracts. IRESTRequest exposes completion, cancel and failure events, the provider
 * and instruction, headers, parameters, flags, retry state and URL parts. IRESTRequestBuilder
 * holds path and data values and builds a request for a provider and an action name.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public interface IRESTRequest
{
    event IRESTRequestDelegates.OnCompletedEventHandler OnCompleted;
    event IRESTRequestDelegates.OnCanceledEventHandler OnCanceled;
    event IRESTRequestDelegates.OnFailedEventHandler OnFailed;

    RESTRequestProgress   Progress    { get; }
    RESTProviderInfo      Provider    { get; }
    RESTProviderInfo.Instruction Instruction { get; }
    IDictionary           Headers     { get; }            // HTTP headers sent with this request
    RESTRequestParams     Params      { get; }            // url path values and post data params
    /// <summary>
    /// Flags is typed by RESTRequestFlags, while CustomFlags is untyped. HasFlags and
    /// HasCustomFlags each take a plain int mask to test against them.
    /// </summary>
    Flags<RESTRequestFlags>Flags      { get; }            
    Flags                 CustomFlags { get; }            

    /// <summary>
    /// Settable, so processing can replace the raw body with its result; GetResponseBodyString
    /// gives the body as text.
    /// </summary>
    object                ResponseBody    { get; set; }   // holder for processed result data
    bool                  IsReady         { get; }
    /// <summary>
    /// CanRetry and RetryCount are both settable, so callers decide whether to retry and keep the
    /// count.
    /// </summary>
    bool                  CanRetry        { get; set; }
    int                   RetryCount      { get; set; }

    string                Method      { get; }
    string                Host        { get; }
    string                Path        { get; }
    string                Url         { get; }
    string                Action      { get; }

    /// <summary>
    /// Pairs with CanRetry and RetryCount to prepare the same request for another attempt.
    /// </summary>
    void                  ResetForRetry();
    string                GetResponseBodyString();
    bool                  HasFlags(int flags);
    bool                  HasCustomFlags(int flags);
    IDictionary           GenerateDataPayload();
    void                  ProcessResponse();
}

public interface IRESTRequestBuilder
{
    IDictionary           PathValues  { get; set; }       // url path values and post data params
    IDictionary           DataValues  { get; set; }       // url path values and post data params

    /// <summary>
    /// Builds a request from a provider description and an action name.
    /// </summary>
    IRESTRequest Build(RESTProviderInfo provider, string action);
    /// <summary>
    /// Declared next to the settable PathValues and DataValues.
    /// </summary>
    void Reset();
}
