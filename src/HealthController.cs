/*
 * Colours and fills a health bar image from the Hp to MaxHp ratio of the player set through
 * SetPlayer.
 */
using UnityEngine;
using UnityEngine.UI;

public class HealthController : MonoBehaviour
{
    public static Color DefaultHealthColor = MyColorUtility.HexToColor("262626FF");
    public static Color[] HealthColors = new [] { MyColorUtility.HexToColor("BA0000FF"),
        MyColorUtility.HexToColor("BA4500FF"),
        MyColorUtility.HexToColor("D19400FF"),
        MyColorUtility.HexToColor("D9C300FF"),
        MyColorUtility.HexToColor("749D00FF"),
        MyColorUtility.HexToColor("009D00FF") };

    private CarDamageManager _player;
    [SerializeField] private Image _healthValue;


    public void SetPlayer(CarDamageManager player) {
        _player = player;
    }

    private void Update() {
        if (!_player) return;
        var value = (_player.Hp / _player.MaxHp);
        // The ratio is mapped onto the six colours: 0.5 gives (int)(6 × 0.5) = 3, which becomes
        // index 2, while 1 gives index 5 and 0 clamps to index 0.
        var colorIndex = (int) (HealthColors.Length * value);
        _healthValue.color = HealthColors[Mathf.Clamp(colorIndex - 1, 0, HealthColors.Length - 1)];
        _healthValue.fillAmount = value;
    }
}
