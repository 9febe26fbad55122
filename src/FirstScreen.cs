/*
 * Waits until the shared Scores instance exists, creating it with Scores.Load after about five
 * seconds of waiting, then spawns the GameControllers prefab and loads the MainLoad scene.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class FirstScreen : MonoBehaviour
{
    private void Start()
    {
        StartCoroutine(LoadMainScene());
    }

    IEnumerator LoadMainScene()
    {
        float time = 0;
        // Loops until another component or the fallback assigns Scores.Instance.
        while (Scores.Instance == null)
        {
            yield return new WaitForSeconds(Time.deltaTime);
            time += Time.deltaTime;
            if (time < 5)
            {
                continue;
            }
            Scores.Instance = Scores.Load(string.Empty);
            yield return new WaitForSecondsRealtime(0.1f);
        }

        Instantiate(Resources.Load<GameObject>("GameControllers"));

        SceneManager.LoadSceneAsync("MainLoad");
    }
}
