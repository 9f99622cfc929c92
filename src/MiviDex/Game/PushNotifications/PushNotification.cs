/*
 * Two request types used by PNServer that add a subscription event to a REST request. Each
 * overrides Completed, lets the base class run first, then raises its own OnSubscribed with itself
 * as sender. PNBaseSubscriptionRequest carries the device subscription, and PNServer listens to it
 * to set IsSubscribed and store the response. PNSubscribeEventRequest also carries the event name,
 * which PNServer records when the request completes.
 */
namespace MiviDex.Game.PushNotifications {
    public class PNBaseSubscriptionRequest : RESTRequest {
        public delegate void OnSubscriptionEventHandler(PNBaseSubscriptionRequest sender);

        public event OnSubscriptionEventHandler OnSubscribed;

        /// <summary>
        /// Passes urlParams as path data and null as the body.
        /// </summary>
        public PNBaseSubscriptionRequest(RESTProviderInfo _pinfo, string action, System.Collections.IDictionary urlParams) : base(_pinfo, action, urlParams, null) {
        }

        public PNBaseSubscriptionRequest(RESTProviderInfo _pinfo, string action, System.Collections.IDictionary urlParams, System.Collections.IDictionary bodyData) : base(_pinfo, action, urlParams, bodyData) {
        }

        public PNBaseSubscriptionRequest(RESTProviderInfo _pinfo, string action, RESTRequestParams parameters) : base(_pinfo, action, parameters) {
        }

        /// <summary>
        /// Runs the base completion first, then raises OnSubscribed. Only a completed request
        /// raises it; a failure or cancellation does not.
        /// </summary>
        protected override void Completed() {
            base.Completed();
            NotifyOnRegistered();
        }

        /// <summary>
        /// Public, so it can also be called directly; each call notifies the current subscribers
        /// again.
        /// </summary>
        public void NotifyOnRegistered() {
            if (this.OnSubscribed != null) {
                this.OnSubscribed(this);
            }
        }
    }

    public class PNSubscribeEventRequest : RESTRequest {
        public delegate void OnSubscribedEventHandler(PNSubscribeEventRequest sender);

        public event OnSubscribedEventHandler OnSubscribed;

        public PNSubscribeEventRequest(RESTProviderInfo _pinfo, string action, System.Collections.IDictionary urlParams, string eventName) : base(_pinfo, action, urlParams, null) {
            this.EventName = eventName;
        }

        public PNSubscribeEventRequest(RESTProviderInfo _pinfo, string action, System.Collections.IDictionary urlParams, System.Collections.IDictionary bodyData, string eventName) : base(_pinfo, action, urlParams, bodyData) {
            this.EventName = eventName;
        }

        /// <summary>
        /// EventName is stored only so completion handlers can tell which event this request
        /// subscribed to.
        /// </summary>
        public PNSubscribeEventRequest(RESTProviderInfo _pinfo, string action, RESTRequestParams parameters, string eventName) : base(_pinfo, action, parameters) {
            this.EventName = eventName;
        }
        public string EventName { get; private set; }
        /// <summary>
        /// Same ordering as the base subscription request: the base completion runs first, then
        /// OnSubscribed lets PNServer add EventName to its subscribed set.
        /// </summary>
        protected override void Completed() {
            base.Completed();
            NotifyOnSubscribed();
        }

        public void NotifyOnSubscribed() {
            if (this.OnSubscribed != null) {
                this.OnSubscribed(this);
            }
        }
    }
}
