/*
 * Talks to one REST provider on behalf of push notifications. It registers the device token,
 * subscribes to named events, sets the server badge and sends arbitrary provider actions, each as
 * a request committed to the shared RESTService. Subscribe builds a subscription request and
 * blocks repeats while IsSubscribing is true. When that request completes, OnSubscribeCompleted
 * sets IsSubscribed, keeps the response body and raises OnSubscribed. SubscribeToEvent does
 * nothing until Response is set, and each completed event request adds its name to
 * _subscribedEvents. An optional DataHandler can rewrite the parameters of any action, and
 * returning null cancels that request; it also receives completion, failure and cancel callbacks
 * for every request built here.
 */
namespace MiviDex.Game.PushNotifications {
    public class PNServer {
        public delegate void OnSubscribeEventHandler(System.Collections.IDictionary data);

        public const string kActionSubscribeToEvent = "SubscribeToEvent";
        public const string kActionUpdateSubscription = "UpdateSubscription";
        public const string kActionResetBadges = "ResetBadges";
        public const string kActionSubscribe = "Subscribe";
        public const string kActionUnsubscribe = "Unsubscribe";
        public const string kCommonKeyBadge = "badge";
        public const string kCommonKeyEvent = "event";
        public const string kCommonKeyID = "id";
        public const string kCommonKeyDeviceToken = "deviceToken";

        /// <summary>
        /// Names of events whose subscription request completed. It is filled by
        /// OnSubscridedToEvent and emptied by Reset.
        /// </summary>
        public System.Collections.Generic.HashSet<string> _subscribedEvents = new System.Collections.Generic.HashSet<string>();
        public event OnSubscribeEventHandler OnSubscribed;
        /// <summary>
        /// True from the moment Subscribe starts building a request until that request completes,
        /// fails or is canceled. While true, further Subscribe calls do nothing.
        /// </summary>
        public bool IsSubscribing { get; private set; }
        public bool IsSubscribed { get; private set; }
        /// <summary>
        /// Holds the dictionary body of the subscription response. Reset clears its entries without
        /// setting it back to null, so the null check in SubscribeToEvent still passes after a
        /// Reset.
        /// </summary>
        public System.Collections.IDictionary Response { get; private set; }
        public RESTProviderInfo Provider { get; private set; }
        public IPNDataHandler DataHandler { get; set; }

        public PNServer(RESTProviderInfo provider) {
            this.Provider = provider;
        }

        /// <summary>
        /// Uses DeviceTokenConverter's Unicode mode. PNService.ConvertToken uses the converter's
        /// default mode for Factory.DeviceToken, so the two strings are produced differently.
        /// </summary>
        private string ConvertToken(byte[] token) {
            DeviceTokenConverter converter = new DeviceTokenConverter(DeviceTokenConverter.Mode.Unicode);
            return converter.Convert(token);
        }

        /// <summary>
        /// Reset must come first: it clears IsSubscribed, which would otherwise make Subscribe
        /// return at once. Subscribe is still skipped if an earlier subscription request is in
        /// flight.
        /// </summary>
        public void Resubscribe(byte[] deviceToken) {
            Reset();
            if (DataHandler != null) { DataHandler.OnResubscribe(this); }
            Subscribe(deviceToken);
        }

        /// <summary>
        /// DataHandler.OnReset is called before any state is cleared, so the handler still sees the
        /// old Response and subscribed events.
        /// </summary>
        public void Reset() {
            if (DataHandler != null) { DataHandler.OnReset(this); }
            IsSubscribed = false;
            if (Response != null) { Response.Clear(); }
            _subscribedEvents.Clear();
        }

        /// <summary>
        /// Does nothing when already subscribed or subscribing. A null or empty token logs an
        /// error, plus the facade's registration error when one exists, and sends no request.
        /// </summary>
        public void Subscribe(byte[] deviceToken) {
            if (IsSubscribed == false && IsSubscribing == false) {

                if (deviceToken != null && deviceToken.Length > 0) {
                    string tokenString = ConvertToken(deviceToken);
                    // IsSubscribing is set before the request is built. If
                    // CreateSubscriptionRequest returns null, no handler is attached to clear it,
                    // so it is cleared here.
                    IsSubscribing = true;
                    IRESTRequest request = CreateSubscriptionRequest(tokenString);
                    if (request != null) {
                        UnityService<RESTService>.Instance.Commit(request);
                    }
                    else {
                        IsSubscribing = false;
                    }
                }
                else {
                    PNLogger.Out.Error("Could not subscribe : Token not found!");
                    if (NotificationServicesFacade.RegistrationError != null && NotificationServicesFacade.RegistrationError.Length > 0) {
                        PNLogger.Out.Error("NotificationServices : device subscription Error : " + NotificationServicesFacade.RegistrationError);
                    }
                }
            }
        }

        public void SetBadgeCount(int badgeValue) {
            SetBadgeCount(badgeValue, null);
        }

        /// <summary>
        /// Looks up the ResetBadges instruction and uses its "badge" bind entry to place the value
        /// in the path data, the body data, or both. Example: with PathSelector "count", badgeValue
        /// 5 and customPathData null, a new dictionary {"count": 5} is built and sent. A
        /// caller-supplied dictionary is written into directly, not copied. A missing instruction
        /// sends nothing and logs nothing here.
        /// </summary>
        public void SetBadgeCount(int badgeValue, System.Collections.Generic.Dictionary<string, object> customPathData) {
            string action = kActionResetBadges;
            RESTProviderInfo.Instruction instruction = Provider.GetInstruction(action);
            if (instruction != null) {
                RESTBindTableEntry entry = instruction.BindTable.Get(kCommonKeyBadge);
                System.Collections.IDictionary pathData = customPathData;
                System.Collections.IDictionary data = null;
                if (entry.HasPathSelector == true) {
                    if (pathData == null) {
                        pathData = new System.Collections.Generic.Dictionary<string, object>();
                    }
                    string path = (string)entry.PathSelector;
                    if (pathData.Contains(path)) {
                        pathData[path] = badgeValue;
                    }
                    else {
                        pathData.Add(path, badgeValue);
                    }
                }
                if (entry.HasDataSelector == true) {
                    // The body starts from a fresh GenerateData() each time, so no body from an
                    // earlier call is reused.
                    data = instruction.GenerateData();
                    entry.DataSelector.Set(data, badgeValue);
                }
                SendData(action, pathData, data);
            }
        }

        public void SubscribeToEvent(string eventName) {
            SubscribeToEvent(eventName, null, null);
        }

        /// <summary>
        /// Returns silently until a subscription response has been stored. Custom dictionaries are
        /// cloned shallowly, so the event key written in by SetBoundValue does not change the
        /// caller's dictionaries, although values they hold are shared.
        /// </summary>
        public void SubscribeToEvent(string eventName, System.Collections.IDictionary customPathData, System.Collections.IDictionary customBodyData) {
            if (Response == null) { return; }

            string action = kActionSubscribeToEvent;
            System.Collections.IDictionary paramPathData = null;
            if (customPathData == null) { paramPathData = new System.Collections.Generic.Dictionary<string, object>(); }
            else { paramPathData = CloneDictionary(customPathData); }

            System.Collections.IDictionary paramBodyData = null;
            if (customBodyData == null) { paramBodyData = new System.Collections.Generic.Dictionary<string, object>(); }
            else { paramBodyData = CloneDictionary(customBodyData); }
            // Places eventName under the instruction's "event" bind entry. paramBodyData may be
            // replaced with the dictionary built from the instruction's data.
            SetBoundValue(action, kCommonKeyEvent, eventName, ref paramPathData, ref paramBodyData);

            RESTRequestParams parameters = new RESTRequestParams(paramPathData, paramBodyData);

            //Modify the request params if the data handler is defined
            if (DataHandler != null && DataHandler.ShouldGenerateParameters(this, action)) {
                parameters = DataHandler.GenerateParameters(this, action, parameters);
            }
            // A null result from the data handler cancels the event subscription; it is logged and
            // no request is created.
            if (parameters == null) {
                PNLogger.Out.Error("PNServer : Request aborted for event subscription. action : " + action + " event : " + eventName);
                return;
            }

            // Listeners are attached before Commit so they are in place when the request finishes.
            // ListenRequest forwards outcomes to the DataHandler, and ListenSubscribeEventRequest
            // records the event name on success.
            PNSubscribeEventRequest request = new PNSubscribeEventRequest(Provider, action, parameters, eventName);
            ListenRequest(request);
            ListenSubscribeEventRequest(request);
            UnityService<RESTService>.Instance.Commit(request);
        }

        public bool IsSubscribedToEvent(string eventName) {
            return _subscribedEvents.Contains(eventName);
        }

        /// <summary>
        /// Writes value into the path and/or body data according to the bind entry for commonKey.
        /// It returns with both arguments unchanged when the instruction or the entry is missing.
        /// When the path selector is used, an existing key is overwritten and a new key is added;
        /// the caller's pathValue dictionary is modified in place. For the body, dataValue is
        /// replaced by the dictionary that GenerateData(dataValue) returns, once the selector has
        /// set the value in it.
        /// </summary>
        protected void SetBoundValue(string action, string commonKey, object value, ref System.Collections.IDictionary pathValue, ref System.Collections.IDictionary dataValue) {
            RESTProviderInfo.Instruction instruction = Provider.GetInstruction(action);
            if (instruction != null) {
                RESTBindTableEntry entry = instruction.BindTable.Get(commonKey);
                if (entry == null) { return; }

                System.Collections.IDictionary pathData = pathValue;
                System.Collections.IDictionary data = null;
                if (entry.HasPathSelector == true) {
                    if (pathData == null) {
                        pathData = new System.Collections.Generic.Dictionary<string, object>();
                    }
                    // The path selector is cast to string, so the path key is a string even though
                    // the dictionary accepts any key.
                    string path = (string)entry.PathSelector;
                    if (pathData.Contains(path)) {
                        pathData[path] = value;
                    }
                    else {
                        pathData.Add(path, value);
                    }
                }
                if (entry.HasDataSelector == true) {
                    //If a data was already prepared, then add upon it.
                    data = instruction.GenerateData(dataValue);
                    entry.DataSelector.Set(data, value);
                    dataValue = data;
                }
            }
        }

        public void Send(string action) {
            SendData(action, null, null);
        }

        public void Send(string action, System.Collections.IDictionary pathData) {
            SendData(action, pathData, null);
        }

        public void SendData(string action, System.Collections.IDictionary dataValues) {
            SendData(action, null, dataValues);
        }

        /// <summary>
        /// Logs when the provider has no instruction for the action. A null request, caused by the
        /// data handler cancelling, is dropped without a further log.
        /// </summary>
        public void SendData(string action, System.Collections.IDictionary pathData, System.Collections.IDictionary data) {
            RESTProviderInfo.Instruction instruction = Provider.GetInstruction(action);
            if (instruction != null) {
                IRESTRequest request = CreateRESTRequest(action, pathData, data);
                if (request != null) {
                    UnityService<RESTService>.Instance.Commit(request);
                }
            }
            else {
                PNLogger.Out.Error("Error: Instruction '" + action + "' not found for " + Provider.Name);
            }
        }

        /// <summary>
        /// Same flow as the three-argument SendData, except that onCompleteCB is added to the
        /// request's OnCompleted. When the instruction is missing it returns without logging.
        /// </summary>
        public void SendData(string action, System.Collections.IDictionary pathData, System.Collections.IDictionary data, IRESTRequestDelegates.OnCompletedEventHandler onCompleteCB) {
            RESTProviderInfo.Instruction instruction = Provider.GetInstruction(action);
            if (instruction != null) {
                IRESTRequest request = CreateRESTRequest(action, pathData, data);
                if (request == null) { return; }
                if (onCompleteCB != null) {
                    request.OnCompleted += onCompleteCB;
                }
                UnityService<RESTService>.Instance.Commit(request);
            }
        }

        /// <summary>
        /// Wraps the path and body values in RESTRequestParams and lets the DataHandler rewrite
        /// them when it opts in for this action. It returns null when the rewrite yields null.
        /// Every request it returns already has the generic DataHandler listeners attached.
        /// </summary>
        private IRESTRequest CreateRESTRequest(string action, System.Collections.IDictionary pathValues, System.Collections.IDictionary bodyValues) {
            RESTRequestParams parameters = new RESTRequestParams(pathValues, bodyValues);
            if (DataHandler != null && DataHandler.ShouldGenerateParameters(this, action)) {
                parameters = DataHandler.GenerateParameters(this, action, parameters);
            }
            if (parameters == null) {
                PNLogger.Out.Error("PNServer : Request aborted for RESTRequest. action : " + action);
                return null;
            }
            RESTRequest request = new RESTRequest(Provider, action, parameters);
            ListenRequest(request);
            return request;
        }

        /// <summary>
        /// The token is placed twice: in the path data under "deviceToken" and in the body under
        /// "token". DataHandler may replace both before the request is built.
        /// </summary>
        private IRESTRequest CreateSubscriptionRequest(string token) {
            RESTRequestParams parameters = new RESTRequestParams();
            System.Collections.Generic.Dictionary<string, object> urlValues = new System.Collections.Generic.Dictionary<string, object>();
            System.Collections.Generic.Dictionary<string, object> bodyValues = new System.Collections.Generic.Dictionary<string, object>();
            urlValues.Add(kCommonKeyDeviceToken, token);
            bodyValues.Add("token", token);
            parameters.PathValues = urlValues;
            parameters.DataValues = bodyValues;
            string action = kActionSubscribe;

            if (DataHandler != null && DataHandler.ShouldGenerateParameters(this, action)) {
                parameters = DataHandler.GenerateParameters(this, action, parameters);
            }
            if (parameters == null) {
                PNLogger.Out.Error("PNServer : Request aborted for main subscription.");
                return null;
            }

            // Three listener sets are attached: the generic DataHandler forwarding, the
            // IsSubscribing reset for each outcome, and OnSubscribed, which leads to
            // OnSubscribeCompleted.
            PNBaseSubscriptionRequest request = new PNBaseSubscriptionRequest(Provider, action, parameters);
            ListenRequest(request);
            ListenSubscribeRequest(request);
            request.OnSubscribed += OnSubscribeCompleted;
            return request;
        }

        private void FillRequest(IRESTRequest request, System.Collections.IDictionary bodyData) {
            if (bodyData != null) {
                request.Params.DataValues = bodyData;
            }
        }

        /// <summary>
        /// Each lambda forwards to a virtual method, so subclasses that override
        /// OnRequestCompleted, OnRequestFailed or OnRequestCanceled change the behaviour for every
        /// request built by this class.
        /// </summary>
        private void ListenRequest(IRESTRequest request) {
            request.OnCompleted += (IRESTRequest req) => {
                OnRequestCompleted(req);
            };
            request.OnFailed += (IRESTRequest req) => {
                OnRequestFailed(req);
            };
            request.OnCanceled += (IRESTRequest req) => {
                OnRequestCanceled(req);
            };
        }

        private void ListenSubscribeRequest(IRESTRequest request) {
            request.OnCompleted += OnSubscribeRequestCompleted;
            request.OnFailed += OnSubscribeRequestFailed;
            request.OnCanceled += OnSubscribeRequestCanceled;
        }

        private void ListenSubscribeEventRequest(PNSubscribeEventRequest request) {
            request.OnSubscribed += OnSubscridedToEvent;
            request.OnCompleted += OnSubscribeEventRequestCompleted;
            request.OnFailed += OnSubscribeEventRequestFailed;
            request.OnCanceled += OnSubscribeEventRequestCanceled;
        }

        /// <summary>
        /// Only the first completion counts; later ones are ignored while IsSubscribed stays true.
        /// Response is replaced only when the body is a dictionary. Otherwise the earlier value,
        /// possibly null, is kept and passed to OnSubscribed, and a null Response keeps
        /// SubscribeToEvent returning early.
        /// </summary>
        protected virtual void OnSubscribeCompleted(PNBaseSubscriptionRequest request) {
            if (IsSubscribed == false) {
                IsSubscribed = true;
                if (request.ResponseBody is System.Collections.IDictionary) {
                    Response = request.ResponseBody as System.Collections.IDictionary;
                }
                NotifyOnSubscribed(Response);
            }
        }

        private void NotifyOnSubscribed(System.Collections.IDictionary data) {
            if (OnSubscribed != null) {
                OnSubscribed(data);
            }
        }

        /// <summary>
        /// Records the event name once per name; repeat subscriptions to the same event leave the
        /// set unchanged.
        /// </summary>
        protected virtual void OnSubscridedToEvent(PNSubscribeEventRequest request) {
            if (_subscribedEvents.Contains(request.EventName) == false) {
                _subscribedEvents.Add(request.EventName);
            }
        }

        /// <summary>
        /// Completion, failure and cancellation all clear IsSubscribing, so a later Subscribe can
        /// try again whatever the outcome.
        /// </summary>
        protected virtual void OnSubscribeRequestCompleted(IRESTRequest request) {
            IsSubscribing = false;
        }

        protected virtual void OnSubscribeRequestFailed(IRESTRequest request) {
            IsSubscribing = false;
        }

        protected virtual void OnSubscribeRequestCanceled(IRESTRequest request) {
            IsSubscribing = false;
        }

        /// <summary>
        /// These event-request hooks are empty here and exist to be overridden; the event name is
        /// recorded separately through OnSubscribed.
        /// </summary>
        protected virtual void OnSubscribeEventRequestCompleted(IRESTRequest request) {
        }

        protected virtual void OnSubscribeEventRequestFailed(IRESTRequest request) {
        }

        protected virtual void OnSubscribeEventRequestCanceled(IRESTRequest request) {
        }

        protected virtual void OnRequestCompleted(IRESTRequest request) {
            if (DataHandler != null) {
                DataHandler.OnRequestCompleted(this, request);
            }
        }

        /// <summary>
        /// After notifying the DataHandler, it logs the response body as JSON when it is a
        /// dictionary, or a fixed message when the body is null. Bodies of other types are not
        /// logged.
        /// </summary>
        protected virtual void OnRequestFailed(IRESTRequest request) {
            if (DataHandler != null) {
                DataHandler.OnRequestFailed(this, request);
            }

            object responseBody = request.ResponseBody;
            if (responseBody == null) {
                PNLogger.Out.Error("Not content sent with error.");
            }
            else if (responseBody is System.Collections.IDictionary) {
                PNLogger.Out.Error("BODY : " + MiniJSON.Json.Serialize(responseBody));
            }
        }

        protected virtual void OnRequestCanceled(IRESTRequest request) {
            if (DataHandler != null) {
                DataHandler.OnRequestCanceled(this, request);
            }
        }

        /// <summary>
        /// Makes a shallow copy into a Dictionary&lt;object, object&gt;. Keys and values are shared
        /// with the original, and null input returns null.
        /// </summary>
        private System.Collections.IDictionary CloneDictionary(System.Collections.IDictionary original) {
            if (original == null) { return null; }
            System.Collections.Generic.Dictionary<object, object> cloned = new System.Collections.Generic.Dictionary<object, object>();
            foreach (System.Collections.DictionaryEntry item in original) {
                cloned.Add(item.Key, item.Value);
            }
            return cloned;
        }
    }
}
