/*
 * Caches the Text component on the same object when Start runs.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class NewsManager : MonoBehaviour
{
    private Text _text;

    private void Start()
    {
        _text = GetComponent<Text>();
    }
}
