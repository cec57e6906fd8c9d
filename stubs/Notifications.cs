// Stand-in for Simple Android Notifications (Assets.SimpleAndroidNotifications): this is the device. Each
// scheduled notification is kept in a list and printed as one line; CancelAll clears the list.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.SimpleAndroidNotifications
{
    public enum NotificationIcon
    {
        Bell,
        Message
    }

    // Stand-in addition: one scheduled notification as the device keeps it.
    public sealed class ScheduledNotification
    {
        internal ScheduledNotification(TimeSpan delay, string message)
        {
            Delay = delay;
            Message = message;
        }

        public TimeSpan Delay { get; private set; }
        public string Message { get; private set; }
    }

    public static class NotificationManager
    {
        private static readonly object gate = new object();
        private static readonly List<ScheduledNotification> scheduled = new List<ScheduledNotification>();
        private static int lastId;

        // Stand-in addition for tests and the host: the notifications now scheduled, oldest first (a copy).
        public static IReadOnlyList<ScheduledNotification> Scheduled
        {
            get
            {
                lock (gate)
                {
                    return scheduled.ToArray();
                }
            }
        }

        public static int SendWithAppIcon(TimeSpan delay, string title, string message, Color smallIconColor, NotificationIcon smallIcon = NotificationIcon.Bell)
        {
            int id;
            lock (gate)
            {
                id = ++lastId;
                scheduled.Add(new ScheduledNotification(delay, message));
            }
            Debug.Log("Notification in " + delay + ": " + title + ": " + message);
            return id;
        }

        public static void CancelAll()
        {
            int count;
            lock (gate)
            {
                count = scheduled.Count;
                scheduled.Clear();
            }
            Debug.Log("Notifications cancelled: " + count);
        }
    }
}
