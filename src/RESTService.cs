using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Security;

/// <summary>
/// Service that handles RESTful requests.
/// </summary>
class RESTService : UnityService<RESTService>
{
    private RESTRequestSender _defaultSender = new RESTRequestSender();
    private Dictionary<string, IRESTRequestSender> _customSenders = new Dictionary<string, IRESTRequestSender>();
    private ConnectionObserver _connectionObserver = new ConnectionObserver();
    private Queue<IRESTRequest> _connectPendingRequests = new Queue<IRESTRequest>();

    // -------------------------------------------------------------------
    // Constructors
    // -------------------------------------------------------------------
    public RESTService()
    {
        Providers = new Dictionary<string, RESTProviderInfo>();
        RequestBuilder = new RESTRequestBuilder();
        CertificateValidator = new RESTCertificateValidator();
        _connectionObserver.OnConnect += OnConnect;
        _connectionObserver.OnDisconnect += OnDisconnect;
    }

    // -------------------------------------------------------------------
    // Accessors
    // -------------------------------------------------------------------
    /// <summary>
    /// Returns the certificate validator needed to mask the fact that ssl certificates
    /// are considered invalid in Flash
    /// </summary>
    public RESTCertificateValidator CertificateValidator
    {
        get;
        private set;
    }

    /// <summary>
    /// Returns the default sender for sending Requests over http.
    /// </summary>
    public RESTRequestSender DefaultSender
    {
        get { return _defaultSender; }
    }

    /// <summary>
    /// Returns the object responsible of building requests from
    /// a Provider's XML file.
    /// </summary>
    public IRESTRequestBuilder RequestBuilder
    {
        get;
        set;
    }

    /// <summary>
    /// Returns the custom senders registry
    /// </summary>
    public Dictionary<string, IRESTRequestSender> Senders
    {
        get { return _customSenders; }
    }

    /// <summary>
    /// Returns a registry of all available Provider Informations the Service possesses at play time.
    /// </summary>
	public Dictionary<string, RESTProviderInfo> Providers
    {
        get;
        private set;
    }

    public override void Start()
    {
        InitDefaultHost();
		// ServerCertificateValidationCallback is process-wide. The validator is installed only
		// when no callback is set, so an existing one is left in place.
		if((System.Net.ServicePointManager.ServerCertificateValidationCallback) == null)
		{
        	System.Net.ServicePointManager.ServerCertificateValidationCallback += 
            	new RemoteCertificateValidationCallback(CertificateValidator.OnValidate);
		}
    }

    /// <summary>
    /// Resets the default host of the default sender to an empty (relative) host.
    /// </summary>
    private void InitDefaultHost()
    {
        DefaultSender.DefaultHost = string.Empty;
    }

    // -------------------------------------------------------------------
    // Action Calls Methods
    // -------------------------------------------------------------------
    /// <summary>
    /// First prepares the ServieRequest by building it with the parameters provided
    /// and sends it over to a RESTRequestSender.
    /// </summary>
    /// <param name="pinfo">The Action Provider to be used.</param>
    /// <param name="action">The name of the action as listed in the Action Provider's Xml definition file</param>
    public void Commit(RESTProviderInfo pinfo, string action)
    {
        Commit(pinfo, action, null, null);
    }
    /// <summary>
    /// First prepares the ServieRequest by building it with the parameters provided
    /// and sends it over to a RESTRequestSender.
    /// </summary>
    /// <param name="provider">The Action Provider to be used.</param>
    /// <param name="action">The name of the action as listed in the Action Provider's Xml definition file</param>
    /// <param name="pathValue">A dictionary of path values that will be added to the request.
    /// The type of the dictionary must at least be of IDictionary type</param>
    /// <param name="dataValues">A dictionary of data values that will be added to the request.
    /// The type of the dictionary must at least be of IDictionary type</param>
    public void Commit(RESTProviderInfo provider, string action, System.Collections.IDictionary pathValue, 
        System.Collections.IDictionary dataValues)
    {
        // Reset comes first so values from an earlier Commit do not leak into this build.
        RequestBuilder.Reset();
        RequestBuilder.DataValues = dataValues;
        RequestBuilder.PathValues = pathValue;

		// the "building" of the request
		IRESTRequest restRequest = RequestBuilder.Build(provider, action);
		// Build returns null for an action the provider lacks. The request is logged and dropped.
		if(restRequest == null)
        {
            RESTLogger.Out.Error("Provider has no action '" + action + "'.");
            return;
        }

        // the "commiting" of the request
		Commit(restRequest);
    }

	/// <summary>
	/// Commits a stand-alone REST au service.
	/// </summary>
	/// <param name="restRequest">The REST request.</param>
	public void Commit(IRESTRequest restRequest)
	{
	    // A flag-1 request is held while the last observed state is offline. That state is
	    // refreshed only by the Check call in Update.
	    if (restRequest.HasFlags(1) && !_connectionObserver.LastConnectionState)
	    {
	        _connectPendingRequests.Enqueue(restRequest);
	    }
	    else
	    {
	        SendRequest(restRequest);
	    }
    }

    // -------------------------------------------------------------------
    // Service Methods
    // -------------------------------------------------------------------
    /// <summary>
    /// Returns whether the service knows a Provider. The service only checks informations
    /// already known. The service doesn't do a request to the PHP side.
    /// All names are case sensitive.
    /// </summary>
    /// <param name="providerName">The name of the Provider to find informations about.</param>
    /// <returns>True if the service has loaded the provider properties</returns>
    public bool HasProvider(string providerName)
    {
        return Providers.ContainsKey(providerName);
    }

    /// <summary>
    /// Allows you to verify if the Service has loaded a given Sender
    /// </summary>
    /// <param name="senderName">The name of the Sender to find.</param>
    /// <returns>True if the service has found the Sender</returns>
    public bool HasSender(string senderName)
    {
        if (senderName == null)
            return false;
        return Senders.ContainsKey(senderName);
    }

    /// <summary>
    /// Retrieves a Provider information by name
    /// </summary>
    /// <param name="providerName">The name of the Provider to find informations about.</param>
    /// <returns>An Object containing the name of the Provider and the name of the actions it handles or null if the service has not loaded the provider
    /// properties</returns>
    public RESTProviderInfo GetProvider(string providerName)
    {
        if (!HasProvider(providerName))
            return null;
        return Providers[providerName];
    }

    /// <summary>
    /// Returns the Sender
    /// </summary>
    /// <param name="senderName">The name of the Sender to find
    /// informations about. Null is returned if the Service doesn't know about this Sender. Use HasSender to know if the Service has loaded the Sender.</param>
    /// <returns>An Object containing the sender informations or null if the service has not found the Sender</returns>
    public IRESTRequestSender GetSender(string senderName)
    {
        if (HasSender(senderName))
            return Senders[senderName];
        return null;
    }

    /// <summary>
    /// Sets a custom Sender instance
    /// </summary>
    /// <param name="sender">The Sender instance to register</param>
    [Obsolete("Use 'AddSender' instead.")]
    public void SetSender(IRESTRequestSender sender)
    {
        // The indexer adds a missing key or replaces an existing one.
        Senders[sender.Name] = sender; // no need to check, => New or Replace set operator.
    }

    /// <summary>
    /// Adds a new custom Sender
    /// </summary>
    /// <param name="sender">The Sender instance to register</param>
    public void AddSender(IRESTRequestSender sender)
    {
        // Same effect as the indexer. sender.Name must not be null, or Dictionary.Add throws.
        if (HasSender(sender.Name))
            Senders[sender.Name] = sender;
        else
            Senders.Add(sender.Name, sender);
    }

    /// <summary>
    /// Deletes a custom Sender. The 'Default Sender' can't be deleted.
    /// </summary>
    /// <param name="senderName">The name of the Sender</param>
    public void RemoveSender(string senderName)
    {
        // DefaultSender is not stored in Senders, so it can never be removed here.
        if (HasSender(senderName))
            Senders.Remove(senderName);
    }

    // -------------------------------------------------------------------
    // Monobehaviour-like Methods
    // -------------------------------------------------------------------
    /// <summary>
    /// Checks the network status
    /// </summary>
    public override void Update() 
    { 
        _connectionObserver.Check();

        // Since a stand alone service request can be sent by a null (custom)
        // sender, we must update all defined senders
        DefaultSender.Update();

        // Null entries in the registry are skipped.
        foreach (IRESTRequestSender sender in Senders.Values)
        {
            if (sender != null)
                sender.Update();
        }
    }

    // -------------------------------------------------------------------
    // Privates
    // -------------------------------------------------------------------
    /// <summary>
    /// Sends the request to the sender identified by the senderName.
    /// </summary>
    /// <param name="senderName"></param>
    private void SendRequest(string senderName, IRESTRequest request)
    {
        // An unknown or null name falls back to DefaultSender.
        IRESTRequestSender sender = RetrieveSender(senderName);
        sender.SendRequest(request);
    }

    /// <summary>
    /// Never returns null, because DefaultSender is the fallback.
    /// </summary>
    public IRESTRequestSender RetrieveSender(string senderName)
    {
        IRESTRequestSender sender = GetSender(senderName);
        if (sender == null)
            sender = DefaultSender;
        return sender;
    }


    /// <summary>
    /// Find the appropriate sender from the request provider and sends the request.
    /// </summary>
    /// <param name="restRequest"></param>
    private void SendRequest(IRESTRequest restRequest)
    {
        // The handler is attached before sending so the first state change is observed.
        restRequest.Progress.OnChanged += OnRequestProgressChanged;
        // A missing or unknown PreferedSender falls back to DefaultSender.
        IRESTRequestSender sender = GetSender(restRequest.Provider.PreferedSender);
		if(sender == null)
			sender = DefaultSender;
		// The sender's SendRequest runs as a coroutine owned by this service.
		StartCoroutine(sender.SendRequest(restRequest));
    }

    /// <summary>
    /// Sends at most one queued request per call, whereas SendOnConnectRequests drains the whole
    /// queue.
    /// </summary>
    private void SendPendingRequest()
    {
        if (_connectPendingRequests.Count > 0)
        {
            IRESTRequest restRequest = _connectPendingRequests.Dequeue();

            SendRequest(restRequest);
        }
    }

    private void SendOnConnectRequests()
    {
        // Drains the queue in first-in, first-out order.
        while (_connectPendingRequests.Count > 0)
        {
            SendRequest(_connectPendingRequests.Dequeue());
        }
    }

    void OnConnect()
    {
        SendOnConnectRequests();
    }

    void OnDisconnect()
    {
    }

    void OnRequestProgressChanged(RESTRequestProgress newState, RESTRequestProgress oldState, RESTRequestProgress.Changes changeType)
    {
        RESTRequestProgress.States state = newState.State;
        IRESTRequest request = newState.Request;

        if (state == RESTRequestProgress.States.Completed)
        {
        }
        else if (state == RESTRequestProgress.States.Failed || state == RESTRequestProgress.States.Error)
        {
            RESTRequestProgress.Details d = newState.Detail;
            RESTLogger.Out.Error("(RESTService) : REST Request " + request.Url + " Failed. Details : " + d.ToString());

            // Only Offline failures of flag-1 requests that can still retry are queued again.
            // Their retry count rises and they are reset first. All other failures are not retried
            // here.
            if (d == RESTRequestProgress.Details.Offline)
            {
                bool needsNetwork = request.HasFlags(1);
                if (needsNetwork && request.CanRetry)
                {
                    request.RetryCount++;
                    request.ResetForRetry();
                    _connectPendingRequests.Enqueue(newState.Request);
                }
            }
            else if (d == RESTRequestProgress.Details.Unreachable)
            {

            }
        }

        // Every change other than a detail-only change runs ProcessResponse, including Failed and
        // Error, and including a request just queued for retry.
        if (changeType != RESTRequestProgress.Changes.Detail)
        {
            request.ProcessResponse();
        }
    }
}
