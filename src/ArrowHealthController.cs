/*
 * Keeps a world-space marker floating above another car and a matching arrow on the HUD, both
 * tinted with that car's health color. Start detaches this object from its car, caches the car's
 * damage and customisation components, spawns the HUD arrow under the game panel's "Arrows" child,
 * and works out the canvas scale and edge margin. Each Update follows the car, shows the name only
 * near the transform of CarDamageManager.Instance, tints both markers, turns toward the camera and
 * calls PositionArrow. Once the car is destroyed this object destroys itself, and OnDestroy
 * removes the HUD arrow.
 */
using UnityEngine;
using UnityEngine.UI;

public class ArrowHealthController : MonoBehaviour
{
	Transform _carObjectTransform;
	CarDamageManager _carDamageManager;
	CarCustomisationManager _carCustomisationManager;
	Transform _playerTransform;
	[SerializeField] Text _playerNameText;
	[SerializeField] Image _arrowImage;
	Vector3 _screenPos;

	[SerializeField] GameObject _arrowOnScreenPrefab;
	private GameObject _arrowOnScreen;
	private Image _arrowOnScreenSprite;
	private bool _visible;
	private Camera _camera;
	private Transform _mainCamera;

	private float _realBorder;
	private bool _onScreen;

	private float _screenScaleX;
	private float _screenScaleY;
	private bool _screenScaled;
	private Vector2 _referenceResolution;

	private float _maxDistance = 40;
	private int _indicatorSize = 70;
	private int _border = 10;

	void Start()
	{
		_playerTransform = CarDamageManager.Instance.transform;
		// The parent must be read before the next line clears it. After detaching, the marker no
		// longer inherits the car's rotation, so Update copies the position by hand.
		_carObjectTransform = transform.parent;
		transform.parent = null;
		_carDamageManager = _carObjectTransform.GetComponent<CarDamageManager>();
		_carCustomisationManager = _carObjectTransform.GetComponent<CarCustomisationManager>();
		_playerNameText.text = _carDamageManager.GetComponent<CarCustomisationManager>().UserName;

		_arrowOnScreen = Instantiate(_arrowOnScreenPrefab, GameManager.Instance.transform.Find("Game Panel/Arrows"));
		_arrowOnScreen.layer = 0;
		_arrowOnScreenSprite = _arrowOnScreen.GetComponent<Image>();

		var scaler = GameManager.Instance.GetComponent<CanvasScaler>();
		if (scaler.uiScaleMode == CanvasScaler.ScaleMode.ScaleWithScreenSize)
		{
			_referenceResolution = scaler.referenceResolution;
			Vector2 screen = new Vector2(Screen.width, Screen.height);

			// Example: a 1920x1080 screen with a 1280x720 reference gives a scale of 1.5 on both
			// axes, so the 70 px indicator becomes 105 px.
			_screenScaleX = screen.x / _referenceResolution.x;
			_screenScaleY = screen.y / _referenceResolution.y;
			_screenScaled = true;
		}
		else
		{
			_screenScaled = false;
		}

		if (_screenScaled)
		{
			_indicatorSize = Mathf.RoundToInt(_indicatorSize * _screenScaleX);
		}

		// This is the distance from every screen edge that the arrow's center is kept. With the
		// 105 px indicator above it is 52.5 + 10 = 62.5.
		_realBorder = (_indicatorSize / 2f) + _border;
		_camera = Camera.main;
		_mainCamera = _camera.transform;
	}

	void Update()
	{
		if (_carDamageManager.Destroyed)
		{
			Destroy(gameObject);
			return;
		}

		transform.position = _carObjectTransform.position + new Vector3(0, 4, 0);

		_playerNameText.gameObject
					   .SetActive(Vector3.Distance(transform.position, _playerTransform.position) < _maxDistance);

		var color = _carDamageManager.HealthColor;
		_arrowImage.color = color;
		color.a = 0.7f;
		_arrowOnScreenSprite.color = color;

		// The user name may still be empty when Start runs, so it is read again each frame until
		// it is set.
		if (_playerNameText.text == string.Empty)
		{
			_playerNameText.text = _carCustomisationManager.UserName;
		}

		transform.LookAt(_mainCamera);
		// LookAt points forward at the camera. The 180° turn points forward away from it so the
		// world-space text is not mirrored.
		transform.rotation *= Quaternion.Euler(0, 180, 0);

		PositionArrow();
	}

	void PositionArrow()
	{
		Vector3 screenPos = Camera.main.WorldToScreenPoint(_carObjectTransform.position + Vector3.zero);

		float angle;

		var disp = _carObjectTransform.position - Camera.main.transform.position;
		// A target behind the camera still projects to a screen point, but a mirrored one, so this
		// flag forces the off-screen path and later flips the result.
		var behindT = Vector3.Dot(Camera.main.transform.forward, disp) < 0;

		if (screenPos.x > Screen.width - _realBorder || screenPos.x < _realBorder ||
		  screenPos.y > Screen.height - _realBorder ||
		  screenPos.y < _realBorder || behindT)
		{
			_onScreen = false;

			// To place the arrow on the border, x is first pinned to the left or right margin and
			// y follows from tan(angle). If that y passes the top or bottom margin, y is pinned
			// instead and x is derived. Example: 1920x1080 with a 62.5 margin and a target at
			// (2500, 700) gives dx 1540 and dy 160, so x = 897.5 and y ≈ 93.2, which is inside
			// 477.5.
			angle = Mathf.Atan2(screenPos.y - (Screen.height / 2f), screenPos.x - (Screen.width / 2f));

			float x, y;

			if (screenPos.x - Screen.width / 2f > 0)
			{
				x = Screen.width / 2f - _realBorder;

				y = x * Mathf.Tan(angle);
			}
			else
			{
				x = -Screen.width / 2f + _realBorder;

				y = x * Mathf.Tan(angle);
			}

			if (y > Screen.height / 2f - _realBorder)
			{
				y = Screen.height / 2f - _realBorder;

				x = y / Mathf.Tan(angle);
			}

			if (y < -Screen.height / 2f + _realBorder)
			{
				y = -Screen.height / 2f + _realBorder;

				x = y / Mathf.Tan(angle);
			}

			// Mirrors the point through the screen center to undo the inversion caused by
			// projecting from behind.
			if (behindT)
			{
				x = -x;
				y = -y;
			}

			// Converts the pixel offset from the center into the canvas reference units used as
			// localPosition.
			if (_screenScaled)
			{
				x /= _screenScaleX;
				y /= _screenScaleY;
			}

			_arrowOnScreen.transform.localPosition = new Vector3(x, y, 0);
		}
		else
		{
			_onScreen = true;
			float x = screenPos.x - (Screen.width / 2f);
			float y = screenPos.y - (Screen.height / 2f);

			if (_screenScaled)
			{
				x /= _screenScaleX;
				y /= _screenScaleY;
			}

			_arrowOnScreen.transform.localPosition = new Vector3(x, y, 0);
		}

		if (!_onScreen)
		{
			// The rotation uses the same flip as the position so the arrow points at where the car
			// really is. On screen, π/2 gives zero rotation after the −90° offset, and the sprite
			// is hidden anyway.
			angle = behindT
				? Mathf.Atan2(-(screenPos.y - (Screen.height / 2f)), -(screenPos.x - (Screen.width / 2f)))
				: Mathf.Atan2(screenPos.y - (Screen.height / 2f), screenPos.x - (Screen.width / 2f));
		}
		else
		{
			angle = Mathf.PI / 2;
		}

		_arrowOnScreenSprite.enabled = !_onScreen;

		_arrowOnScreen.transform.localEulerAngles = new Vector3(0, 0, angle * Mathf.Rad2Deg - 90);
	}

	void OnDestroy()
	{
		Destroy(_arrowOnScreen);
	}
}
