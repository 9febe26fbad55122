/// <summary>
/// Button layout of a dialogue window.
/// </summary>
public enum DialogueMode
{
    OK,
    YES_NO,
    APPLY_CANCEL,
    REWARD
}
