/*
 * Wires up the push-notification and badge services once, then keeps one app badge total in step
 * with in-game badge counts and unread scheduled notifications. Init instantiates the REST and
 * push services and shares one request sender between them. It registers the badge and daily
 * managers and subscribes to badge and unread-change events, so each change triggers
 * UpdateApplicationBadgeCount. That method sums the counts and pushes the total both to the server
 * and to the local collector. It also runs on pause, on unpause, and once from Update as soon as
 * both sources report ready.
 */
using UnityEngine;
using System;
using MiviDex.Game.PushNotifications;


public class NotificationManager : UnityService<NotificationManager>
{
  public int CurrentBadgeTotal {get; protected set;}

  //Do something when the service is created and started
  public void Init()
  {
    // Guards against a second call; the flag is set only at the end, so a call that threw partway
    // would run the whole setup again.
    if(_isInit)
      return;
    RESTLogger.Out.Level = LogLevel.Error;
    PNLogger.Out.Level = LogLevel.Error;

    UnityService<RESTService>.Instantiate();
    UnityService<PNService>.Instantiate();

    // One sender instance serves both sides: the builder is given only its Name, and the REST
    // service gets the object itself.
    IRESTRequestSender requestSender = new WWWRESTRequestSender();
    UnityService<PNService>.Instance.Factory.AddBuilder( CreateSELLARIABuilder(requestSender));
    UnityService<PNService>.Instance.GetServer("SELLARIAServer").DataHandler = new PNBHVRDataHandler();
    UnityService<RESTService>.Instance.AddSender(requestSender);

    UnityService<MenuBadgeManager>.Instantiate();

    UnityService<DailyManager>.Instantiate();
  
    UnityService<PNService>.Instance.SetDefaultProvider("SELLARIAServer");
    UnityService<PNService>.Instance.Init();

    ConfigureLocalNotificationPlugin();

    // Subscribing before MenuBadgeManager.Init means any count changes raised during that Init
    // already refresh the total.
    UnityService<MenuBadgeManager>.Instance.OnBadgeCountChanged += (BadgeCategory category, int count) =>
      {
        UpdateApplicationBadgeCount();
      };
    UnityService<MenuBadgeManager>.Instance.Init();


    ScheduledNotification.OnUnreadChanged += (identifier) =>
      {
        UpdateApplicationBadgeCount();
      };

    UnityService<ScheduledNotification>.Instance.RegisterToPNService();

    _isInit = true;
  }


  bool _isInit = false;
  public bool IsInit
  {
    get { return _isInit; }
  }

  public NotificationManager()
  {
    CurrentBadgeTotal = 0;
  }

  private SELLARIAServerPISubBuilder CreateSELLARIABuilder(IRESTRequestSender sender)
  {
    return new SELLARIAServerPISubBuilder{PreferedSender = sender.Name};
  }

  private UrbanAirshipPISubBuilder CreateUABuilder()
  {
	  return new UrbanAirshipPISubBuilder();
  }

   private bool _firstBadgeUpdate = false;
  public override void Update()
  {
    base.Update();
    // Runs the first refresh once both sources are ready; UpdateApplicationBadgeCount sets
    // _firstBadgeUpdate in its finally block, so later frames skip this.
    if(!_firstBadgeUpdate && UnityService<MenuBadgeManager>.Instance.IsReady && UnityService<ScheduledNotification>.Instance.IsReady)
    {
      UpdateApplicationBadgeCount();
    }
  }

	public override void OnApplicationUnpause()
	{
    UpdateApplicationBadgeCount();
    base.OnApplicationUnpause();
	}

  public override void OnApplicationPause()
  {
    UpdateApplicationBadgeCount();
    base.OnApplicationPause();
  }

  public void UpdateApplicationBadgeCount()
  {
     try 
     {
      if(UnityService<MenuBadgeManager>.Instance.IsReady && UnityService<ScheduledNotification>.Instance.IsReady)
      {
        BadgeCountSet badgeCounts = UnityService<MenuBadgeManager>.Instance.BadgeCounts;
        // Only the OneVSOne and Ranked categories count toward the app badge; e.g. 2 + 1 here,
        // plus unread scheduled counts of 1, 0 and 2, gives a total of 6.
        int notificationCount = badgeCounts.GetBadgeCount(BadgeCategory.OneVSOne) + badgeCounts.GetBadgeCount(BadgeCategory.Ranked);

        int scheduledCount = 0;

        scheduledCount += UnityService<ScheduledNotification>.Instance.GetUnreadCount(ScheduledNotification.kDailyMapNotificationIds);
        scheduledCount += UnityService<ScheduledNotification>.Instance.GetUnreadCount(ScheduledNotification.kMyGolferIds);
        scheduledCount += UnityService<ScheduledNotification>.Instance.GetUnreadCount(ScheduledNotification.kNewJobsIds);

        CurrentBadgeTotal = notificationCount + scheduledCount;

        UnityService<PNService>.Instance.ResetBadgesInServer(CurrentBadgeTotal);

        UnityService<PNService>.Instance.Collector.SetBadges(CurrentBadgeTotal);
      }
    }
    catch(System.Exception)
    {
    }
    finally
    {
      // Runs even when the services were not ready or a call threw, so any call to this method
      // ends the one-time refresh check in Update.
      _firstBadgeUpdate = true;
    }
  }

  void ConfigureLocalNotificationPlugin() 
  {
    AndroidJavaObject cls_localNotificationReceiver = new AndroidJavaClass("com.androidnative.localnotification.LocalNotificationReceiver");
    cls_localNotificationReceiver.CallStatic("ConfigurePlugging", "app_icon_bw", "com.sellaria.MainActivity");
  }

}
