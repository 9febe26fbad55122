/*
 * Reveals a message on a UI Text one character at a time, optionally playing a sound per
 * character, and lets callers cut the reveal short through Break, which also marks it finished.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class AutoType : MonoBehaviour
{
    [SerializeField]
    private AudioClip _sound;
    [SerializeField]
    private AudioSource _source;
    private Text _text;
    private string _message;
    [SerializeField]
    private float _letterPause = .02f;

    private void Awake()
    {
        _text = GetComponent<Text>();
    }

    public void SetText(string message)
    {
        Break = false;
        _message = message;
        _text.text = string.Empty;
        // Stopping any running reveal keeps two coroutines from appending to the same text.
        StopAllCoroutines();
        StartCoroutine(TypeText());
    }

    public float GetLength()
    {
        // Estimated seconds for a full reveal, e.g. 50 characters at 0.02 gives 1 second.
        return _message.Length * _letterPause;
    }

    public bool Break { get; set; }

    private IEnumerator TypeText()
    {
        var text = _message;

        for (var i = 0; i < text.Length; i++)
        {
            var letter = text[i];
            _text.text += letter;

            if (_sound)
            {
                _source.PlayOneShot(_sound);
            }

            // Checked after appending, so at least one character shows before the full message is
            // written below.
            if (Break)
                break;
            // A realtime wait keeps typing when Time.timeScale is zero.
            yield return new WaitForSecondsRealtime(_letterPause);
        }
        // Break becomes true whether the reveal completed or was cut short.
        Break = true;
        _text.text = _message;
    }

}
