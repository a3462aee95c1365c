using System;
using Area730.Notifications;
using BrataRen.Framework.SceneAttach;
using BrataRen.Framework.Services;
using BOX;
using UnityEngine;

class NotificationProvider : IProvider, Notification
{
    private const int ID_1D_NOTIFICATION = 1;

    private const string KEY_INITED = "n_initialized";
    private const string KEY_D1_TIMESTAMP = "n_day1timestamp";
    private const string KEY_ENABLED_SETTING = "notifications_enabled";

    private const double d1NotificationMinutes = 1560.0;

    private bool _isEnabled;
    private long day1timestamp = 0;

    private string[] day1Strings = new string[] { 
        "B.O.X is waiting!" 
    };

    public NotificationProvider()
    {
    }

    public bool isEnabled
    {
        get
        {
            return _isEnabled;
        }
        set
        {
            if(value != _isEnabled)
            {
                Debug.Log("[NotificationProvider] " + (value ? "Enabling" : "Disabling") + " notifications!");

                _isEnabled = value;
                GameServices.GetDB().SetBool(KEY_ENABLED_SETTING, _isEnabled, true);
            }
        }
    }

    public void Awake()
    {

    }

    public void Start()
    {
       
    }

    public void RegisterNotificationService()
    {
    }

    public void Init()
    {
        _isEnabled = GameServices.GetDB().GetBool(KEY_ENABLED_SETTING, true);
        day1timestamp = GameServices.GetDB().GetLong(KEY_D1_TIMESTAMP, 0);
        StartService();
    }

    private void StartService()
    {
        CancelAll();

        SceneAttachment.AddPauseListener(OnPause);
    }

    public void Destroy()
    {
        SceneAttachment.RemovePauseListener(OnPause);

        CancelAll();
        if(isEnabled)
        {
            SetNotifications();
        }

        GameServices.GetDB().SetLong(KEY_D1_TIMESTAMP, day1timestamp, true);
    }

    private void SetNotifications()
    {
        SendDayNotifications();
    }

    public void OnPause(bool pauseStatus)
    {

        if(isEnabled && pauseStatus)
        {
            SetNotifications();
        }
        else
        {
            CancelAll();
        }
    }

    private void SendDayNotifications()
    {
#if !UNITY_EDITOR
        Send1dNotification();
#endif
    }

    [System.Diagnostics.Conditional("UNITY_IPHONE")]
    private void ClearBadge()
    {
    }

    private void CancelAll()
    {

#if UNITY_ANDROID
        if(day1timestamp > BOX.Util.GetTime())
        {
            AndroidNotifications.cancelNotification(ID_1D_NOTIFICATION);

            day1timestamp = 0;
        }
#else
        UnityEngine.iOS.NotificationServices.CancelAllLocalNotifications();
#endif
    }

    private void Send1dNotification()
    {
        string message = day1Strings[UnityEngine.Random.Range(0, day1Strings.Length)];

        DateTime futureTime = DateTime.Now.AddMinutes(d1NotificationMinutes);

        day1timestamp = BOX.Util.GetTimestampFromDateTime(futureTime);

        SendTimedNotification(futureTime, message, ID_1D_NOTIFICATION);
    }

    private void SendTimedNotification(DateTime targetTime, string body, int id)
    {
        string title = "Topple Tap";

#if UNITY_ANDROID
        NotificationBuilder notification = new NotificationBuilder(id, title, body);

        notification.setDefaults(-1)
            .setAlertOnlyOnce(true)
            .setAutoCancel(true)
            .setDelay(targetTime.Subtract(DateTime.Now))
            .setTicker(body)
            .setLargeIcon("ic_launcher")
            .setSmallIcon("ic_stat_white_icon");

        var n = notification.build();

        AndroidNotifications.scheduleNotification(n);
#elif UNITY_IOS || UNITY_IPHONE
        UnityEngine.iOS.LocalNotification notification = new UnityEngine.iOS.LocalNotification();

        notification.alertBody = body;
        notification.fireDate = targetTime;

        UnityEngine.iOS.NotificationServices.ScheduleLocalNotification(notification);
#endif

    }
}
