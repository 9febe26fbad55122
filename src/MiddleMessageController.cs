/*
 * Shows an XP popup that removes itself after DestroyTime seconds. A static list shared by every
 * instance caps how many are visible at _maxMessages: extra popups start inactive, and a destroyed
 * popup activates the next one waiting.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MiddleMessageController : MonoBehaviour
{
    [SerializeField]
    private int _maxMessages;

    [SerializeField]
    private Text _nameText;

    [SerializeField]
    private Text _xpText;

    [SerializeField]
    private Text _multiplierText;

    public float DestroyTime = 2f;

    private static List<GameObject> _messages = new List<GameObject>();

    private void Awake()
    {
        _messages.Add(gameObject);
        // With _maxMessages of 3, the fourth popup starts hidden. Inactive popups do not run
        // Update, so their timers wait until they are shown.
        if (_messages.Count > _maxMessages)
        {
            gameObject.SetActive(false);
        }
    }

    private void Update()
    {
        DestroyTime -= Time.deltaTime;
        if (DestroyTime < 0)
        {
            Destroy(gameObject);
        }
    }

    public void SetText(string text, int value, int mult)
    {
        // Passing an empty text keeps the name already set in the prefab.
        if (text != string.Empty)
        {
            _nameText.text = text;
        }
        _xpText.text = value + " XP";
        _multiplierText.text = "X" + mult;
    }

    private void OnDestroy()
    {
        // Activates the entry at index _maxMessages, such as the fourth entry when the maximum is
        // 3, before this popup leaves the list.
        if (_messages.Count > _maxMessages)
        {
            _messages[_maxMessages].SetActive(true);
        }
        _messages.Remove(gameObject);
    }
}
