using System.Collections;
using AssetBundles;
using UnityEngine;

/// <summary>
/// Startup loader. It frees unused assets, sets up asset bundles, grants the starter car on first
/// run and opens the main menu.
/// </summary>
public class VideoLoad : MonoBehaviour
{   
    private const bool needLoad = false;
    private bool _needSee;
    private bool _waitTutorial;
    private bool _loadTutorial;

    private void Start()
    {
        StartLoad();
    }

    /// <summary>
    ///     Запускаем процесс загрузки
    /// </summary>
    public void StartLoad()
    {
        StartCoroutine(LoadLevelWithBar());
    }

    /// <summary>
    ///     Процесс скачки файлов в кэш (только Android!!!!!!!!!), на iOS обратитесь к документации.
    /// </summary>
    public void Load()
    {
        // The OBB is fetched only when the main or the patch file is missing.
        if (GooglePlayDownloader.RunningOnAndroid())
        {
            string expPath = GooglePlayDownloader.GetExpansionFilePath();
            if (expPath == null)
            {
                Debug.Log("External storage is not available!");
            }
            else
            {
                string mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);
                string patchPath = GooglePlayDownloader.GetPatchOBBPath(expPath);

                Debug.Log("Main = ..." + (mainPath == null ? " NOT AVAILABLE" : mainPath.Substring(expPath.Length)));
                Debug.Log("Patch = ..." + (patchPath == null ? " NOT AVAILABLE" : patchPath.Substring(expPath.Length)));

                if (mainPath == null || patchPath == null)
                {
                    GooglePlayDownloader.FetchOBB();
                }
            }
        }
        else
        {
            Debug.Log("Use GooglePlayDownloader only on Android device!");
        }
    }

    /// <summary>
    ///     Выгружает неиспользуемые ассеты, инициализирует бандлы и загружает главное меню
    /// </summary>
    /// <returns></returns>
    private IEnumerator LoadLevelWithBar()
    {
        AsyncOperation unloadOperation = Resources.UnloadUnusedAssets();
        while (!unloadOperation.isDone)
        {
            // Polls in real time so a changed timeScale can't stall loading.
            yield return new WaitForSecondsRealtime(Time.unscaledDeltaTime);
        }
        yield return StartCoroutine(Initialize());

        // First run marks the tutorial passed and grants "Camaro". CurrentCar must be set before
        // the two getters that read it. SetvalueByType gets the negated cost, so the price is
        // charged, and saves, so the car is marked bought before it.
        if (!Scores.Instance.TutorialPassed)
        {
            Scores.Instance.TutorialPassed = true;
            Scores.Instance.CurrentCar = "Camaro";
            CarStruct curCar = Scores.Instance.GetCurrentCar();
            SelfScore curCarScore = Scores.Instance.GetCurrentCarScore();
            curCarScore.Buyed = true;
            Scores.SetvalueByType(curCar.CostType, -curCar.Cost);
            _waitTutorial = false;
            _loadTutorial = false;
        }

        GameControllers.Instance.GameState = GameState.MAIN_MENU;
        // The bundle name is the scene name without spaces in lower case: "menuscene".
        string mapName = "MenuScene".Replace(" ", string.Empty).ToLower();
        AssetBundleLoadOperation bundle = AssetBundleManager.LoadLevelAsync(mapName, "MenuScene", false);
        if (bundle != null)
        {
            yield return StartCoroutine(bundle);
        }
    }

    private static void InitializeSourceURL()
    {
        // Must be set before AssetBundleManager.Initialize reads the base URL.
        AssetBundleManager.SetSourceAssetBundleURL(Application.streamingAssetsPath + "/AssetBundles/");
    }

    private IEnumerator Initialize()
    {
        InitializeSourceURL();
        Debug.Log("AssetBundlePath " + AssetBundleManager.BaseDownloadingURL);
        AssetBundleLoadManifestOperation request = AssetBundleManager.Initialize();

        // A null request means there is nothing to wait for, and loading carries on.
        if (request != null)
        {
            yield return StartCoroutine(request);
        }
    }
}
