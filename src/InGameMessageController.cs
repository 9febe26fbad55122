/*
 * Shows a pop-up message that fades out over three seconds and then destroys itself, with at most
 * five messages visible at once.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class InGameMessageController : MonoBehaviour
{
    /// <summary>
    /// Static list shared by all messages, in creation order. Any message past the fifth starts
    /// hidden.
    /// </summary>
    private static List<GameObject> _messages = new List<GameObject>();
    private const float NeedLiveTime = 3f;

    private Text _text;
    private Image _image;
    private Color _imageColor;
    private Color _color;
    private float _liveTime;

    private void Awake() {
        _messages.Add(gameObject);
        // A hidden message gets no Update calls, so its three-second fade only starts once it is
        // shown.
        if(_messages.Count > 5) gameObject.SetActive(false);
    }

    private void Start()
    {
        _text = GetComponentInChildren<Text>();
        _image = GetComponentInChildren<Image>();
        _imageColor = _image.color;
        _color = _text.color;
    }

    void Update () {
        _liveTime += Time.deltaTime;
        // Text and image alpha fall linearly to 0 over three seconds; the object is destroyed on
        // the first frame at or past that time.
        _color.a = Mathf.Lerp(1f, 0, _liveTime / NeedLiveTime);
        _imageColor.a = Mathf.Lerp(1f, 0, _liveTime / NeedLiveTime);
        _text.color = _color;
	    _image.color = _imageColor;
	    if(_liveTime < NeedLiveTime) {
	        return;
	    }
	    Destroy(gameObject);
    }

    private void OnDestroy() {
        // If messages are waiting, the sixth one is shown before this one is removed from the
        // list.
        if (_messages.Count > 5) _messages[5].SetActive(true);
        _messages.Remove(gameObject);
    }
}
