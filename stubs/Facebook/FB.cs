// Stand-in for the Facebook Unity SDK (Facebook.Unity.FB): app events are logged, not sent.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Facebook.Unity
{
    public static class FB
    {
        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
        {
            var values = parameters == null ? string.Empty : string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value));
            Debug.Log("FB app event " + logEvent + (valueToSum.HasValue ? " value " + valueToSum.Value : string.Empty) + " {" + values + "}");
        }
    }
}
