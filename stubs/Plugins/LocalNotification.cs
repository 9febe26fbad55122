// Stand-in for the Android local-notification plugin (LocalNotification): notifications are kept in a list and logged.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class LocalNotification
{
    public class Scheduled
    {
        public int Id;
    }

    /// <summary>The notifications scheduled and not cancelled; one per id.</summary>
    public static readonly List<Scheduled> Pending = new List<Scheduled>();

    public static void SendNotification(int id, TimeSpan delay, string title, string message)
    {
        Pending.RemoveAll(n => n.Id == id);
        Pending.Add(new Scheduled { Id = id });
        Debug.Log("Notification " + id + " scheduled in " + delay + ": " + title + " - " + message);
    }

    public static void CancelNotification(int id)
    {
        var removed = Pending.RemoveAll(n => n.Id == id) > 0;
        Debug.Log("Notification " + id + " cancelled" + (removed ? string.Empty : " (none pending)"));
    }
}
