/*
 * Builds RESTRequest objects from path and data values set beforehand. Those values persist across
 * builds until Reset clears them.
 */
using System.Collections;

internal class RESTRequestBuilder : IRESTRequestBuilder {
    #region Public fields
    public IDictionary PathValues { get; set; }
    public IDictionary DataValues { get; set; }
    #endregion

    public IRESTRequest Build(RESTProviderInfo info, string action) {
        // An unknown action yields null rather than an unready request.
        if (!info.HasCustomAction(action)) {
            return null;
        }

        IRESTRequest restRequest;

        if (this.PathValues != null) {
            restRequest = new RESTRequest(info, action, this.PathValues, null);
        } else {
            restRequest = new RESTRequest(info, action);
        }

        // Data values are set after construction, so they apply whichever constructor ran.
        if (this.DataValues != null) {
            restRequest.Params.DataValues = this.DataValues;
        }

        return restRequest;
    }

    public void Reset() {
        this.PathValues = null;
        this.DataValues = null;
    }
}
