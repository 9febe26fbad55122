// Stand-in for Unity's Social API (UnityEngine.Social) and UnityEngine.SocialPlatforms (ISocialPlatform, IScore).
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;
using static System.FormattableString;

namespace UnityEngine
{
    /// <summary>Keeps and prints every report ("[social] progress &lt;id&gt; = &lt;value&gt;"), then hands it to
    /// <see cref="Active"/> (e.g. PlayGamesPlatform once activated); with none, nobody is signed in and the
    /// callback gets false.</summary>
    public static class Social
    {
        public static ISocialPlatform Active { get; set; }
        public static readonly List<string> Reports = new List<string>();

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Reports.Add(Invariant($"progress {achievementID} = {progress}"));
            Console.WriteLine("[social] " + Reports[Reports.Count - 1]);
            if (Active != null) Active.ReportProgress(achievementID, progress, callback);
            else callback?.Invoke(false);
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ISocialPlatform
    {
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
    }

    public interface IScore
    {
        string userID { get; }
        long value { get; }
    }
}
