// Stand-in for the Google Play Games plugin's PlayGamesPlatform: local sign-in, leaderboards kept in memory, achievements logged.
using System;
using System.Collections.Generic;
using System.Linq;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    /// <summary>The player of this machine: id and name from the OS user, so they stay the same between runs.</summary>
    public class PlayGamesLocalUser
    {
        public string id => "local:" + Environment.UserName;
        public string userName => Environment.UserName;
    }

    public class PlayGamesScore : IScore
    {
        public PlayGamesScore(string leaderboardID, string userID, long value)
        {
            this.leaderboardID = leaderboardID;
            this.userID = userID;
            this.value = value;
        }

        public string leaderboardID { get; }
        public string userID { get; }
        public long value { get; }
    }

    /// <summary>
    /// Signing in always succeeds (a local player, no Google account). Score reports are kept (<see cref="ScoreReports"/>)
    /// and logged, achievement progress is logged; leaderboards are built from the
    /// kept reports. Reports need a signed-in player, otherwise their callback gets false.
    /// </summary>
    public class PlayGamesPlatform : ISocialPlatform
    {
        static PlayGamesClientConfiguration configuration = PlayGamesClientConfiguration.DefaultConfiguration;
        static PlayGamesPlatform instance;

        bool signedIn;
        readonly LocalSavedGameClient savedGames;

        PlayGamesPlatform()
        {
            localUser = new PlayGamesLocalUser();
            savedGames = new LocalSavedGameClient(this);
        }

        public static PlayGamesPlatform Instance => instance ??= new PlayGamesPlatform();

        public static void InitializeInstance(PlayGamesClientConfiguration configuration) => PlayGamesPlatform.configuration = configuration;

        /// <summary>Makes this the platform behind UnityEngine.Social.</summary>
        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        public readonly List<PlayGamesScore> ScoreReports = new List<PlayGamesScore>();

        public PlayGamesLocalUser localUser { get; }

        /// <summary>The saved-games client; null unless the configuration enabled saved games.</summary>
        public ISavedGameClient SavedGame => configuration.EnableSavedGames ? savedGames : null;

        public void Authenticate(Action<bool> callback, bool silent = false)
        {
            signedIn = true;
            Debug.Log("Play Games: signed in as " + localUser.userName);
            callback?.Invoke(true);
        }

        public bool IsAuthenticated() => signedIn;

        public string GetUserDisplayName() => signedIn ? localUser.userName : string.Empty;

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (signedIn) ScoreReports.Add(new PlayGamesScore(board, localUser.id, score));
            Debug.Log("Play Games: score " + score + " on " + board + (signedIn ? string.Empty : " not reported: not signed in"));
            callback?.Invoke(signedIn);
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Debug.Log("Play Games: achievement " + achievementID + " at " + progress + "%" + (signedIn ? string.Empty : " not reported: not signed in"));
            callback?.Invoke(signedIn);
        }

        /// <summary>
        /// Each player's best reported score on the board, highest first: the top rows, or the rows around the
        /// signed-in player. Not signed in, the board is empty.
        /// </summary>
        public void LoadScores(string leaderboardId, LeaderboardStart start, int rowCount, LeaderboardCollection collection,
            LeaderboardTimeSpan timeSpan, Action<LeaderboardScoreData> callback)
        {
            var best = signedIn
                ? ScoreReports.Where(s => s.leaderboardID == leaderboardId).GroupBy(s => s.userID)
                    .Select(g => g.OrderByDescending(s => s.value).First()).OrderByDescending(s => s.value).ToList()
                : new List<PlayGamesScore>();
            int player = best.FindIndex(s => s.userID == localUser.id);
            int first = start == LeaderboardStart.PlayerCentered && player >= 0 ? Math.Max(0, player - rowCount / 2) : 0;
            callback(new LeaderboardScoreData(player >= 0 ? best[player] : null,
                best.Skip(first).Take(rowCount).ToArray<IScore>()));
        }

        public void ShowLeaderboardUI(string leaderboardId)
        {
            var rows = ScoreReports.Where(s => s.leaderboardID == leaderboardId).Select(s => s.value).OrderByDescending(v => v);
            Debug.Log("Play Games leaderboard " + leaderboardId + ": " + string.Join(", ", rows));
        }
    }
}
