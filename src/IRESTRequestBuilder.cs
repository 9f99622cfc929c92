/*
 * Builds an IRESTRequest for a provider action from stored path and data values.
 */
using System.Collections;

internal interface IRESTRequestBuilder {
    IDictionary PathValues { get; set; }
    IDictionary DataValues { get; set; }

    IRESTRequest Build(RESTProviderInfo info, string action);
    void Reset();
}
