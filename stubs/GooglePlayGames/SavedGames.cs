// Stand-in for the Google Play Games saved-games client: saves are files under Application.persistentDataPath/PlayGamesSaves.
using System;
using System.IO;
using System.Text.RegularExpressions;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;

namespace GooglePlayGames
{
    class LocalSavedGame : ISavedGameMetadata
    {
        public bool IsOpen { get; set; }
        public string Filename { get; set; }
        internal string Path => System.IO.Path.Combine(LocalSavedGameClient.Folder, Filename);
    }

    /// <summary>Open, read and commit saves, each answered at once; every call needs a signed-in player.</summary>
    class LocalSavedGameClient : ISavedGameClient
    {
        static readonly Regex ValidName = new Regex("^[a-zA-Z0-9._~-]{1,100}$");
        readonly PlayGamesPlatform platform;

        internal LocalSavedGameClient(PlayGamesPlatform platform) { this.platform = platform; }

        internal static string Folder => Path.Combine(Application.persistentDataPath, "PlayGamesSaves");

        /// <summary>
        /// Unlike the plugin, the data source and conflict strategy are ignored here, and the
        /// callback runs before the call returns.
        /// </summary>
        public void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy,
            Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
        {
            if (!platform.IsAuthenticated()) { callback(SavedGameRequestStatus.AuthenticationError, null); return; }
            if (filename == null || !ValidName.IsMatch(filename)) { callback(SavedGameRequestStatus.BadInputError, null); return; }
            callback(SavedGameRequestStatus.Success, new LocalSavedGame { Filename = filename, IsOpen = true });
        }

        public void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback)
        {
            var status = Check(metadata);
            var save = (LocalSavedGame)metadata;
            completedCallback(status, status != SavedGameRequestStatus.Success ? null
                : File.Exists(save.Path) ? File.ReadAllBytes(save.Path) : new byte[0]);
        }

        /// <summary>
        /// In this stub updateForMetadata is ignored, unlike the plugin, which applies it to the
        /// save's metadata.
        /// </summary>
        public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData,
            Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
        {
            var status = Check(metadata);
            if (status != SavedGameRequestStatus.Success || updatedBinaryData == null)
            {
                callback(status == SavedGameRequestStatus.Success ? SavedGameRequestStatus.BadInputError : status, null);
                return;
            }
            var save = (LocalSavedGame)metadata;
            Directory.CreateDirectory(Folder);
            File.WriteAllBytes(save.Path, updatedBinaryData);
            callback(SavedGameRequestStatus.Success, new LocalSavedGame { Filename = save.Filename });
        }

        SavedGameRequestStatus Check(ISavedGameMetadata metadata) =>
            !platform.IsAuthenticated() ? SavedGameRequestStatus.AuthenticationError
            : metadata is LocalSavedGame save && save.IsOpen ? SavedGameRequestStatus.Success
            : SavedGameRequestStatus.BadInputError;
    }
}
