using System.Collections;

/// <summary>
/// Represents a contained set of parameters which can be passed to a <see cref="IRESTRequest" /> as it's value set.
/// </summary>
public class RESTRequestParams {
    /// <summary>
    /// Initializes a new instance of the <see cref="RESTRequestParams" /> class.
    /// </summary>
    public RESTRequestParams() { }

    /// <summary>
    /// Initializes a new instance of the <see cref="RESTRequestParams" /> class.
    /// </summary>
    /// <param name="pathValues">Path values.</param>
    /// <param name="dataValues">Data values.</param>
    public RESTRequestParams(IDictionary pathValues, IDictionary dataValues) {
        this.PathValues = pathValues;
        this.DataValues = dataValues;
    }

    /// <summary>
    /// <para>Gets and sets the data values which accompanies the REST action in it's request URL.</para>
    /// <para>It is added to the path by <see cref="RESTProviderInfo.GetActionPath"/></para>
    /// </summary>
    /// <value></value>
    public IDictionary PathValues { get; set; }

    /// <summary>
    /// <para>Gets and sets the data values of the REST action.</para>
    /// <para>The actual data appended to the HTTP request is got via <see cref="RESTProviderInfo.Instruction.GenerateData"/> and uses the provided DataValues as blueprint data.</para>
    /// </summary>
    /// <value></value>
    public IDictionary DataValues { get; set; }
}
