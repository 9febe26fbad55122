/*
 * Grants achievements from stat changes and keeps the Google Play leaderboard in step with local
 * points. Scores raises OnValueChanged, which maps each changed stat to at most one tier by its
 * new value and passes it to UnlockAchievement. That method records the name in
 * Scores.Instance.Achievements and, when signed in, reports it through Social with the
 * GooglePlayID of the matching node loaded in Awake. Start subscribes to the event and fetches the
 * player's own leaderboard entry, so a higher local score gets pushed up. The remaining public
 * methods report scores, open the leaderboard UI or copy top entries into the current map's score.
 */
using System;
using System.Collections.Generic;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

public class AchievementUnlocker : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so a later instance replaces an earlier one.
    /// </summary>
    public static AchievementUnlocker Instance { get; private set; }
    [Header("List of achievements to unlock")]
    public List<AchievementNode> achievements;

    /// <summary>
    /// Only the tier whose range holds newValue is requested, and lastValue is never read. A level
    /// jump from 3 to 12 requests EXPERIENCED but not AMATEUR. Repeated requests are harmless
    /// because UnlockAchievement skips names already recorded.
    /// </summary>
    private void OnValueChanged(ValueType valueType, int lastValue, int newValue)
    {
        switch (valueType)
        {
            case ValueType.LEVEL:
                // Values below 1 request nothing.
                if (newValue < 1)
                {
                    break;
                }
                // The ranges are 1–4, 5–9, 10–24, 25–49, and then 50 and above.
                if (newValue < 5)
                {
                    UnlockAchievement(AchievementType.BEGGINER);
                }
                else if (newValue < 10)
                {
                    UnlockAchievement(AchievementType.AMATEUR);
                }
                else if (newValue < 25)
                {
                    UnlockAchievement(AchievementType.EXPERIENCED);
                }
                else if (newValue < 50)
                {
                    UnlockAchievement(AchievementType.PROFESSIONAL);
                }
                else if (newValue >= 50)
                {
                    UnlockAchievement(AchievementType.GRAND_MASTER);
                }
                break;
            case ValueType.DESTROYED:
                if (newValue < 1)
                {
                    break;
                }
                // The ranges are 1–4, 5–9, 10–49, 50–99, and then 100 and above.
                if (newValue < 5)
                {
                    UnlockAchievement(AchievementType.NOT_CONCURRENCE);
                }
                else if (newValue < 10)
                {
                    UnlockAchievement(AchievementType.LITTLE_EVIL);
                }
                else if (newValue < 50)
                {
                    UnlockAchievement(AchievementType.MADNESS);
                }
                else if (newValue < 100)
                {
                    UnlockAchievement(AchievementType.BLAZE_WORLD);
                }
                else if (newValue >= 100)
                {
                    UnlockAchievement(AchievementType.ABSOLUTE_EVIL);
                }
                break;
            case ValueType.MONEY:
                // Thresholds are checked from the top down, so the highest one reached wins. For
                // example, 60000 gives I_AM_ALL, and anything under 15000 gives nothing.
                if (newValue >= 100000)
                {
                    UnlockAchievement(AchievementType.MY_DARLING);
                }
                else if (newValue >= 50000)
                {
                    UnlockAchievement(AchievementType.I_AM_ALL);
                }
                else if (newValue >= 15000)
                {
                    UnlockAchievement(AchievementType.HARD_WORKER);
                }
                break;
            case ValueType.GOLD:
                if (newValue >= 500)
                {
                    UnlockAchievement(AchievementType.RICH);
                }
                break;
            case ValueType.PLAYED:
                if (newValue >= 100)
                {
                    UnlockAchievement(AchievementType.GAMER);
                }
                // RESEARCHER needs at least one game played on every level. It is checked on any
                // PLAYED change, not only at 100. If Levels is empty the flag stays true and the
                // achievement is requested.
                var isAll = true;
                foreach (var level in Scores.Instance.Levels)
                {
                    if (level.GamesPlayed == 0)
                    {
                        isAll = false;
                    }
                }
                if (isAll)
                {
                    UnlockAchievement(AchievementType.RESEARCHER);
                }
                break;
            case ValueType.DISTANCE:
                // Thresholds are checked highest first, so 4 gives GAS_PEDAL and 0 or less gives
                // nothing.
                if (newValue >= 10)
                {
                    UnlockAchievement(AchievementType.TRAVELER);
                }
                else if (newValue >= 5)
                {
                    UnlockAchievement(AchievementType.RIDE_LOVER);
                }
                else if (newValue >= 3)
                {
                    UnlockAchievement(AchievementType.GAS_PEDAL);
                }
                else if (newValue >= 1)
                {
                    UnlockAchievement(AchievementType.BRAKE);
                }
                break;
        }
    }

    /// <summary>
    /// The early return means a repeat sends no tracking event and no report. If no loaded node
    /// matches, a default-constructed node is used for the report.
    /// </summary>
    public void UnlockAchievement(AchievementType achievement)
    {
        if (Scores.Instance.Achievements.Contains(achievement.ToString()))
        {
            return;
        }
        GameControllers.TrackEvent("UnlockAchievement", achievement.ToString());
        var currentNode = new AchievementNode();
        foreach (var node in achievements)
        {
            if (node.AchievementName != achievement) continue;
            currentNode = node;
            break;
        }
        // The name is stored before the report and regardless of its result. An achievement earned
        // while signed out is therefore only kept locally, and a failed report is just logged.
        // This method will not send either one again.
        Scores.Instance.Achievements.Add(achievement.ToString());
        if (LoadSaveManager.IsLogined())
        {
            Social.ReportProgress(currentNode.GooglePlayID, 100.0f, success =>
            {
                Debug.Log("success: " + success);
            });
        }
    }

    private void OnDestroy()
    {
        // Unsubscribing from the static event stops Scores from calling into a destroyed
        // component.
        Scores.OnValueChanged -= OnValueChanged;
    }

    private void Awake()
    {
        Instance = this;
        // Awake runs before Start, so this list is loaded before the event subscription can
        // trigger any unlock lookup.
        achievements = Achievements.Load().achievements;
    }

    private void Start ()
    {
        Scores.OnValueChanged += OnValueChanged;
        if (!LoadSaveManager.IsLogined())
        {
            return;
        }
        // PlayerCentered with one row fetches the player's own entry. PlayerScore is null when the
        // player has no score on the board; the local score is then reported against 0.
        PlayGamesPlatform.Instance.LoadScores(
                                              leaderboardName,
                                              LeaderboardStart.PlayerCentered,
                                              1,
                                              LeaderboardCollection.Public,
                                              LeaderboardTimeSpan.AllTime, (LeaderboardScoreData scores) =>
                                                  {
                                                     if (scores.PlayerScore == null)
                                                     {
                                                        OnLeaderboardScoreLoaded(0);
                                                        return;
                                                     }
                                                     long score = scores.PlayerScore.value;
                                                     // The long leaderboard value is cast to int so it
                                                     // can be compared with Points.
                                                     OnLeaderboardScoreLoaded((int) score);
                                                 });
    }

    private string leaderboardName = "YOUR_LEADERBOARD_ID";

    /// <summary>
    /// Unlike ReportScore, this does not check sign-in, and the callback ignores the success flag.
    /// </summary>
    public void ReportTime(string leaderboardName, int time)
    {
        PlayGamesPlatform.Instance.ReportScore(
                                               time,
                                               leaderboardName, success => { });
    }

    private string _saveName = "SmashCar3DScore";

    public static void ShowLeaderBoard(string leaderboardName)
    {
        PlayGamesPlatform.Instance.ShowLeaderboardUI(leaderboardName);
    }

    /// <summary>
    /// Requests the top 3 all-time public scores for the given board. An empty result leaves the
    /// stored best scores untouched. Otherwise the current map's list is cleared, refilled with
    /// each entry's user id and its value cast to int, and written back with SetCurrentMapScore.
    /// </summary>
    public void GetLeader(string leaderboardName)
    {
        PlayGamesPlatform.Instance.LoadScores(
                                              leaderboardName,
                                              LeaderboardStart.TopScores,
                                              3,
                                              LeaderboardCollection.Public,
                                              LeaderboardTimeSpan.AllTime, (LeaderboardScoreData scores) =>
                                                  {
                                                     if (scores.Scores.Length == 0)
                                                     {
                                                        return;
                                                     }
                                                     var mapScore = Scores.Instance.GetCurrentMapScore();
                                                     mapScore.BestScores.Clear();
                                                     var i = 0;
                                                     foreach (var score in scores.Scores)
                                                     {
                                                          mapScore.BestScores.Add(new BestScore(score.userID, (int) score.value));
                                                          i++;
                                                          if (i > 3)
                                                          {
                                                              break;
                                                          }
                                                     }
                                                     Scores.Instance.SetCurrentMapScore(mapScore);
                                                 });
    }

    private void OnLeaderboardScoreLoaded(int serverScore)
    {
        // Only a strictly higher local total is sent, so this path does not push an equal or lower
        // value to the board.
        if (Scores.Instance.Points > serverScore)
        {
            ReportScore(Scores.Instance.Points, leaderboardName);
        }
    }

    /// <summary>
    /// Returns silently when signed out, and the success flag is discarded.
    /// </summary>
    public void ReportScore(int score, string ldbName)
    {
        if (!LoadSaveManager.IsLogined())
        {
            return;
        }
        PlayGamesPlatform.Instance.ReportScore(
                                               score,
                                               ldbName, success => { });
    }
}
