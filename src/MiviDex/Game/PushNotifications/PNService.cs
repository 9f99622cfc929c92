/*
 * A Unity service that manages push notifications for the app. It registers with the platform,
 * keeps one PNServer per provider name and uses the default one for subscription and badge
 * updates, and runs a PNCollector to dispatch received notifications. Init marks the service ready
 * and can optionally register first. After that, Update polls each frame: it checks the connection
 * observer and the collector. On the first frame a non-empty device token appears, it caches the
 * token, gives it to the provider factory, raises OnDeviceTokenReceived and subscribes the default
 * server. Whether to register is a flag stored in PlayerPrefs.
 */
namespace MiviDex.Game.PushNotifications {
    public class PNService : UnityService<PNService> {
        private const string kKeyShouldRegister = "ShouldRegisterForNotifications";

        public delegate void OnDeviceTokenReceivedEventHandler(byte[] deviceToken);

        public delegate void OnRegisterEventHandler(bool isRegistered);

        /// <summary>
        /// Holds the first non-empty token returned by the facade. GetToken stops querying the
        /// facade once this is set.
        /// </summary>
        private byte[] _cachedDeviceID;

        /// <summary>
        /// Set once in Update when a valid token first appears, which makes the token handling
        /// there run only one time.
        /// </summary>
        private bool _tokenRetreived = false;

        private bool _initialized = false;

        private ConnectionObserver _connectionObserver = new ConnectionObserver();

        private PNCollector _collector = new PNCollector();

        public PNService() {
            // Default provider name, used by DefaultServer and DefaultProvider until
            // SetDefaultProvider or an Init overload that takes an api changes it.
            this.ProviderAPI = "SELLARIAServer";
            this.Servers = new System.Collections.Generic.Dictionary<string, PNServer>();
            // OnConnect runs when the observer raises its event; the observer is polled by Check
            // in every Update.
            this._connectionObserver.OnConnect += OnConnect;
            this.Factory = new RESTProviderInfoFactory();
        }

        public event OnDeviceTokenReceivedEventHandler OnDeviceTokenReceived;
        public event OnRegisterEventHandler OnRegister;

        public ConnectionObserver ConnectionObserver {
            get {
                return this._connectionObserver;
            }
        }

        public bool IsInit {
            get {
                return this._initialized;
            }
        }

        public bool IsRegistered {
            get {
                // Requires both that Update has already handled the token and that a non-empty
                // token is still available.
                return this._tokenRetreived && IsDeviceTokenValid();
            }
        }

        public bool ShouldRegisterOnConnect { get; set; }

        public PNCollector Collector {
            get {
                return this._collector;
            }
        }

        public bool IsSubscribed {
            get {
                if (DefaultServer != null) {
                    return DefaultServer.IsSubscribed;
                }
                return false;
            }
        }

        public bool ShouldRegisterForNotifications {
            get {
                // A value stored earlier in PlayerPrefs wins. If none is stored, the result
                // follows the platform's acceptance of remote notifications.
                return UnityEngine.PlayerPrefs.GetInt(kKeyShouldRegister, NotificationServicesFacade.HasAcceptedRemoteNotifications() ? 1 : 0) == 1;
            }
            set {
                UnityEngine.PlayerPrefs.SetInt(kKeyShouldRegister, value == true ? 1 : 0);
            }
        }

        public System.Collections.Generic.Dictionary<string, object> RegisterData { get; private set; }
        public System.Collections.Generic.Dictionary<string, PNServer> Servers { get; private set; }

        public RESTProviderInfo DefaultProvider {
            get {
                return GetCurrentProvider();
            }
        }

        public PNServer DefaultServer {
            get {
                return GetDefaultServer();
            }
        }

        public string ProviderAPI { get; private set; }
        public RESTProviderInfoFactory Factory { get; private set; }
        /// <summary>
        /// Gates notification collection in Start and Update. Start always turns it on, and
        /// StopCollecting is the only way to turn it off.
        /// </summary>
        private bool IsCollecting { get; set; }

        public void SetDefaultProvider(string api) {
            this.ProviderAPI = api;
        }

        private void OnConnect() {
            // Re-attempts registration when a connection appears, but only after Init, only while
            // not registered, and only when ShouldRegisterOnConnect is set.
            if (_initialized && !IsRegistered && ShouldRegisterOnConnect) {
                Register();
            }
        }

        private RESTProviderInfo GetCurrentProvider() {
            return UnityService<RESTService>.Instance.GetProvider(this.ProviderAPI);
        }

        public PNServer GetDefaultServer() {
            return GetServer(this.ProviderAPI);
        }

        /// <summary>
        /// Same as GetServer: returns the existing server when one is cached instead of creating a
        /// new one.
        /// </summary>
        public PNServer CreateServer(string providerName) {
            return GetServer(providerName);
        }

        /// <summary>
        /// Returns the cached server for the name, otherwise builds one. The provider comes from
        /// RESTService, or from Factory.Build when RESTService has none. It returns null without
        /// caching when neither yields a provider, so a later call tries again. Example: the first
        /// GetServer("A") with RESTService knowing "A" creates and caches a server, and the second
        /// call returns that same instance.
        /// </summary>
        public PNServer GetServer(string providerName) {
            if (this.Servers.ContainsKey(providerName) == false) {
                RESTProviderInfo provider = UnityService<RESTService>.Instance.GetProvider(providerName);
                if (provider == null) {
                    provider = this.Factory.Build(providerName);
                    if (provider == null) {
                        return null;
                    }
                }
                PNServer server = new PNServer(provider);
                this.Servers.Add(providerName, server);
                return server;
            }
            else {
                return this.Servers[providerName];
            }
        }

        public void Init() {
            Init(false);
        }

        /// <summary>
        /// Register runs before _initialized is set, so the OnConnect retry and the token handling
        /// in Update only start after this call returns.
        /// </summary>
        public void Init(bool doRegister) {
            if (doRegister) {
                Register();
            }
            this._initialized = true;
        }

        public void Init(string api) {
            SetDefaultProvider(api);
            Init(false);
        }

        public void Init(string api, bool doRegister) {
            SetDefaultProvider(api);
            Init(doRegister);
            // Only this overload also starts GoogleCloudMessageService's push notifications.
            SA_Singleton<GoogleCloudMessageService>.instance.InitPushNotifications();
        }

        /// <summary>
        /// StartCollecting runs first, so the collector check below always runs on Start. Pending
        /// notifications are dispatched, then all notifications are cleared and the device badge is
        /// reset even if none were found. The server badge is reset to 0 only when the default
        /// server is subscribed.
        /// </summary>
        public override void Start() {
            base.Start();
            StartCollecting();
            if (IsCollecting) {
                this._collector.Check();
                this._collector.ClearAllNotifications();
                this._collector.ResetBadges();
            }
            if (DefaultServer != null && DefaultServer.IsSubscribed) {
                ResetBadgesInServer();
            }
        }

        public override void OnApplicationUnpause() {
            base.OnApplicationUnpause();
            if (DefaultServer != null && DefaultServer.IsSubscribed) {
                ResetBadgesInServer();
            }
        }

        /// <summary>
        /// The connection and collector checks run before the initialization check, so they work
        /// even before Init. A pass that collected anything resets the server badge to 0.
        /// </summary>
        public override void Update() {
            base.Update();
            this._connectionObserver.Check();
            if (IsCollecting) {
                bool alert = this._collector.Check();
                if (alert) {
                    ResetBadgesInServer();
                }
            }

            if (!_initialized) {
                return;
            }
            // The first frame with a valid token hands it to the factory in the converter's
            // default mode, raises OnDeviceTokenReceived and subscribes the default server.
            // Because _tokenRetreived stays true, this never runs again in this instance.
            if (_tokenRetreived == false && IsDeviceTokenValid()) {
                Factory.DeviceToken = ConvertToken(GetToken());
                _tokenRetreived = true;
                NotifyTokenReceived();
                RegisterDevice(GetToken());
            }
        }

        public void StartCollecting() {
            this.IsCollecting = true;
        }

        public void StopCollecting() {
            this.IsCollecting = false;
        }

        /// <summary>
        /// Does nothing unless ShouldRegisterForNotifications is true. OnRegister fires before any
        /// attempt and carries the registration state at that moment. The platform is asked for
        /// sound and alert notifications only when not already registered, and a non-empty
        /// RegistrationError right after the request is logged.
        /// </summary>
        public void Register() {
            if (ShouldRegisterForNotifications) {
                NotifyOnRegister();
                if (IsRegistered == false) {
                    string error = string.Empty;
                    NotificationServicesFacade.RegisterForNotifications(NotificationServicesFacade.RemoteNotificationType.Sound | NotificationServicesFacade.RemoteNotificationType.Alert);
                    error = NotificationServicesFacade.RegistrationError;
                    bool valid = string.IsNullOrEmpty(error);
                    if (valid == false) {
                        PNLogger.Out.Error("Registration failure :" + error);
                        return;
                    }
                }
            }
        }

        private string RawTokenString() {
            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            byte[] deviceToken = GetToken();
            if (deviceToken == null) {
                builder.Append("[]:0");
            }
            else {
                builder.Append("[");
                for (int i = 0; i < deviceToken.Length; i++) {
                    builder.Append(deviceToken[i]);
                    if (i + 1 < deviceToken.Length) {
                        builder.Append(", ");
                    }
                }
                builder.Append("]:").Append(deviceToken.Length);
            }
            return builder.ToString();
        }

        private bool IsDeviceTokenValid() {
            byte[] token = GetToken();
            return token != null && token.Length > 0;
        }

        /// <summary>
        /// Queries the facade on each call until it returns a non-empty token; after that the
        /// cached array is returned unchanged.
        /// </summary>
        public byte[] GetToken() {
            if (_cachedDeviceID == null || _cachedDeviceID.Length == 0) {
                _cachedDeviceID = NotificationServicesFacade.DeviceToken;
            }
            return _cachedDeviceID;
        }

        /// <summary>
        /// Needs a default server and a non-empty token; otherwise nothing happens.
        /// </summary>
        public void Resubscribe() {
            if (DefaultServer != null && IsDeviceTokenValid()) {
                DefaultServer.Resubscribe(GetToken());
            }
        }

        /// <summary>
        /// The token may be null or empty here; in that case PNServer.Subscribe only logs an error.
        /// </summary>
        public void Subscribe() {
            RegisterDevice(GetToken());
        }

        private void RegisterDevice(byte[] token) {
            if (DefaultServer != null) {
                DefaultServer.Subscribe(token);
            }
        }

        private string ConvertToken(byte[] token) {
            DeviceTokenConverter converter = new DeviceTokenConverter();
            return converter.Convert(token);
        }

        public void ResetBadgesInServer() {
            ResetBadgesInServer(0);
        }

        /// <summary>
        /// Sends the given value, not only 0, and only when the default server has completed
        /// subscription.
        /// </summary>
        public void ResetBadgesInServer(int value) {
            if (DefaultServer != null && DefaultServer.IsSubscribed) {
                DefaultServer.SetBadgeCount(value);
            }
        }

        private void NotifyTokenReceived() {
            if (this.OnDeviceTokenReceived != null) {
                this.OnDeviceTokenReceived(GetToken());
            }
        }

        private void NotifyOnRegister() {
            if (this.OnRegister != null) {
                this.OnRegister(IsRegistered);
            }
        }
    }
}
