/*
 * Draws one opponent's marker in a race HUD: each frame it shows the car's place, its health
 * colour, and either its emblem or a destroyed image. SetCarController must run first, since
 * Update reads the car it stores.
 */
using UnityEngine;
using UnityEngine.UI;

public class EnemyCircleController : MonoBehaviour
{
	public void SetCarController(CarDamageManager carDamageManager)
	{
		this._enemyCar = carDamageManager;
		this._enemyCarCustomisation = carDamageManager.GetComponent<CarCustomisationManager>();
		if (carDamageManager.ActiveCarType == ActiveCarType.LOCAL_AI || carDamageManager.ActiveCarType == ActiveCarType.NETWORK_AI)
		{
			// Cars driven by AI get a picture at 70% opacity.
			this._enemyPicture.color = new Color(1f, 1f, 1f, 0.7f);
		}
	}

	public void Update()
	{
		// Places are zero-based: places 0 to 2 get a place colour, 3 and beyond a transparent one,
		// and the text shows place + 1.
		this._placePicture.color = ((this._enemyCar.CurrentPlace >= 3) ? new Color(0f, 0f, 0f, 0f) : EnemyCircleController.GetPlaceColor(this._enemyCar.CurrentPlace));
		this._enemyNumberText.text = (this._enemyCar.CurrentPlace + 1).ToString();
		if (this._enemyCar.Destroyed)
		{
			this._enemyPicture.gameObject.SetActive(false);
			this._destroyImage.gameObject.SetActive(true);
			this._enemyHealth.color = HealthController.DefaultHealthColor;
			// Returning here stops the emblem from being loaded once the car is destroyed.
			return;
		}
		// The emblem sprite is loaded only once, on the first frame the customisation reports a
		// non-empty name.
		if (!this._emblemeSetted && this._enemyCarCustomisation.Embleme != string.Empty)
		{
			this._emblemeSetted = true;
			this._enemyPicture.sprite = Resources.Load<Sprite>("emblemes/" + this._enemyCarCustomisation.Embleme);
		}
		this._enemyHealth.color = this._enemyCar.HealthColor;
	}

	public static Color GetPlaceColor(int place)
	{
		switch (place)
		{
		case 0:
			return MyColorUtility.HexToColor("ffd700");
		case 1:
			return MyColorUtility.HexToColor("d9d7d7");
		case 2:
			return MyColorUtility.HexToColor("cc6633");
		default:
			return Color.white;
		}
	}

	private CarDamageManager _enemyCar;

	private CarCustomisationManager _enemyCarCustomisation;

	[SerializeField]
	private Image _enemyPicture;

	[SerializeField]
	private Image _placePicture;

	[SerializeField]
	private Image _enemyHealth;

	[SerializeField]
	private Image _destroyImage;

	[SerializeField]
	private Text _enemyNumberText;

	private bool _emblemeSetted;
}
