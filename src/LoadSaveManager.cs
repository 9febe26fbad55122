using System;
using System.Text;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;

/// <summary>
/// Google Play Games sign-in and cloud save (lives in the boot scene beside FirstScreen and is kept
/// across scenes). On start it signs in and, when a cloud save exists, sets Scores.Instance from it
/// before FirstScreen falls back to the local file.
/// </summary>
public class LoadSaveManager : MonoBehaviour
{
    private const string SaveName = "MyGameScores";

    public static LoadSaveManager Instance { get; private set; }

    private static ISavedGameClient SavedGames
    {
        get { return PlayGamesPlatform.Instance.SavedGame; }
    }

    public static bool IsLogined()
    {
        return PlayGamesPlatform.Instance.IsAuthenticated();
    }

    /// <summary>
    /// Gives a player without a nickname the name of the signed-in account.
    /// </summary>
    public static void RequestNickname()
    {
        if (Scores.Instance != null && IsLogined() && string.IsNullOrEmpty(Scores.Instance.Nickname))
        {
            Scores.Instance.Nickname = PlayGamesPlatform.Instance.GetUserDisplayName();
        }
    }

    private void Awake()
    {
        Instance = this;
        DontDestroyOnLoad(gameObject);
        PlayGamesPlatform.InitializeInstance(new PlayGamesClientConfiguration.Builder().EnableSavedGames().Build());
        PlayGamesPlatform.Activate();
        PlayGamesPlatform.Instance.Authenticate(success =>
        {
            if (success)
            {
                Open(LoadGame);
            }
        });
    }

    /// <summary>
    /// Uploads the saved Scores (the encrypted text as UTF-8 bytes).
    /// </summary>
    public void SaveGame(byte[] data)
    {
        Open(save => SavedGames.CommitUpdate(save,
            new SavedGameMetadataUpdate.Builder().WithUpdatedDescription("Saved " + DateTime.Now).Build(), data,
            (status, metadata) => Debug.Log("Cloud save: " + status)));
    }

    private void LoadGame(ISavedGameMetadata save)
    {
        SavedGames.ReadBinaryData(save, (status, data) =>
        {
            // Only before FirstScreen has loaded the local or default scores.
            if (status == SavedGameRequestStatus.Success && data != null && data.Length > 0 && Scores.Instance == null)
            {
                Scores.Instance = Scores.Load(Encoding.UTF8.GetString(data));
            }
        });
    }

    private static void Open(Action<ISavedGameMetadata> onOpened)
    {
        if (!IsLogined() || SavedGames == null)
        {
            return;
        }
        SavedGames.OpenWithAutomaticConflictResolution(SaveName, DataSource.ReadCacheOrNetwork,
            ConflictResolutionStrategy.UseLongestPlaytime, (status, save) =>
            {
                if (status == SavedGameRequestStatus.Success)
                {
                    onOpened(save);
                }
            });
    }
}
