/*
 * Tracks per-category menu badge counts and routes push-notification payloads. Counts live in a
 * BadgeCountSet backed by a FileHandler; Update retries InitBadges until the web config is loaded,
 * after which each count change is re-raised and saved. Notifications arriving earlier are queued,
 * then replayed as string-keyed dictionaries carrying the alert body and handed to Dispatcher.
 * Registration callbacks move the device step by step toward a subscription to "pid_" plus the
 * login user id. The Trigger methods build one-vs-one payloads, crop their message to fit and send
 * them to "pid_" plus the opponent id.
 */
using MiviDex.Game.PushNotifications;
using System;
using System.Collections;
using System.Collections.Generic;

public class MenuBadgeManager : UnityService<MenuBadgeManager>
{
	/// <summary>
	/// Set once by InitBadges and never cleared. It gates saving, new badges, notification handling
	/// and IsReady.
	/// </summary>
	private bool _isBadgeDataLoaded = false;
	private FileHandler<BadgeCountsData> _fileHandler = new FileHandler<BadgeCountsData>();
	/// <summary>
	/// Its OnBadgeCountChanged is wired to NotifyBadgeCountChanged in the constructor, so each
	/// change it reports is re-raised and saved.
	/// </summary>
	private BadgeCountSet _badgeCountSet = new BadgeCountSet();
	/// <summary>
	/// Notifications received before the badge data is loaded wait here; Update drains both queues
	/// in arrival order once it is.
	/// </summary>
	private Queue<LocalNotificationProxy> _pendingLocalNotifications = new Queue<LocalNotificationProxy>();
	private Queue<RemoteNotificationProxy> _pendingRemoteNotifications = new Queue<RemoteNotificationProxy>();

	public delegate void OnBadgeCountChangedEventHandler(BadgeCategory category, int value);
	public event OnBadgeCountChangedEventHandler OnBadgeCountChanged;

	public delegate void OnNewBadgeEventHandler(BadgeCategory category, int value, IDictionary data);
	public event OnNewBadgeEventHandler OnNewBadge;

	public MenuBadgeManager()
	{
		Dispatcher = new PNPayloadDispatcher();
		PayloadParser defaultParser = new PNPayloadParserV101(); 
		Dispatcher.DefaultParser = defaultParser;

		_badgeCountSet.OnBadgeCountChanged += NotifyBadgeCountChanged;
	}

	public const int kPayloadMinSize = 20;
	/// <summary>
	/// CropMessageFromPayload caps the serialized payload at this size minus 26, which is 229
	/// characters.
	/// </summary>
	public const int kPayloadMaxSize = 255;
	public const int kPayloadCharBufferSize = 6;

	/// <summary>
	/// These IDs are the same strings StringToCategory and CategoryToString convert.
	/// </summary>
	public const string kNonePayloadID = "";
	public const string kSettingsPayloadID = "settings";
	public const string kMyGolferPayloadID = "mygolfer";
	public const string kOneVSOnePayloadID = "ovo";
	public const string kRankPayloadID = "rank";
	public const string kDailiesPayloadID = "dailies";
	public const string kBonusJobsPayloadID = "bonusjobs";

	public const string kMessageDataKey = "alert";

	public const string kIgnoreMsgKey = "ignoreMsg";

	public const string kScoreKey = "score";
	public const string kPayloadVersionKey = "version";

	public const string kPayloadActionKey = "action";

	public const string kActionInvite = "invite";
	public const string kActionNextTurn = "nextTurn";
	public const string kActionFinishRanked = "finishRanked";
	public const string kActionFinishFriendly = "finishFriendly";

	public const string kPayloadVersion = "1.0";

	public bool IsInit { get; private set; }
	public bool IsReady 
	{
		get
		{
			return IsInit && _isBadgeDataLoaded;
		}
	}
	
	public BadgeCountSet BadgeCounts
	{
		get {return _badgeCountSet;}
	}

	/// <summary>
	/// Rebuilt on every access from the current login user id. TriggerOVOEvent addresses other
	/// players with the same "pid_" prefix.
	/// </summary>
	public string EntryPointEventName
	{
		get {return "pid_" +  WWWCache.Instance.LoginUserId;}
	}

	#region Initialization Logic
	public void Init()
	{
		// Guarded by IsInit so the handlers are attached only once, however often Init is called.
		if(!IsInit)
		{
			UnityService<PNService>.Instance.ConnectionObserver.OnConnect += OnConnectedCallback;
			UnityService<PNService>.Instance.DefaultServer.OnSubscribed += OnSubscribedToServer;

			UnityService<PNService>.Instance.Collector.OnLocalNotificationReceived += OnLocalNotification;
			UnityService<PNService>.Instance.Collector.OnRemoteNotificationRecieved += OnRemoteNotification;

			IsInit = true;
		}
	}
	#endregion

	public override void OnApplicationUnpause()
	{
		// Re-checked on resume; SubscribeToMainEvent does nothing when the event subscription is
		// already in place.
		SubscribeToMainEvent();
	}

	public override void Update()
	{
		// Check for pending data
		if(_isBadgeDataLoaded)
		{
			// Process previous notifications
			while(_pendingLocalNotifications.Count > 0)
			{
				// The handlers no longer re-queue because the data is loaded, so each loop ends
				// when its queue is empty.
				LocalNotificationProxy lnp = _pendingLocalNotifications.Dequeue();
				OnLocalNotification(UnityService<PNService>.Instance.Collector, lnp);
			}
			while(_pendingRemoteNotifications.Count > 0)
			{
				RemoteNotificationProxy rnp = _pendingRemoteNotifications.Dequeue();
				OnRemoteNotification(UnityService<PNService>.Instance.Collector, rnp);
			}
		}
		else
		{
			// InitBadges returns early while the web config is unloaded, so this runs every frame
			// until it gets past that check once.
			InitBadges();
		}
	}

	#region Push Notification
	public bool IsSubscribedToMainEvent()
	{
		PNServer server = UnityService<PNService>.Instance.DefaultServer;
		// A missing default server counts as not subscribed.
		if(server != null)
		{
			return server.IsSubscribedToEvent(EntryPointEventName);
		}
		return false;
	}

	public void CheckPushNotificationRegistration()
	{
		// Each call performs only the first missing step: register, then subscribe, then join the
		// user's entry-point event. The connect and subscribed callbacks call it again so the next
		// step can run.
		if(!UnityService<PNService>.Instance.IsRegistered)
		{
			UnityService<PNService>.Instance.Register();
		}
		else if(!UnityService<PNService>.Instance.IsSubscribed)
		{
			UnityService<PNService>.Instance.Subscribe();
		}
		else if(!UnityService<MenuBadgeManager>.Instance.IsSubscribedToMainEvent())
		{
			UnityService<MenuBadgeManager>.Instance.SubscribeToMainEvent();
		}
	}

	void OnSubscribedToServer(System.Collections.IDictionary response)
	{
		CheckPushNotificationRegistration();
	}

	void OnConnectedCallback()
	{
		// On connect, registration is checked only once the web config is loaded.
		if(ConfigPattern<WWWConfig, UnityWWWConfig>.Instance.IsLoaded())
		{
			CheckPushNotificationRegistration();
		}
	}

	public void SubscribeToMainEvent()
	{
		// The first branch needs both service-level flags. The second branch tests the default
		// server's own IsSubscribed and subscribes it with the device token, leaving the event
		// subscription to a later call.
		if(UnityService<PNService>.Instance.IsRegistered && UnityService<PNService>.Instance.IsSubscribed)
		{
			PNServer server = UnityService<PNService>.Instance.DefaultServer;
			string subscribeEvent = EntryPointEventName;
			if(!server.IsSubscribedToEvent(subscribeEvent))
			{
				// The request carries the event name under "event", the same shape TriggerOVOEvent
				// uses to address a player.
				var customEvent = new Dictionary<string, object>();
				customEvent.Add("event", subscribeEvent);
				UnityService<PNService>.Instance.DefaultServer.SubscribeToEvent(EntryPointEventName, customEvent, null);
			}
			else{
				// Already subscribed to the event, no need to do anything
			}
		}
		else if (UnityService<PNService>.Instance.IsRegistered && !UnityService<PNService>.Instance.DefaultServer.IsSubscribed)
		{
			UnityService<PNService>.Instance.DefaultServer.Subscribe(NotificationServicesFacade.DeviceToken);
		}else{
			// Not able to access in a state of subscribe, no need to do anything
		}
	}
	#endregion

	#region Servers
	public PNServer GetServer()
	{
		return UnityService<PNService>.Instance.GetServer("SELLARIAServer");
	}
	#endregion

	public void AddNewBadge(BadgeCategory category, IDictionary data)
	{
		// Before the badge data is loaded the badge is dropped, not queued as notifications are.
		if(_isBadgeDataLoaded)
		{
			_badgeCountSet.IncrementBadgeCount(category);
			NotifyNewBadge(category, data);
		}
		else
		{

		}
	}

	#region Message Parsing
	void OnRemoteNotification(PNCollector sender, RemoteNotificationProxy notification)
	{
		if(_isBadgeDataLoaded)
		{
			Dictionary<string, object> dic = GetData(notification.UserInfo);
			// Messages flagged with ignoreMsg keep their data unchanged. All others get the
			// notification's alert body under "alert", replacing any existing value. Either way
			// the dictionary goes to the dispatcher.
			if(dic != null && !IgnoreMessage(dic))
			{
				if(!dic.ContainsKey(kMessageDataKey))
				{
					dic.Add(kMessageDataKey, notification.AlertBody);
				}
				else
				{
					dic[kMessageDataKey] = notification.AlertBody;
				}
			}

			// isLocal is false for remote notifications; OnLocalNotification passes true.
			Dispatcher.Parse(dic, false);

		}
		else
		{
			_pendingRemoteNotifications.Enqueue(notification);
		}
	}
	/// <summary>
	/// Same flow as OnRemoteNotification, differing only in the proxy type and the isLocal flag
	/// given to the dispatcher.
	/// </summary>
	void OnLocalNotification(PNCollector sender, LocalNotificationProxy notification)
	{
		if(_isBadgeDataLoaded)
		{
			Dictionary<string, object> dic = GetData(notification.UserInfo);
			if(dic != null && !IgnoreMessage(dic))
			{
				if(!dic.ContainsKey(kMessageDataKey))
				{
					dic.Add(kMessageDataKey, notification.AlertBody);
				}
				else
				{
					dic[kMessageDataKey] = notification.AlertBody;
				}
			}

			Dispatcher.Parse(dic, true);
		}
		else
		{
			_pendingLocalNotifications.Enqueue(notification);
		}
	}
	#endregion

	bool IgnoreMessage(IDictionary data)
	{
		// Only the string "1" counts as ignore; a missing or non-string value reads as null and
		// yields false. CreateTriggerOVOPayload writes "data.ignoreMsg" as "1".
		DictionarySelector dsIgnoreMsg = new DictionarySelector(kIgnoreMsgKey);
		string message = dsIgnoreMsg.Get(data) as string;
		if(message == null)
		{
			return false;
		}

		return message == "1" ? true : false;
	}

	Dictionary<string, object> GetData(IDictionary data)
	{
		var ret = new Dictionary<string, object>();
		if(data == null)
		{
			return ret;
		}

		foreach(var k in data.Keys)
		{
		    // Keys are converted with ToString, so two keys that print the same make Add throw
		    // ArgumentException.
		    ret.Add(k.ToString(), data[k]);
		}

		return ret;
	}

	#region Conversion Helpers
	/// <summary>
	/// Matching is case-sensitive; any unknown string maps to Other, while the empty string maps to
	/// None.
	/// </summary>
	public static BadgeCategory StringToCategory(string category)
	{
		switch(category)
		{
			case "":
				return BadgeCategory.None;
			case "settings":
				return BadgeCategory.Settings;
			case "mygolfer":
				return BadgeCategory.MyGolfer;
			case "ovo":
				return BadgeCategory.OneVSOne;
			case "rank":
				return BadgeCategory.Ranked;
			case "dailies":
				return BadgeCategory.Dailies;
			case "bonusjobs":
				return BadgeCategory.BonusJobs;
			default:
				return BadgeCategory.Other;
		}
	}

	/// <summary>
	/// Other has no string of its own and becomes "", which reads back as None:
	/// StringToCategory(CategoryToString(Other)) is None.
	/// </summary>
	public static string CategoryToString(BadgeCategory category)
	{
		switch(category)
		{
			case BadgeCategory.None:
				return "";
			case BadgeCategory.Settings:
				return "settings";
			case BadgeCategory.MyGolfer:
				return "mygolfer";
			case BadgeCategory.OneVSOne:
				return "ovo";
			case BadgeCategory.Ranked:
				return "rank";
			case BadgeCategory.Dailies:
				return "dailies";
			case BadgeCategory.BonusJobs:
				return "bonusjobs";
			default:
				return "";
		}
	}
	#endregion

	#region Event Helper
	void NotifyNewBadge(BadgeCategory category, IDictionary data)
	{
		if(OnNewBadge != null)
		{
			// Passes the count read back from the set, which after AddNewBadge is the value
			// following the increment.
			OnNewBadge(category, _badgeCountSet[category], data);
		}
	}

	public void NotifyBadgeCountChanged(BadgeCategory category, int value)
	{
		if(OnBadgeCountChanged != null)
		{
			OnBadgeCountChanged(category, value);
		}
		// Every change triggers a save attempt. SaveBadges skips it until loading is done and
		// while the set reports IsDataChanging.
		SaveBadges();
	}
	#endregion

	#region Badging Helper Methods
	void SaveBadges()
	{
		if(_isBadgeDataLoaded)
		{
			if(!_badgeCountSet.IsDataChanging)
			{
				_fileHandler.Save();
			}
		}
	}
	void LoadBadges()
	{
		// Check to see if the config has been checked.
		if(!ConfigPattern<WWWConfig, UnityWWWConfig>.Instance.IsLoaded())
		{
			return;
		}

		// Any exception from Load is swallowed, so InitBadges carries on with whatever Data holds.
		try
		{
			// Check if we have access to file system first
			_fileHandler.Load();
		}
		catch(Exception)
		{
		}
	}
	void InitBadges()
	{
		if(!ConfigPattern<WWWConfig, UnityWWWConfig>.Instance.IsLoaded())
		{
			return;
		}

		LoadBadges();

		// Categories missing from the saved data are added with count 0, so every enum value gets
		// an entry. If Data is null, nothing is filled and SetData receives null.
		if(_fileHandler.Data != null)
		{
			foreach (BadgeCategory category in Enum.GetValues(typeof(BadgeCategory)))
			{
				if(!_fileHandler.Data.ContainsKey(category))
				{
					_fileHandler.Data.Add(category, 0);
				}
			}
		}

		BadgeCounts.SetData(_fileHandler.Data);

		// Set even when loading failed, so Update stops retrying and starts replaying queued
		// notifications.
		_isBadgeDataLoaded = true;
	}
	#endregion

	#region Payload Helper Methods
	public void TriggerOVOInvite(string opponentID)
	{
		string senderID = WWWCache.Instance.LoginUserId;
		string username = UnityService<PersistentManager>.Instance.Players.ActivePlayer.Name;
		string msg = string.Format(Localization.instance.Get("id_feedback_versusChallenge"), username);

		// The message already sits in the payload, so its length counts when the payload is
		// measured for cropping.
		Dictionary<string, object> payload = CreateTriggerOVOPayload(msg, senderID, kActionInvite, true);
		msg = CropMessageFromPayload(msg, payload);

		// A null result means even an empty message would not fit, and nothing is sent.
		if (msg == null)
		{
			return;
		}

		payload["msg"] = msg;

		TriggerOVOEvent(opponentID, payload);
	}

	public void TriggerOVONextTurn(WWWPlayer.TurnBasedMatch match)
	{
		string opponentID = match.GetOpponentPlayerId();

		if (string.IsNullOrEmpty(opponentID))
		{
			return;
		}

		// The turn notice goes out first, then two delayed reminders are scheduled for the same
		// opponent.
		TriggerOVONextTurn(opponentID);
		TriggerOVOTurnReminders(match);
	}

	public void TriggerOVONextTurn(string opponentID)
	{
		string senderID = WWWCache.Instance.LoginUserId;
		string username = UnityService<PersistentManager>.Instance.Players.ActivePlayer.Name;
		string msg = string.Format(Localization.instance.Get("id_feedback_versusYourTurn"), username);

		Dictionary<string, object> payload = CreateTriggerOVOPayload(msg, senderID, kActionNextTurn, true);
		msg = CropMessageFromPayload(msg, payload);

		if (msg == null)
		{
			return;
		}

		payload["msg"] = msg;

		TriggerOVOEvent(opponentID, payload);
	}

	public void TriggerOVOTurnReminders(WWWPlayer.TurnBasedMatch match)
	{
		string opponentID = match.GetOpponentPlayerId();
		string username = UnityService<PersistentManager>.Instance.Players.ActivePlayer.Name;
		OVOCreateDirectNotificationRequest request = new OVOCreateDirectNotificationRequest();
		// Reminders are keyed "opponent:match:01" and "opponent:match:02", so each can be deleted
		// by its key.
		request.SetupRequest(
			string.Format(Localization.instance.Get("id_versus_turn_notify_reminder_1"), username),
			opponentID,
			GameConst.kVersusTurn1stReminderDelayInHours,
			string.Format("{0}:{1}:{2}", opponentID, match.Id, "01")
			);
		UnityService<WWWManager>.Instance.Commit(request);
		OVOCreateDirectNotificationRequest request2 = new OVOCreateDirectNotificationRequest();
		request2.SetupRequest(
			string.Format(Localization.instance.Get("id_versus_turn_notify_reminder_2"), username),
			opponentID,
			GameConst.kVersusTurn2ndReminderDelayInHours,
			string.Format("{0}:{1}:{2}", opponentID, match.Id, "02")
			);
		UnityService<WWWManager>.Instance.Commit(request2);
	}

	public void CancelOVOTurnReminders(string matchId)
	{
		string senderId = WWWCache.Instance.LoginUserId;
		OVODeleteDirectNotificationRequest request = new OVODeleteDirectNotificationRequest();
		// These keys use the local user's id where TriggerOVOTurnReminders uses the opponent's, so
		// they match reminders another player scheduled with this user as opponent.
		request.SetupRequest(string.Format("{0}:{1}:{2}", senderId, matchId, "01"));
		UnityService<WWWManager>.Instance.Commit(request);
		OVODeleteDirectNotificationRequest request2 = new OVODeleteDirectNotificationRequest();
		request2.SetupRequest(string.Format("{0}:{1}:{2}", senderId, matchId, "02"));
		UnityService<WWWManager>.Instance.Commit(request2);
	}

	public void TriggerOVORankedComplete(string opponentID)
	{
		if (opponentID == null)
		{
			return;
		}

		string username = UnityService<PersistentManager>.Instance.Players.ActivePlayer.Name;
		string msg = string.Format(Localization.instance.Get("id_feedback_ranked_match_complete"), username);

		string senderID = WWWCache.Instance.LoginUserId;
		Dictionary<string, object> payload = CreateTriggerOVOPayload(msg, senderID, kActionFinishRanked, true);
		msg = CropMessageFromPayload(msg, payload);

		if (msg == null)
		{
			return;
		}

		payload["msg"] = msg;

		TriggerOVOEvent(opponentID, payload);
	}

	public void TriggerOVOFriendlyComplete(WWWPlayer.TurnBasedMatch match)
	{
		string opponentId = match.GetOpponentPlayerId();
		// Relative score for the opponent. It picks the result text and is also sent as
		// "data.score".
		int comp = match.Data.Data.GetRelativeScoreForPlayerId(opponentId);

		TriggerOVOFriendlyComplete(opponentId, comp);
	}

	public void TriggerOVOFriendlyComplete(string opponentID, int scoreCompare)
	{
		if (opponentID == null)
		{
			PNLogger.Out.Error("Invalid opponent ID.");
			return;
		}

		string comparison = GetMatchResultString(scoreCompare);
		string username = UnityService<PersistentManager>.Instance.Players.ActivePlayer.Name;
		string msg = string.Format(Localization.instance.Get("id_feedback_versusEnd"), comparison, username);

		string senderID = WWWCache.Instance.LoginUserId;
		Dictionary<string, object> payload = CreateTriggerOVOPayload(msg, senderID, kActionFinishFriendly, true);
		// Added before cropping so the score's length counts against the size limit.
		payload.Add("data.score", scoreCompare.ToString());
		msg = CropMessageFromPayload(msg, payload);

		if (msg == null)
		{
			return;
		}

		payload["msg"] = msg;

		TriggerOVOEvent(opponentID, payload);
	}

	public void TriggerOVOVersusComplete(string opponentID)
	{
		if (opponentID == null)
		{
			return;
		}

		string username = UnityService<PersistentManager>.Instance.Players.ActivePlayer.Name;
		string msg = string.Format(Localization.instance.Get("id_feedback_versus_match_complete"), username);
	
		string senderID = WWWCache.Instance.LoginUserId;
		// Sends the same finishRanked action as TriggerOVORankedComplete; only the message text
		// differs.
		Dictionary<string, object> payload = CreateTriggerOVOPayload(msg, senderID, kActionFinishRanked, true);
		msg = CropMessageFromPayload(msg, payload);

		if (msg == null)
		{
			return;
		}

		payload["msg"] = msg;

		TriggerOVOEvent(opponentID, payload);
	}

	string CropMessageFromPayload(string baseMessage, IDictionary payload)
	{
		string jsonPayload = MiniJSON.Json.Serialize(payload);
		// Example: the limit is 255 - 26 = 229. For a 250-character JSON, lengthDiff is 21; a
		// 40-character message is cut to 19 characters, and their last 3 become "...". A message
		// shorter than lengthDiff returns null.
		const int jsonLength = kPayloadMaxSize - 26;
		if (jsonPayload.Length > jsonLength)
		{
			int lengthDiff = jsonPayload.Length - jsonLength;
			if (baseMessage.Length < lengthDiff)
			{
				return null;
			}

			string croppedMessage = baseMessage.Substring(0, baseMessage.Length - lengthDiff);

			// A cropped message of 3 characters or fewer gets no ellipsis.
			if (croppedMessage.Length > 3)
			{
				croppedMessage = croppedMessage.Substring(0, croppedMessage.Length - 3) + "...";
			}

			return croppedMessage;
		}
		else
		{
			return baseMessage;
		}
	}

	string GetMatchResultString(int comp)
	{
		// Zero maps to tied, a positive value to lost and a negative one to won.
		if (comp == 0)
		{
			return Localization.instance.Get("id_feedback_versusEnd_tied");
		}
		else if (comp > 0)
		{
			return Localization.instance.Get("id_feedback_versusEnd_lost");
		}
		else
		{
			return Localization.instance.Get("id_feedback_versusEnd_won");
		}
	}


	public void TriggerOVOEvent(string playerID, Dictionary<string, object> payload)
	{
		TriggerOVOEvent(playerID, payload, null);
	}

	public void TriggerOVOEvent(string playerID, Dictionary<string, object> payload, IRESTRequestDelegates.OnCompletedEventHandler OnCompletedCallback)
	{
		// An empty id, or a manager that is not IsReady, makes the call return silently without
		// invoking the callback.
		if (playerID == null || playerID.Length == 0)
		{
			// Invalid ID
			return;
		}

		if(!IsReady)
		{
			// Not initialized
			return;
		}
		
		// The caller's dictionary is changed in place, and "data.event" always ends up as the
		// OneVSOne string "ovo".
		if (!payload.ContainsKey("data.event"))
		{
			payload.Add("data.event", CategoryToString(BadgeCategory.OneVSOne));
		}
		else
		{
			// Edge case where dictionary already had data.event, oh well its your problem for now...
			payload["data.event"] = CategoryToString(BadgeCategory.OneVSOne);
		}

		// Find whoever is subscribed to the player's entry point
		Dictionary<string, object> customEvent = new Dictionary<string, object>();
		// Same "pid_" form as EntryPointEventName, built from the target's id instead of the login
		// user's.
		customEvent.Add("event", "pid_" + playerID);
		
		if(OnCompletedCallback == null)
		{
			UnityService<PNService>.Instance.DefaultServer.SendData("TriggerEvent", customEvent, payload);
		}
		else
		{
			UnityService<PNService>.Instance.DefaultServer.SendData("TriggerEvent", customEvent, payload, OnCompletedCallback);
		}
	}

	Dictionary<string, object> CreateTriggerOVOPayload(string msg, string senderID, string action, bool ignoreMsg)
	{
		Dictionary<string, object> payload = new Dictionary<string, object>();
		payload.Add("msg", msg);
		// From the receiver's side the sender is the opponent, so the local user's id goes under
		// "data.opponentID".
		payload.Add("data.opponentID", senderID);
		payload.Add("data.action", action);
		payload.Add("data.version", kPayloadVersion);

		// Hack for MenuBadgeManager to keep the message from entering the Local or Remote Notifications
		if (ignoreMsg)
		{
			payload.Add("data.ignoreMsg", "1");
		}

		return payload;
	}
	#endregion

	#region PayloadDispatcher

	/// <summary>
	/// isLocal is true for local notifications and false for remote ones, as the two notification
	/// handlers pass it.
	/// </summary>
	public interface PayloadParser
	{
		void Parse(IDictionary data, bool isLocal);
	}
	public enum VersionPriority
	{
		Default = 0,
		MinFirst = 1,
		HigherFirst = 2
	}

	public interface PayloadDispatcher
	{
		PayloadParser DefaultParser {get; set;}
		VersionPriority Priority { get; set; }

		void Parse(IDictionary data); 
		void Parse(IDictionary data, bool isLocal);
		PayloadParser GetParser(string payload_version);
		void AddParser(string payload_version, PayloadParser parser);
		void SetParser(string payload_version, PayloadParser parser);
		void RemoveParser(string payload_version);
		void ClearParsers();
		bool HasParser(string payload_version);
	}


	/// <summary>
	/// Assigned once in the constructor, with PNPayloadParserV101 as its default parser; parsers
	/// for other versions can be added through it.
	/// </summary>
	public PayloadDispatcher Dispatcher {get; private set;}

	#endregion



}
