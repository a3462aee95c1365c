// Stand-in for the Area730 Android local-notifications plug-in (Area730.Notifications), as
// src/NotificationProvider.cs calls it. Keeps the device's pending list in memory and prints changes.
using System;
using System.Collections.Generic;

namespace Area730.Notifications
{
    /// <summary>A built notification, ready to schedule.</summary>
    public sealed record ScheduledNotification(
        int Id,
        string Title,
        string Body,
        int Defaults,
        bool AlertOnlyOnce,
        bool AutoCancel,
        TimeSpan Delay,
        string Ticker,
        string LargeIcon,
        string SmallIcon);

    public class NotificationBuilder
    {
        private readonly int id;
        private readonly string title;
        private readonly string body;
        private int defaults;
        private bool alertOnlyOnce;
        private bool autoCancel;
        private TimeSpan delay;
        private string ticker;
        private string largeIcon;
        private string smallIcon;

        public NotificationBuilder(int id, string title, string body)
        {
            this.id = id;
            this.title = title;
            this.body = body;
        }

        public NotificationBuilder setDefaults(int defaults) { this.defaults = defaults; return this; }
        public NotificationBuilder setAlertOnlyOnce(bool alertOnlyOnce) { this.alertOnlyOnce = alertOnlyOnce; return this; }
        public NotificationBuilder setAutoCancel(bool autoCancel) { this.autoCancel = autoCancel; return this; }
        public NotificationBuilder setDelay(TimeSpan delay) { this.delay = delay; return this; }
        public NotificationBuilder setTicker(string ticker) { this.ticker = ticker; return this; }
        public NotificationBuilder setLargeIcon(string largeIcon) { this.largeIcon = largeIcon; return this; }
        public NotificationBuilder setSmallIcon(string smallIcon) { this.smallIcon = smallIcon; return this; }

        public ScheduledNotification build()
        {
            return new ScheduledNotification(id, title, body, defaults, alertOnlyOnce, autoCancel,
                delay, ticker, largeIcon, smallIcon);
        }
    }

    public static class AndroidNotifications
    {
        private static readonly List<ScheduledNotification> pending = new List<ScheduledNotification>();

        /// <summary>The notifications scheduled and not cancelled, in scheduling order.</summary>
        public static IReadOnlyList<ScheduledNotification> Pending => pending.AsReadOnly();

        /// <summary>Adds the notification; one already pending with the same id is replaced.</summary>
        public static void scheduleNotification(ScheduledNotification notification)
        {
            pending.RemoveAll(n => n.Id == notification.Id);
            pending.Add(notification);

            TimeSpan delay = TimeSpan.FromSeconds(Math.Round(notification.Delay.TotalSeconds));
            string delayText = $"{(int)delay.TotalHours:00}:{delay.Minutes:00}:{delay.Seconds:00}";
            Console.WriteLine($"[Notifications] scheduled {notification.Id} '{notification.Title}: {notification.Body}' in {delayText}");
        }

        public static void cancelNotification(int id)
        {
            pending.RemoveAll(n => n.Id == id);
            Console.WriteLine($"[Notifications] cancelled {id}");
        }
    }
}
