/*
 * Shows in-game UI messages: join and leave notices, XP popups, damage notices, level-up banners
 * and a start countdown. Awake stores the static Instance and subscribes to Scores.OnValueChanged,
 * and OnDestroy undoes both. The static ShowMessage, ShowInfo and ShowDamageInfo forward to
 * private overloads only while an Instance exists, so calls made with no live instance do nothing.
 * Each overload builds localized text from a UserNetworkState and instantiates a prefab under one
 * of three containers, throwing for states it does not handle. CountDownMessage is a coroutine
 * that the caller must start.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class InGameMessages : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and reset to null in OnDestroy. The static wrappers check it before forwarding.
    /// </summary>
    public static InGameMessages Instance;

    [SerializeField]
    private RectTransform _countdownText;

    [SerializeField]
    private Transform _serverMessageTransform;

    [SerializeField]
    private GameObject _serverMessagePrefab;

    [SerializeField]
    private Transform _middleMessageTransform;

    [SerializeField]
    private GameObject _middleMessagePrefab;

    [SerializeField]
    private GameObject _middleLevelMessagePrefab;

    [SerializeField]
    private GameObject _middleSimpleMessagePrefab;

    [SerializeField]
    private Transform _userMessagesTransform;

    [SerializeField]
    private GameObject _userMessageGameObject;

    private void Awake()
    {
        Instance = this;

        // Removed again in OnDestroy; otherwise the static event would keep calling into a
        // destroyed object.
        Scores.OnValueChanged += OnValueChanged;
    }

    /// <summary>
    /// Only LEVEL produces output: a level-up banner whose hex text shows the new value, so going
    /// from level 4 to 5 shows "5". Every other value type is ignored.
    /// </summary>
    private void OnValueChanged(ValueType type, int oldValue, int newValue)
    {
        switch (type)
        {
            case ValueType.MONEY:
                break;
            case ValueType.TIME:
                break;
            case ValueType.POINTS:
                break;
            case ValueType.RANK:
                break;
            case ValueType.LEVEL:
                var midMessage = Instantiate(_middleLevelMessagePrefab, _middleMessageTransform);
                midMessage.transform.Find("Hex Image/Text").GetComponent<Text>().text = newValue.ToString();
                break;
            case ValueType.GOLD:
                break;
            case ValueType.CUPS:
                break;
            case ValueType.NICKNAME:
                break;
            case ValueType.COUNTRY:
                break;
            case ValueType.DISTANCE:
                break;
            case ValueType.FLYING:
                break;
            case ValueType.PLAYED:
                break;
            case ValueType.DESTROYED:
                break;
            case ValueType.REPAIRED:
                break;
            case ValueType.PLACE:
                break;
            case ValueType.EMBLEME:
                break;
        }
    }

    /// <summary>
    /// Passing true shows all three message areas and false hides them.
    /// </summary>
    public void ShowMessages(bool open)
    {
        _middleMessageTransform.gameObject.SetActive(open);
        _userMessagesTransform.gameObject.SetActive(open);
        _serverMessageTransform.gameObject.SetActive(open);
    }

    /// <summary>
    /// Shows 3, 2 and 1 in turn, each for just over one second while the text shrinks from 350x350
    /// toward zero, then hides the text and calls actionAfter. It uses scaled Time.deltaTime, so
    /// while timeScale is 0 it does not advance.
    /// </summary>
    public IEnumerator CountDownMessage(Action actionAfter)
    {
        var countDownValue = 3;
        while (countDownValue > 0)
        {
            _countdownText.gameObject.SetActive(true);
            _countdownText.GetComponent<Text>().text = countDownValue.ToString();
            var time = 0f;
            var startSize = new Vector2(350f, 350f);
            while (time <= 1f)
            {
                time += Time.deltaTime;
                // At time 0.5 the size is 175x175. On the last frame time can pass 1, but Lerp
                // clamps its factor, so the size ends at zero.
                _countdownText.sizeDelta = Vector2.Lerp(startSize, Vector2.zero, time / 1f);
                yield return null;
            }
            _countdownText.gameObject.SetActive(false);
            countDownValue--;
        }
        actionAfter();
    }

    /// <summary>
    /// Messages sent when no Instance exists are dropped without error.
    /// </summary>
    public static void ShowMessage(UserNetworkState networkState, string playerName, string secondPlayerName = "", bool need = false)
    {
        if (Instance)
        {
            Instance.ShowMessage(networkState, playerName, secondPlayerName);
        }
    }

    private void ShowMessage(UserNetworkState networkState, string playerName, string secondPlayerName = "")
    {
        string message;
        var color = Color.white;
        // Destroy puts secondPlayerName before the localized phrase and playerName after it; every
        // other handled state starts with playerName. Destroy, NowLeader and Refreshed also change
        // the colour from white. Any state not listed throws ArgumentOutOfRangeException.
        switch (networkState)
        {
            case UserNetworkState.Connected:
                message = playerName + " " + LanguageManager.GetWordOfCurrentLanguage("Connected To Game");
                break;
            case UserNetworkState.Disconnected:
                message = playerName + " " + LanguageManager.GetWordOfCurrentLanguage("Disconnected From Game");
                break;
            case UserNetworkState.Destroy:
                message = secondPlayerName + " " + LanguageManager.GetWordOfCurrentLanguage("Destroy Player") + " " + playerName;
                color = MyColorUtility.HexToColor("f94545");
                break;
            case UserNetworkState.NowLeader:
                message = playerName + " " + LanguageManager.GetWordOfCurrentLanguage("Now Leader");
                color = MyColorUtility.HexToColor("fcd716");
                break;
            case UserNetworkState.Refreshed:
                message = playerName + " " + LanguageManager.GetWordOfCurrentLanguage("Refreshed");
                color = Color.cyan;
                break;
            default:
                throw new ArgumentOutOfRangeException("networkState", networkState, null);
        }

        // Each call adds a new object under the server container. Passing true lets
        // GetComponentInChildren find the Text even when it is inactive.
        var serverMessage = Instantiate(_serverMessagePrefab, _serverMessageTransform).GetComponentInChildren<Text>(true);
        serverMessage.text = message;
        serverMessage.color = color;
    }

    /// <summary>
    /// Returns null when no Instance exists and also when the instance takes the simple-message
    /// branch, so callers must check for null.
    /// </summary>
    public static MiddleMessageController ShowInfo(UserNetworkState networkState, int points, bool b = false)
    {
        if (Instance)
        {
            return Instance.ShowInfo(networkState, points);
        }

        return null;
    }

    private MiddleMessageController ShowInfo(UserNetworkState networkState, int points)
    {
        string message;
        switch (networkState)
        {
            case UserNetworkState.Drift:
                message = LanguageManager.GetWordOfCurrentLanguage("Crazy Drift");
                break;
            case UserNetworkState.Flying:
                message = LanguageManager.GetWordOfCurrentLanguage("Crazy Fly");
                break;
            case UserNetworkState.FirstKill:
                message = LanguageManager.GetWordOfCurrentLanguage("First Kill");
                break;
            default:
                throw new ArgumentOutOfRangeException("networkState", networkState, null);
        }

        // A points value of -1 selects the simple prefab: only the first text is shown and null is
        // returned. Any other value, including 0, uses the MiddleMessageController prefab with
        // multiplier 1, so 150 shows "150 XP" and "X1".
        if (points == -1)
        {
            var simpleFlyingMessageObj = Instantiate(_middleSimpleMessagePrefab, _middleMessageTransform);
            simpleFlyingMessageObj.transform.Find("First Text").GetComponent<Text>().text = message;
            simpleFlyingMessageObj.transform.Find("Second Text").gameObject.SetActive(false);
        }
        else
        {
            var flyingMessageObj = Instantiate(_middleMessagePrefab, _middleMessageTransform).GetComponent<MiddleMessageController>();
            flyingMessageObj.SetText(message, points, 1);
            return flyingMessageObj;
        }

        return null;
    }

    public static void ShowDamageInfo(UserNetworkState networkState, string playerName, bool need = false)
    {
        if (Instance)
        {
            Instance.ShowDamageInfo(networkState, playerName);
        }
    }

    /// <summary>
    /// Accepts only Hit and Damage. The nickname and the localized word go into fixed child paths
    /// of the user-message prefab, and those paths must exist.
    /// </summary>
    private void ShowDamageInfo(UserNetworkState networkState, string playerName)
    {
        string message;
        switch (networkState)
        {
            case UserNetworkState.Hit:
                message = LanguageManager.GetWordOfCurrentLanguage("Hit");
                break;
            case UserNetworkState.Damage:
                message = LanguageManager.GetWordOfCurrentLanguage("Damage");
                break;
            default:
                throw new ArgumentOutOfRangeException("networkState", networkState, null);
        }
        var damageMessage = Instantiate(_userMessageGameObject, _userMessagesTransform);
        damageMessage.transform.Find("Mask Completed/Nickname").GetComponent<Text>().text = playerName;
        damageMessage.transform.Find("Mask Text/Background/Text").GetComponent<Text>().text = message;
    }

    private void OnDestroy()
    {
        // Unsubscribes before clearing Instance, so no event reaches this object after it is
        // destroyed.
        Scores.OnValueChanged -= OnValueChanged;
        Instance = null;
    }
}
