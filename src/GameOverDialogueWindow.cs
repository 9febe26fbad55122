using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The end-of-race dialog (prefab "Game Over Dialog Window"): place, destroyed cars, money and
/// points; its button calls Yes().
/// </summary>
public class GameOverDialogueWindow : BaseDialogueWindow
{
    [SerializeField] private Text _placeText;
    [SerializeField] private Text _destroyedText;
    [SerializeField] private Text _moneyText;
    [SerializeField] private Text _pointsText;

    /// <summary>
    /// place counts from 1; -1 (no place) hides it.
    /// </summary>
    public void SetDialogueValue(int place, int destroyedCars, int money, int points)
    {
        if (_placeText)
        {
            _placeText.text = place.ToString();
            _placeText.gameObject.SetActive(place > 0);
        }
        if (_destroyedText)
        {
            _destroyedText.text = destroyedCars.ToString();
        }
        if (_moneyText)
        {
            _moneyText.text = money.ToString();
        }
        if (_pointsText)
        {
            _pointsText.text = points.ToString();
        }
    }
}
