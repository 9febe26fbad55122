using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Base of the modal dialog windows. Its buttons call Yes(), No() and Close(): each runs its
/// action; Yes and No then destroy the window when _needClose is set, Close always does.
/// </summary>
public class BaseDialogueWindow : MonoBehaviour
{
    private static BaseDialogueWindow _current;

    public Action YesAction;
    public Action NoAction;
    public Action CloseAction;

    [SerializeField] protected Text _baseText;
    [SerializeField] protected Text _titleText;
    protected bool _needClose = true;

    /// <summary>
    /// True while a dialog is open (the Back button is then ignored).
    /// </summary>
    public static bool DialogActive { get; set; }

    /// <summary>
    /// Destroys the dialog opened last, if it is still open.
    /// </summary>
    public static void DestroyCurrentDialogue()
    {
        if (_current)
        {
            Destroy(_current.gameObject);
        }
    }

    protected virtual void Awake()
    {
        _current = this;
        DialogActive = true;
    }

    protected virtual void OnDestroy()
    {
        if (_current == this)
        {
            _current = null;
            DialogActive = false;
        }
    }

    public virtual void SetMode(DialogueMode mode, string baseText, string titleText = "", ValueType costType = ValueType.MONEY, int cost = 0, bool needClose = true)
    {
        _needClose = needClose;
        if (_baseText)
        {
            _baseText.text = baseText;
        }
        if (_titleText)
        {
            _titleText.text = titleText;
            _titleText.gameObject.SetActive(titleText != string.Empty);
        }
    }

    public void Yes()
    {
        if (YesAction != null)
        {
            YesAction();
        }
        if (_needClose)
        {
            Destroy(gameObject);
        }
    }

    public void No()
    {
        if (NoAction != null)
        {
            NoAction();
        }
        if (_needClose)
        {
            Destroy(gameObject);
        }
    }

    public void Close()
    {
        if (CloseAction != null)
        {
            CloseAction();
        }
        Destroy(gameObject);
    }
}
