/*
 * Declares entry points for issuing REST requests, either by action name or by HTTP verb, each
 * reporting its outcome through separate success, failure and cancel callbacks. Every overload
 * comes in a pair: one without, and one with, a headers dictionary and an int flags value. Action
 * calls take path and data values as dictionaries, as single objects, or not at all. GET and
 * DELETE take only a path value, while POST, PATCH and PUT take only a data value. GET alone uses
 * its own success and operation-canceled delegate types.
 */
using System.Collections;

public interface IRESTRequestProvider {
    /// <summary>
    /// The two dictionaries share their names and type with RESTRequestParams.PathValues, which
    /// fill the action path, and DataValues, which act as the blueprint for the body.
    /// </summary>
    void RequestAction(string actionName, IDictionary pathValues, IDictionary dataValues, IRESTRequestDelegates.OnRequestSuccessDelegate success, IRESTRequestDelegates.OnRequestFailedDelegate failed, IRESTRequestDelegates.OnRequestCanceledDelegate canceled);
    /// <summary>
    /// Flags is a plain int, the same type that IRESTRequest.HasFlags and HasCustomFlags test, and
    /// headers share the IDictionary type of IRESTRequest.Headers.
    /// </summary>
    void RequestAction(string actionName, IDictionary pathValues, IDictionary dataValues, IDictionary headers, int flags, IRESTRequestDelegates.OnRequestSuccessDelegate success, IRESTRequestDelegates.OnRequestFailedDelegate failed, IRESTRequestDelegates.OnRequestCanceledDelegate canceled);

    /// <summary>
    /// Single-object variant for actions that need one path value and one data value instead of
    /// keyed dictionaries.
    /// </summary>
    void RequestAction(string actionName, object pathValue, object dataValue, IRESTRequestDelegates.OnRequestSuccessDelegate success, IRESTRequestDelegates.OnRequestFailedDelegate failed, IRESTRequestDelegates.OnRequestCanceledDelegate canceled);
    void RequestAction(string actionName, object pathValue, object dataValue, IDictionary headers, int flags, IRESTRequestDelegates.OnRequestSuccessDelegate success, IRESTRequestDelegates.OnRequestFailedDelegate failed, IRESTRequestDelegates.OnRequestCanceledDelegate canceled);

    /// <summary>
    /// Variant with no path or data values, for actions whose path and body need no input.
    /// </summary>
    void RequestAction(string actionName, IRESTRequestDelegates.OnRequestSuccessDelegate success, IRESTRequestDelegates.OnRequestFailedDelegate failed, IRESTRequestDelegates.OnRequestCanceledDelegate canceled);
    void RequestAction(string actionName, IDictionary headers, int flags, IRESTRequestDelegates.OnRequestSuccessDelegate success, IRESTRequestDelegates.OnRequestFailedDelegate failed, IRESTRequestDelegates.OnRequestCanceledDelegate canceled);

    /// <summary>
    /// Unlike the other verbs, GET pairs its own success delegate with an operation-canceled
    /// delegate, and it takes a path value but no data value.
    /// </summary>
    void RequestGET(object pathValue, IRESTRequestDelegates.OnRequestGETSucessDelegate success, IRESTRequestDelegates.OnRequestFailedDelegate failed, IRESTRequestDelegates.OnRequestOperationCanceledDelegate canceled);
    void RequestGET(object pathValue, IDictionary headers, int flags, IRESTRequestDelegates.OnRequestGETSucessDelegate success, IRESTRequestDelegates.OnRequestFailedDelegate failed, IRESTRequestDelegates.OnRequestOperationCanceledDelegate canceled);

    /// <summary>
    /// Parameterless GET, for a resource addressed without any path value.
    /// </summary>
    void RequestGET(IRESTRequestDelegates.OnRequestGETSucessDelegate success, IRESTRequestDelegates.OnRequestFailedDelegate failed, IRESTRequestDelegates.OnRequestOperationCanceledDelegate canceled);
    void RequestGET(IDictionary headers, int flags, IRESTRequestDelegates.OnRequestGETSucessDelegate success, IRESTRequestDelegates.OnRequestFailedDelegate failed, IRESTRequestDelegates.OnRequestOperationCanceledDelegate canceled);

    /// <summary>
    /// POST takes a data value but no path value; PATCH and PUT below have the same shape and the
    /// same delegates.
    /// </summary>
    void RequestPOST(object dataValue, IRESTRequestDelegates.OnRequestSuccessDelegate success, IRESTRequestDelegates.OnRequestFailedDelegate failed, IRESTRequestDelegates.OnRequestCanceledDelegate canceled);
    void RequestPOST(object dataValue, IDictionary headers, int flags, IRESTRequestDelegates.OnRequestSuccessDelegate success, IRESTRequestDelegates.OnRequestFailedDelegate failed, IRESTRequestDelegates.OnRequestCanceledDelegate canceled);

    /// <summary>
    /// Each verb also has variants that take only callbacks, or headers and flags plus callbacks.
    /// </summary>
    void RequestPOST(IRESTRequestDelegates.OnRequestSuccessDelegate success, IRESTRequestDelegates.OnRequestFailedDelegate failed, IRESTRequestDelegates.OnRequestCanceledDelegate canceled);
    void RequestPOST(IDictionary headers, int flags, IRESTRequestDelegates.OnRequestSuccessDelegate success, IRESTRequestDelegates.OnRequestFailedDelegate failed, IRESTRequestDelegates.OnRequestCanceledDelegate canceled);

    void RequestPATCH(object dataValue, IRESTRequestDelegates.OnRequestSuccessDelegate success, IRESTRequestDelegates.OnRequestFailedDelegate failed, IRESTRequestDelegates.OnRequestCanceledDelegate canceled);
    void RequestPATCH(object dataValue, IDictionary headers, int flags, IRESTRequestDelegates.OnRequestSuccessDelegate success, IRESTRequestDelegates.OnRequestFailedDelegate failed, IRESTRequestDelegates.OnRequestCanceledDelegate canceled);

    void RequestPATCH(IRESTRequestDelegates.OnRequestSuccessDelegate success, IRESTRequestDelegates.OnRequestFailedDelegate failed, IRESTRequestDelegates.OnRequestCanceledDelegate canceled);
    void RequestPATCH(IDictionary headers, int flags, IRESTRequestDelegates.OnRequestSuccessDelegate success, IRESTRequestDelegates.OnRequestFailedDelegate failed, IRESTRequestDelegates.OnRequestCanceledDelegate canceled);

    void RequestPUT(object dataValue, IRESTRequestDelegates.OnRequestSuccessDelegate success, IRESTRequestDelegates.OnRequestFailedDelegate failed, IRESTRequestDelegates.OnRequestCanceledDelegate canceled);
    void RequestPUT(object dataValue, IDictionary headers, int flags, IRESTRequestDelegates.OnRequestSuccessDelegate success, IRESTRequestDelegates.OnRequestFailedDelegate failed, IRESTRequestDelegates.OnRequestCanceledDelegate canceled);

    void RequestPUT(IRESTRequestDelegates.OnRequestSuccessDelegate success, IRESTRequestDelegates.OnRequestFailedDelegate failed, IRESTRequestDelegates.OnRequestCanceledDelegate canceled);
    void RequestPUT(IDictionary headers, int flags, IRESTRequestDelegates.OnRequestSuccessDelegate success, IRESTRequestDelegates.OnRequestFailedDelegate failed, IRESTRequestDelegates.OnRequestCanceledDelegate canceled);

    /// <summary>
    /// Like GET, DELETE is addressed by a path value and takes no data value, but it uses the
    /// common success and cancel delegates.
    /// </summary>
    void RequestDELETE(object pathValue, IRESTRequestDelegates.OnRequestSuccessDelegate success, IRESTRequestDelegates.OnRequestFailedDelegate failed, IRESTRequestDelegates.OnRequestCanceledDelegate canceled);
    void RequestDELETE(object pathValue, IDictionary headers, int flags, IRESTRequestDelegates.OnRequestSuccessDelegate success, IRESTRequestDelegates.OnRequestFailedDelegate failed, IRESTRequestDelegates.OnRequestCanceledDelegate canceled);

    void RequestDELETE(IRESTRequestDelegates.OnRequestSuccessDelegate success, IRESTRequestDelegates.OnRequestFailedDelegate failed, IRESTRequestDelegates.OnRequestCanceledDelegate canceled);
    void RequestDELETE(IDictionary headers, int flags, IRESTRequestDelegates.OnRequestSuccessDelegate success, IRESTRequestDelegates.OnRequestFailedDelegate failed, IRESTRequestDelegates.OnRequestCanceledDelegate canceled);
}
