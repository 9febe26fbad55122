// Stand-in for Google Play Games plugin types (GooglePlayGames.BasicApi, .BasicApi.SavedGame): config, leaderboard data, saved-game API.
using System;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi
{
    public enum LeaderboardStart { TopScores = 1, PlayerCentered = 2 }

    public enum LeaderboardCollection { Public = 1, Social = 2 }

    public enum LeaderboardTimeSpan { Daily = 1, Weekly = 2, AllTime = 3 }

    public enum DataSource { ReadCacheOrNetwork, ReadNetworkOnly }

    public class LeaderboardScoreData
    {
        public LeaderboardScoreData(IScore playerScore, IScore[] scores)
        {
            PlayerScore = playerScore;
            Scores = scores;
        }

        /// <summary>The signed-in player's entry; null when the player has no score on the board.</summary>
        public IScore PlayerScore { get; }
        public IScore[] Scores { get; }
    }

    public class PlayGamesClientConfiguration
    {
        public static readonly PlayGamesClientConfiguration DefaultConfiguration = new Builder().Build();

        PlayGamesClientConfiguration(bool enableSavedGames) { EnableSavedGames = enableSavedGames; }

        public bool EnableSavedGames { get; }

        public class Builder
        {
            bool savedGames;
            public Builder EnableSavedGames() { savedGames = true; return this; }
            public PlayGamesClientConfiguration Build() => new PlayGamesClientConfiguration(savedGames);
        }
    }
}

namespace GooglePlayGames.BasicApi.SavedGame
{
    public enum ConflictResolutionStrategy { UseLongestPlaytime, UseOriginal, UseUnmerged, UseManual, UseLastKnownGood, UseMostRecentlySaved }

    public enum SavedGameRequestStatus { Success = 1, TimeoutError = -1, InternalError = -2, AuthenticationError = -3, BadInputError = -4 }

    public interface ISavedGameMetadata { }

    public struct SavedGameMetadataUpdate
    {
        public class Builder
        {
            /// <summary>
            /// The description is dropped in this stub, unlike the plugin, whose builder carries it
            /// into the update that CommitUpdate applies.
            /// </summary>
            public Builder WithUpdatedDescription(string description) => this;
            public SavedGameMetadataUpdate Build() => new SavedGameMetadataUpdate();
        }
    }

    public interface ISavedGameClient
    {
        void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy,
            Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
        void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback);
        void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData,
            Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
    }
}
