// Stand-in for the AppsFlyer Unity plugin (v4 API): events are logged, not sent.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class AppsFlyer
{
    public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
    {
        var values = eventValues == null ? string.Empty : string.Join(", ", eventValues.Select(p => p.Key + "=" + p.Value));
        Debug.Log("AppsFlyer event " + eventName + " {" + values + "}");
    }
}
