// Stand-in for the device's local notifications plug-in: keeps the scheduled list and prints
// each call. The game is never launched from a notification here.
using System.Collections.Generic;
using UnityEngine;

public static class LocalNotification
{
    public enum AndroidSmallIcon { Plane }

    public class Scheduled
    {
        public int Id;
        public long DelaySeconds;
        public string Title, Message, Key;
    }

    public static readonly List<Scheduled> Notifications = new List<Scheduled>();

    public static void SendNotification(int id, long delayInSeconds, string title, string message, AndroidSmallIcon smallIcon,
        Texture2D bigIcon, string key, bool sound, bool vibrate)
    {
        Notifications.Add(new Scheduled { Id = id, DelaySeconds = delayInSeconds, Title = title, Message = message, Key = key });
        EngineHost.Print($"notification: #{id} in {delayInSeconds} s \"{title}\" \"{message}\" [{key}]");
    }

    public static void CancelAllNotifications()
    {
        Notifications.Clear();
        EngineHost.Print("notification: all cancelled");
    }

    public static bool IsLaunchedFromNotification() => false;
    public static long GetLaunchNotificationTime() => 0;
    public static string GetNotificationKey() => string.Empty;

    internal static void Reset() => Notifications.Clear();
}
