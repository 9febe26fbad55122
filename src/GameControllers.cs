using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The persistent controller on the "GameControllers" prefab (FirstScreen instantiates it once). It
/// holds the global GameState, loads levels through the loading screen and logs analytics.
/// </summary>
public class GameControllers : MonoBehaviour
{
    #region Fields

    /// <summary>
    /// Resources path of the loading screen prefab (it carries a LoadManager).
    /// </summary>
    public const string LoadScreenPrefab = "Load Screen";

    /// <summary>
    /// Raised on every GameState assignment with (newState, lastState).
    /// </summary>
    public static event Action<GameState, GameState> GameStateChanged = delegate { };

    public static GameControllers Instance { get; private set; }

    private GameState _gameState;
    private RectTransform _subImage;

    #endregion

    #region State

    public GameState GameState
    {
        get { return _gameState; }
        set
        {
            LastState = _gameState;
            _gameState = value;
            GameStateChanged(value, LastState);
        }
    }

    public GameState LastState { get; private set; }

    private void Awake()
    {
        if (Instance && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Saves the Scores when the application is paused or quits, past SaveScore's five-second rule.
    /// </summary>
    private void OnApplicationPause(bool paused)
    {
        if (paused)
        {
            Scores.Instance.LastSaveDate = DateTime.MinValue;
            Scores.Instance.SaveScore();
        }
    }

    private void OnApplicationQuit()
    {
        OnApplicationPause(true);
    }

    public IEnumerator ChangeStateByTime(GameState state, float delay)
    {
        yield return new WaitForSecondsRealtime(delay);
        GameState = state;
    }

    /// <summary>
    /// Plays the animator state named like newState on layer 0 and waits until it has finished, in
    /// unscaled time so it also runs while the game is paused. lastState is not used: screens play
    /// their own closing states. An animator without that state is left alone.
    /// </summary>
    public static IEnumerator PlayAnim(GameState newState, GameState lastState, Animator animator)
    {
        var stateName = newState.ToString();
        if (!animator || !animator.HasState(0, Animator.StringToHash(stateName)))
        {
            yield break;
        }
        animator.Play(stateName, 0);
        yield return new WaitForSecondsRealtime(Time.unscaledDeltaTime);
        while (animator && animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f)
        {
            yield return new WaitForSecondsRealtime(Time.unscaledDeltaTime);
        }
    }

    #endregion

    #region Loading

    /// <summary>
    /// Shows the loading screen, keeps it across the scene change (its LoadManager destroys it once
    /// the new scene is loaded) and loads Scores.Instance.CurrentMap with it.
    /// </summary>
    public IEnumerator LoadLoadScene()
    {
        var loadScreen = Instantiate(Resources.Load<GameObject>(LoadScreenPrefab));
        DontDestroyOnLoad(loadScreen);
        var loadManager = loadScreen.GetComponent<LoadManager>();
        yield return loadManager.StartCoroutine(loadManager.LoadLevelWithBar());
    }

    /// <summary>
    /// Grows the level picture to the screen size, then sets the state and loads the level.
    /// </summary>
    public IEnumerator ImageToFullscreen(RectTransform subImage, RectTransform image, GameState state)
    {
        _subImage = subImage;
        var from = image.sizeDelta;
        var to = new Vector2(Screen.width, Screen.height);
        for (float t = 0f; t < 1f && image; t += Time.unscaledDeltaTime / 0.5f)
        {
            image.sizeDelta = Vector2.Lerp(from, to, t);
            yield return null;
        }
        GameState = state;
        StartCoroutine(LoadLoadScene());
    }

    /// <summary>
    /// Hides the picture grown by ImageToFullscreen once loading has started.
    /// </summary>
    public void DisableSubImage()
    {
        if (_subImage)
        {
            _subImage.gameObject.SetActive(false);
        }
        _subImage = null;
    }

    /// <summary>
    /// Sets target.sprite to the Sprite at the Resources path. The extension is ignored: Resources
    /// paths carry none.
    /// </summary>
    public IEnumerator LoadSprite(Image target, string path, string extension = ".png")
    {
        if (target)
        {
            target.sprite = Resources.Load<Sprite>(path);
        }
        yield break;
    }

    #endregion

    #region Analytics

    public static void TrackEvent(string name, string value = "", bool flag = false)
    {
        Debug.Log("Event: " + name + (value == string.Empty ? string.Empty : " = " + value) + (flag ? " (flag)" : string.Empty));
    }

    /// <summary>
    /// Hands the event to AppsFlyer (whose stand-in logs it).
    /// </summary>
    public static void TrackRichEvent(string name, Dictionary<string, string> values)
    {
        AppsFlyer.trackRichEvent(name, values);
    }

    public static string GetEnumName<T>(T value) where T : struct
    {
        return value.ToString();
    }

    #endregion
}
