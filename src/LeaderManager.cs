using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One row of the in-race leaderboard (EnemyTableController's leader prefab): place, player name
/// and points of its car, refreshed every frame, the rows in the order of the places.
/// </summary>
public class LeaderManager : MonoBehaviour
{
    [SerializeField] private Text _placeText;
    [SerializeField] private Text _nameText;
    [SerializeField] private Text _pointsText;

    private CarDamageManager _car;

    public void SetCarController(CarDamageManager car)
    {
        _car = car;
        if (_nameText && car.CarCustomisationManager)
        {
            _nameText.text = car.CarCustomisationManager.UserName;
        }
    }

    private void Update()
    {
        if (!_car)
        {
            return;
        }
        transform.SetSiblingIndex(_car.CurrentPlace);
        if (_placeText)
        {
            _placeText.text = (_car.CurrentPlace + 1).ToString();
        }
        if (_pointsText)
        {
            _pointsText.text = _car.Points.ToString();
        }
    }
}
