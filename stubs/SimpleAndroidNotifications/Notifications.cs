// Stand-in for the Android local-notifications plugin: notifications are kept in a pending list instead of being posted.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.SimpleAndroidNotifications
{
    public enum NotificationIcon { Bell }

    public class NotificationParams
    {
        public int Id;
        public TimeSpan Delay;
        public string Title;
        public string Message;
        public string Ticker;
        public bool Sound;
        public bool Vibrate;
        public bool Light;
        public NotificationIcon SmallIcon;
        public Color SmallIconColor;
        public string LargeIcon;
    }

    public class PendingNotification
    {
        public int Id;
        public string Title;
        public string Message;
        public DateTime DueTime;
    }

    public static class NotificationManager
    {
        static readonly List<PendingNotification> pending = new List<PendingNotification>();

        // What would show on the phone later, in the order it was scheduled.
        public static IReadOnlyList<PendingNotification> Pending => pending;

        public static int SendCustom(NotificationParams p)
        {
            Cancel(p.Id); // same id replaces the earlier one
            pending.Add(new PendingNotification { Id = p.Id, Title = p.Title, Message = p.Message, DueTime = DateTime.Now + p.Delay });
            return p.Id;
        }

        public static void Cancel(int id)
        {
            pending.RemoveAll(n => n.Id == id);
        }

        public static void Reset()
        {
            pending.Clear();
        }
    }
}
