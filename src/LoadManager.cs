/*
 * Loads the map named by Scores.Instance.CurrentMap behind a loading screen whose background is
 * that map's image from Resources. LoadLevelWithBar is a coroutine that waits for unused assets to
 * unload, sets time scale to 1, subscribes to sceneLoaded, then loads the map from the build's
 * scene list or else from an asset bundle. When a scene finishes loading, SceneLoaded unsubscribes
 * and destroys this loading object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using AssetBundles;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LoadManager : MonoBehaviour {
    public Image background;
    Animator _animator;
    private string _assetName = string.Empty;
    #region Start

    private void Awake() {
        _animator = GetComponent<Animator>();
    }

    private void OnEnable() {
        // Runs on every enable; map "Forest" loads the sprite at Images/Forest.
        background.sprite = Resources.Load<Sprite>("Images/" + Scores.Instance.CurrentMap);
    }

    #endregion
    #region Methods

    public IEnumerator LoadLevelWithBar() {
        yield return new WaitForSecondsRealtime(Time.unscaledDeltaTime);
        AsyncOperation unloadAssetsAsync = Resources.UnloadUnusedAssets();
        while (!unloadAssetsAsync.isDone) {
            yield return new WaitForSecondsRealtime(Time.unscaledDeltaTime);
        }

        Time.timeScale = 1f;
        GameControllers.Instance.DisableSubImage();
        // Subscribed before the load starts, so this load's sceneLoaded event reaches SceneLoaded.
        SceneManager.sceneLoaded += SceneLoaded;

        if (Application.CanStreamedLevelBeLoaded(Scores.Instance.CurrentMap)) {
            SceneManager.LoadSceneAsync(Scores.Instance.CurrentMap, LoadSceneMode.Single);
        } else {
            // Bundle name drops spaces and lowercases: "Dark Forest" becomes "darkforest".
            _assetName = Scores.Instance.CurrentMap.Replace(" ", string.Empty).ToLower();
            Scores.Instance.LastLoadedScene = _assetName;
            AssetBundleLoadOperation request = AssetBundleManager.LoadLevelAsync(_assetName, Scores.Instance.CurrentMap, false);
            if (request == null) {
                yield break;
            }

            yield return StartCoroutine(request);
        }
    }

    void SceneLoaded(Scene scene, LoadSceneMode sceneMode) {
        // Unsubscribes first so the handler runs only once for this object.
        SceneManager.sceneLoaded -= SceneLoaded;
        Destroy(gameObject);
    }

    IEnumerator HideAnimation() {
        _animator.Play("Hide");
        yield return new WaitForSecondsRealtime(Time.unscaledDeltaTime);
        float time = 0f;

        // Loops until the Hide state has played through once and at least one second of unscaled
        // time has passed.
        while (_animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f || time < 1f) {
            time += Time.unscaledDeltaTime;
            yield return new WaitForSecondsRealtime(Time.unscaledDeltaTime);
        }

        Time.timeScale = 1f;
    }

    #endregion
}
