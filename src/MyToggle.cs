/*
 * Implements a switch: releasing the pointer flips isOn unless IsBlocked is set, raises
 * ChangeChecked and animates the knob and background. Start runs the animation once, which also
 * raises ChangeChecked with the initial value.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

public class MyToggle : MonoBehaviour, IPointerUpHandler, IPointerDownHandler
{
    public bool IsBlocked;
    public bool isOn;
    [SerializeField]
    private RectTransform _toggle;
    [SerializeField]
    private RectTransform _backgroundOn;

    /// <summary>
    /// Starts with an empty handler, so raising the event with no subscribers does not throw.
    /// </summary>
    public event Action<bool> ChangeChecked = a => { };

    private void Start()
    {
        StartCoroutine(IsOnChecked());
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (IsBlocked)
        { return; }
        isOn = !isOn;
        StartCoroutine(IsOnChecked());
    }

    private IEnumerator IsOnChecked()
    {
        var time = 0f;
        ChangeChecked(isOn);
        while (time < 0.1f)
        {
            // Time advances by half the unscaled frame time, so the 0.1 threshold takes about 0.2
            // real seconds. The knob moves between x -3 and 92. Clamping turns -3 into 30 and 158
            // into 156, so the background width animates between 30 and 156.
            time += Time.unscaledDeltaTime / 2f;
            _toggle.anchoredPosition = Vector2.Lerp(new Vector2(isOn ? -3 : 92f, 0f), new Vector2(isOn ? 92f : -3f, 0f), time / 0.1f);
            _backgroundOn.sizeDelta = Vector2.Lerp(new Vector2(Mathf.Clamp(isOn ? -3 : 158f,30,156), 59f), new Vector2(Mathf.Clamp(isOn ? 156 : -3f,30,156), 59f), time / 0.1f);
            yield return new WaitForSecondsRealtime(Time.unscaledDeltaTime / 2f);
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
    }
}
