using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One row in the level reward list.
/// </summary>
public class LevelAwardElementUI : MonoBehaviour
{
    [SerializeField]
    private Text _awardText;

    [SerializeField]
    private Text _awardNumberText;

    [SerializeField]
    private Image _awardBoxImage;

    [SerializeField]
    private GameObject _completeText;

    public void SetAward(int index, LevelBoxAward award)
    {
        // The sprite is looked up by name, for example a BoxType of gold loads "gold_box_0" from
        // Resources.
        _awardBoxImage.sprite = Resources.Load<Sprite>(award.BoxType + "_box_0");
        _awardText.text = index + " " + LanguageManager.GetWordOfCurrentLanguage("Level");
        _awardNumberText.text = award.BoxNumbers.ToString();
        _completeText.SetActive(false);
        // A level at or above index counts as reached, so the row is marked complete and dimmed to
        // 70% alpha.
        if (Scores.Instance.Level < index)
        { return; }
        _completeText.SetActive(true);
        _awardText.color = new Color(1f, 1f, 1f, 0.7f);
        _awardNumberText.color = new Color(1f, 1f, 1f, 0.7f);
        _awardBoxImage.color = new Color(1f, 1f, 1f, 0.7f);
    }
}
