/*
 * Runs the garage scene. On start it builds one selectable card for each bought car and one shop
 * placeholder for each car not yet bought. Choosing a card updates the name, type and stat bars
 * and swaps the displayed 3D model behind a black fade, then reapplies that car's skin, wheels and
 * details. Scores.Instance.CurrentCar is the shared key that decides which prefab, materials and
 * spawn point are used, and _currentCarScore supplies its styling. Game state changes are turned
 * into tutorial steps, UI animations or scene loads. Awake subscribes to the static events and
 * OnDestroy unsubscribes, so the handlers do not outlive this object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Scripts.GameStates;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.UI;

public class GarageManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake and cleared in OnDestroy, so it is null outside the garage scene's
    /// lifetime.
    /// </summary>
    public static GarageManager Instance;

    private GameObject _currentCarGameObject;
    /// <summary>
    /// Model currently on display; WaitForDestroy destroys it and instantiates a new one on every
    /// car change.
    /// </summary>
    private GameObject _currentCar;
    /// <summary>
    /// Names of bought cars in Scores.Instance.Cars order. A name's index sets its card's scroll
    /// offset and is the position ChangeCar(int) steps through.
    /// </summary>
    private List<string> _availableCars;
    /// <summary>
    /// Keyed by car name; Dictionary.Add throws if two bought cars share a name.
    /// </summary>
    private readonly Dictionary<string, Button> _carButtons = new Dictionary<string, Button>();
    private Animator _animator;
    /// <summary>
    /// Car selected when the scene opened, compared in OnDestroy to decide whether a SelectCar
    /// event is tracked.
    /// </summary>
    private string _startCar;

    [SerializeField] private GameObject _carButtonPrefab;
    [SerializeField] private GameObject _addCardPrefab;
    [SerializeField] private Transform _carsCardsPanel;

    [SerializeField] private GameObject _gameUI;

    [SerializeField] private AudioMixerGroup _audios;

    [SerializeField] private Image _tintImage;

    private Transform _cars;

    [Header("Параметры машины")]
    [SerializeField] private Image _nitroValueImage;
    [SerializeField] private Image _lastNitroValueImage;
    [SerializeField] private Image _speedValueImage;

    [SerializeField] private Image _lastSpeedValueImage;
    [SerializeField] private Image _massValueImage;
    [SerializeField] private Image _lastMassValueImage;

    [SerializeField] private FullScreen _screenManager;

    [SerializeField] private FullScreen _bigScreenManager;

    [SerializeField] private Text _currentCarNameText;

    [SerializeField] private Text _currentCarTypeText;

    [SerializeField] private RectTransform _middleField;

    [SerializeField] private GameObject _currentCarTypeImage;
    
    [SerializeField] private GameObject _vipParticles;

    /// <summary>
    /// Card image currently highlighted; null until SetValues first runs.
    /// </summary>
    private Image _selectedCard;

    /// <summary>
    /// The current and previous scores feed the paired bar images, so each "last" image shows the
    /// previously selected car's value next to the new one.
    /// </summary>
    private SelfScore _currentCarScore;
    private SelfScore _lastCarScore;

    [Header("Перемещения камеры")] 
    [SerializeField] private Transform _mainCameraTransform;
    [SerializeField] private float _wheelView;
    [SerializeField] private float _skinView;
    [SerializeField] private float _detailView;

    /// <summary>
    /// Forces career mode for everything that reads Scores while in the garage.
    /// </summary>
    private void Awake() {
        Debug.Log(GameControllers.Instance.GameState);
        _cars = GameObject.Find("Cars").transform;
        Instance = this;
        _animator = GetComponent<Animator>();
        _availableCars = new List<string>();
        Scores.Instance.GameMode = GameMode.Career;
        UpPanelManager.ToLastStateAction += ToLastState;
        GameControllers.GameStateChanged += OnGameStateChanged;
    }

  

    /// <summary>
    /// Cards are created in Scores.Instance.Cars order, so the bought cars come first and the
    /// placeholder cards follow them.
    /// </summary>
    private void Start()
    {
        var countDisable = 0;
        _startCar = Scores.Instance.CurrentCar;
        foreach (var car in Scores.Instance.Cars)
        {
            if (car.Buyed)
            {
                _availableCars.Add(car.TargetName);
                var cardInstantiate = Instantiate(_carButtonPrefab, _carsCardsPanel);
                var card = cardInstantiate.transform;
                card.Find("Not Selected").GetComponent<Image>().color =
                    ShopManager.GetColorByType(RespawnCar.GetCarGarageTypeByName(car.TargetName));
                // A locally saved screenshot of the car is preferred. If none exists, the
                // "Cars/<name>_small.jpg" image is loaded asynchronously.
                var loadSprite = _screenManager.LoadJPG(car.TargetName);
                if (loadSprite == null)
                {
                    StartCoroutine(GameControllers.Instance.LoadSprite(card.Find("Car Block/Car Image").GetComponent<Image>(), "Cars/" + car.TargetName + "_small", ".jpg"));
                }
                else
                {
                    card.Find("Car Block/Car Image").GetComponent<Image>().sprite = loadSprite.ToSprite();
                }
                card.Find("Car Name Text").GetComponent<Text>().text = LanguageManager.GetWordOfCurrentLanguage(car.TargetName);

                var carClone = car;
                // The listener looks the score up by name when clicked instead of reusing the
                // object captured here.
                card.GetComponent<Button>().onClick.AddListener(()=> SetValues(card, Scores.Instance.GetCurrentCarScore(carClone.TargetName)));
                _carButtons.Add(car.TargetName, card.GetComponent<Button>());
                // Only the card of the current car is selected at startup; the loop moves on for
                // every other bought car.
                if (carClone.TargetName != Scores.Instance.CurrentCar) continue;
                _currentCarScore = carClone;
                _lastCarScore = _currentCarScore;
                SetValues(card, carClone);
            }
            else
            {
                countDisable++;
            }
        }

        for (var i = 0; i < countDisable; i++)
        {
            Instantiate(_addCardPrefab, _carsCardsPanel)
                .GetComponent<Button>().onClick.AddListener(ToShop);
        }
        // Stays null if the current car is not among the bought ones, and then the bars are left
        // unset. Both scores are the same here, so the bars show no difference at startup.
        if (_currentCarScore != null)
        {
            _lastCarScore = _currentCarScore;
            UpgradeManager.SettingsValues(_speedValueImage, _lastSpeedValueImage, null,
                _currentCarScore.Speed, _lastCarScore.Speed, Scores.MaxSpeed);
            UpgradeManager.SettingsValues(_nitroValueImage, _lastNitroValueImage, null,
                _currentCarScore.NitroTime, _lastCarScore.NitroTime, Scores.MaxNitroTime);
            UpgradeManager.SettingsValues(_massValueImage, _lastMassValueImage, null,
                _currentCarScore.Strength, _lastCarScore.Strength, Scores.MaxStrength);
        }
        // Lets the scene react to the state it was entered in, as though a change had just
        // occurred.
        OnGameStateChanged(GameControllers.Instance.GameState, GameControllers.Instance.LastState);
    }

    /// <summary>
    /// Three passes run in order: a tutorial step or UI show for the new state, cleanup when
    /// leaving styling, then either a scene load or an animator transition.
    /// </summary>
    private void OnGameStateChanged(GameState newState, GameState lastState) {
        switch (newState) {
            case GameState.GARAGE_SKINS:
                break;
            case GameState.GARAGE_WHEELS:
                break;
            case GameState.GARAGE_DETAILS:
                break;
            case GameState.GARAGE_UPGRADE:
                TutorialManager.StaticNextState();
                break;
            case GameState.GARAGE_STYLING:
                TutorialManager.StaticNextState();
                ShowGameUi(true);
                break;
        }

        // Leaving styling always hides the game UI. Returning to the plain garage also reloads the
        // stored car, which drops any previewed styling, and refreshes its card picture from a new
        // screenshot.
        if (lastState == GameState.GARAGE_STYLING) {
            if (newState == GameState.GARAGE) {
                ChangeCar(Scores.Instance.CurrentCar);
                _screenManager.CaptureScreenshot();
                StartCoroutine(ChangeImageByTime(3.0f));
            }
            ShowGameUi(false);
        }

        switch (newState) {
            case GameState.MAIN_MENU:
                StartCoroutine(LoadScene("MenuScene"));
                break;
            case GameState.GARAGE_MENU:
                StartCoroutine(LoadScene("MenuScene"));
                break;
            case GameState.SHOP:
                StartCoroutine(LoadScene("ShopScene"));
                break;
            default:
                StartCoroutine(GameControllers.PlayAnim(newState, lastState, _animator));
                break;
        }
    }

    /// <summary>
    /// Needs _selectedCard to be set. It waits so that the screenshot started just before has time
    /// to be saved, then reads the JPG back for the card.
    /// </summary>
    private IEnumerator ChangeImageByTime(float time) {
        yield return new WaitForSeconds(time);
        _selectedCard.transform.Find("Car Block/Car Image").GetComponent<Image>().sprite =
            _screenManager.LoadJPG(Scores.Instance.CurrentCar).ToSprite();
    }

    /// <summary>
    /// Rotates only the camera's yaw. needTime is the angle difference divided by 100, so a 90°
    /// turn takes 0.9 s. The loop always runs for 2 s of unscaled time, and Vector3.Lerp clamps t
    /// at 1 once needTime has passed. Unscaled time keeps it moving when Time.timeScale is 0.
    /// </summary>
    IEnumerator MoveCameraToNewPosition(float newAngle) {
        float time = 0;
        var startAngle = _mainCameraTransform.rotation.eulerAngles;
        float needTime = Mathf.Abs(startAngle.y - newAngle) / 100;
        while (time < 2.0f) {
            _mainCameraTransform.rotation = Quaternion.Euler(Vector3.Lerp(startAngle,
                new Vector3(startAngle.x, newAngle, startAngle.z), time / needTime));
            time += Time.unscaledDeltaTime;
            yield return new WaitForSecondsRealtime(Time.unscaledDeltaTime);
        }
    }

    /// <summary>
    /// Shows the full-screen overlay and captures it, with a frame's wait before and after. It then
    /// stores the target in CurrentMap before starting the intermediate loading scene.
    /// </summary>
    private IEnumerator LoadScene(string sceneName) {
        _bigScreenManager.gameObject.SetActive(true);
        yield return new WaitForSeconds(Time.deltaTime);
        _bigScreenManager.CaptureScreenshot();
        yield return new WaitForSeconds(Time.deltaTime);
        Scores.Instance.CurrentMap = sceneName;
        StartCoroutine(GameControllers.Instance.LoadLoadScene());
    }

    /// <summary>
    /// Showing activates the UI before its animators play. Hiding only plays "Hide" and leaves the
    /// object active.
    /// </summary>
    private void ShowGameUi(bool show)
    {
        if (show)
        {
            _gameUI.SetActive(true);
        }
        foreach (var animator in _gameUI.GetComponentsInChildren<Animator>())
        {
            animator.Play(show ? "Show" : "Hide");
        }
    }

    /// <summary>
    /// Scrolls the card panel to 232 units per index, so the third bought car (index 2) lands at y
    /// = 464.
    /// </summary>
    private void SetValues(Component card, SelfScore car) {
        StartCoroutine(MovePositionByY(_carsCardsPanel, _carsCardsPanel.GetComponent<RectTransform>().anchoredPosition.y, 
            232 * _availableCars.IndexOf(car.TargetName)));
        
        _currentCarNameText.text = LanguageManager.GetWordOfCurrentLanguage(car.TargetName);

        var type = RespawnCar.GetCarGarageTypeByName(car.TargetName);
        _currentCarTypeText.text = LanguageManager.GetWordOfCurrentLanguage(type.ToString());
        // The middle field widens with the type word's length: 10 characters give 10 × 46 / 1.9 ≈
        // 242.
        _middleField.sizeDelta = new Vector2(_currentCarTypeText.text.Length*46/1.9f, _middleField.sizeDelta.y);

        foreach (var image in _currentCarTypeImage.GetComponentsInChildren<Image>())
        {
            image.color = ShopManager.GetColorByType(type);
        }

        // VIP particles are shown only for legendary cars.
        _vipParticles.SetActive(type == CarType.Legendar);

        if(_selectedCard) _selectedCard.transform.Find("Selected Image").gameObject.SetActive(false);
        
        ChangeCar(car.TargetName);   
        
        // Shifting current to last before assigning lets the bars show the old car against the new
        // one.
        _lastCarScore = _currentCarScore;
        _currentCarScore = car;
        UpgradeManager.SettingsValues(_speedValueImage, _lastSpeedValueImage, null,
            _currentCarScore.Speed, _lastCarScore.Speed, Scores.MaxSpeed);
        UpgradeManager.SettingsValues(_nitroValueImage, _lastNitroValueImage, null,
            _currentCarScore.NitroTime, _lastCarScore.NitroTime, Scores.MaxNitroTime);
        UpgradeManager.SettingsValues(_massValueImage, _lastMassValueImage, null,
            _currentCarScore.Strength, _lastCarScore.Strength, Scores.MaxStrength);
        _selectedCard = card.GetComponent<Image>();
        _selectedCard.transform.Find("Selected Image").gameObject.SetActive(true);
    }

    /// <summary>
    /// Interpolates from the passed start value, not from the live position, over 0.3 s of scaled
    /// time. On the last pass t reaches at least 1, which Mathf.Lerp clamps, so the panel ends
    /// exactly on the target.
    /// </summary>
    public static IEnumerator MovePositionByY(Transform newTransform, float lastYPosition, float newYPosition) {
        float time = 0f;
        var needTime = 0.3f;
	  	var cardsRectTransform = newTransform.GetComponent<RectTransform>();
        while (time < needTime) {
            time += Time.deltaTime;
            var newPositionY = Mathf.Lerp(lastYPosition, newYPosition, time / needTime);
            cardsRectTransform.anchoredPosition = new Vector2(cardsRectTransform.anchoredPosition.x, newPositionY);
            yield return new WaitForSeconds(Time.deltaTime);
        }
    }
    
    /// <summary>
    /// Same 0.3 s interpolation as the vertical move, changing x and keeping the current y.
    /// </summary>
    public static IEnumerator MovePositionByX(Transform newTransform, float lastXPosition, float newXPosition) {
        float time = 0f;
        var needTime = 0.3f;
        var cardsRectTransform = newTransform.GetComponent<RectTransform>();
        while (time < needTime) {
            time += Time.deltaTime;
            var newPositionX = Mathf.Lerp(lastXPosition, newXPosition, time / needTime);
            cardsRectTransform.anchoredPosition = new Vector2(newPositionX, cardsRectTransform.anchoredPosition.y);
            yield return new WaitForSeconds(Time.deltaTime);
        }
    }
    /// <summary>
    /// Fades to black over 0.2 s and waits 0.27 s so the old model disappears fully covered. It
    /// then rebuilds the model for Scores.Instance.CurrentCar, restyles it from _currentCarScore,
    /// and fades back in over 0.5 s.
    /// </summary>
    private IEnumerator WaitForDestroy() {
        StartCoroutine(TintCar(0f, 1f, 0.2f));
        yield return new WaitForSeconds(0.27f);
        Destroy(_currentCar);

        // Requires a Resources prefab named exactly as the car and a "<name>Pos" child under Cars
        // that has a "Camera" child; the spawn point also places the screenshot camera.
        _currentCar = Instantiate((Resources.Load(Scores.Instance.CurrentCar) as GameObject), _cars);

        ClearCars.DestroyCarComponets(_currentCar, true);

        var needPos = _cars.Find(Scores.Instance.CurrentCar + "Pos");
        _currentCar.transform.position = needPos.position;
        _currentCar.transform.rotation = needPos.rotation;
        _screenManager.transform.position = needPos.Find("Camera").position;
        _screenManager.transform.rotation = needPos.Find("Camera").rotation;

        ApplySkin(_currentCarScore.ActiveSkin);
        ApplyWheel(_currentCarScore.ActiveWheel);

        // Each child of "Details" stays active only if its name is listed in ActiveDetails.
        var details = _currentCar.transform.Find("Details");
        details.gameObject.SetActive(true);
        foreach (Transform detail in details) {
            detail.gameObject.SetActive(_currentCarScore.ActiveDetails.Contains(detail.name));
        }

        StartCoroutine(TintCar(1f, 0f, 0.5f));
        _currentCar.SetActive(true);
        SetAudioMixerGroups();
    }

    /// <summary>
    /// A null or empty name falls back to the stored active skin.
    /// </summary>
    public void ApplySkin(string skinName = "") {
        var mat = Resources.Load<Material>(@"Skins/" + Scores.Instance.CurrentCar + "/" +
                                 (string.IsNullOrEmpty(skinName) ? _currentCarScore.ActiveSkin : skinName));
        // Renaming the loaded material to the car name matters. Only slots named after the car, or
        // with Unity's " (Instance)" suffix added when Renderer.materials instantiates them, are
        // replaced, each with its own copy. Inactive renderers are included.
        mat.name = Scores.Instance.CurrentCar;
        foreach (var carRenderer in _currentCar.GetComponentsInChildren<Renderer>(true)) {
            var materials = carRenderer.materials;
            for (int i = 0; i < materials.Length; i++) {
                if (materials[i].name.Equals(Scores.Instance.CurrentCar) ||
                    materials[i].name.Equals(Scores.Instance.CurrentCar + " (Instance)"))
                    materials[i] = new Material(mat);
            }
            // Renderer.materials returns a copy of the array, so the edited array has to be
            // assigned back.
            carRenderer.materials = materials;
        }
    }

    /// <summary>
    /// Throws if the car has no "Details" child or no child with this name under it.
    /// </summary>
    public void ApplyDetail(string detailName, bool enable) {
        _currentCar.transform.Find("Details").Find(detailName).gameObject.SetActive(enable);
    }

    /// <summary>
    /// A null name does nothing, while an empty name falls back to the stored active wheel. The
    /// tutorial advances on every other call.
    /// </summary>
    public void ApplyWheel(string wheelName = "") {
        if(wheelName == null) return;
        TutorialManager.StaticNextState();
        var wheelGameObject =
            Resources.Load<GameObject>(@"Wheels/Prefabs/" +
                                       (wheelName == string.Empty ? _currentCarScore.ActiveWheel : wheelName));
        var wheelsController = _currentCar.GetComponent<WheelsController>();
        // Each wheel loses its own mesh, renderer and children, then gets the prefab as a child
        // scaled to 0.83. The x scale is mirrored to -0.83 when the wheel's name contains a
        // capital "R".
        foreach (var wheel in wheelsController.Wheels) {
            Destroy(wheel.GetComponent<MeshFilter>());
            Destroy(wheel.GetComponent<Renderer>());
            foreach (Transform obj in wheel.transform) Destroy(obj.gameObject);
            var goTransform = Instantiate(wheelGameObject, wheel.transform).transform;
            goTransform.localScale = new Vector3((wheel.name.Contains("R") ? -1 : 1) * 0.83f, 0.83f, 0.83f);
        }
    }

    /// <summary>
    /// Routes every AudioSource in the scene to the garage mixer group, except the object named
    /// "Sound Manager".
    /// </summary>
    private void SetAudioMixerGroups() {
        foreach (var audioSource in FindObjectsOfType<AudioSource>()) {
            if(audioSource.gameObject.name != "Sound Manager") audioSource.outputAudioMixerGroup = _audios;
        }
    }

    /// <summary>
    /// Fades the black overlay's alpha from start to end. It waits in real time but advances by
    /// scaled deltaTime.
    /// </summary>
    private IEnumerator TintCar(float start, float end, float needTime) {
        float time = 0.0f;
        while (time < needTime) {
            time += Time.deltaTime;
            _tintImage.color = new Color(0f, 0f, 0f, Mathf.Lerp(start, end, time / needTime));
            yield return new WaitForSecondsRealtime(Time.deltaTime);
        }
    }

    /// <summary>
    /// Back navigation. In upgrade or styling with items in the cart, a yes/no dialog appears. Yes
    /// clears the cart, restores the stored car and returns to the garage after 0.5 s; No opens the
    /// cart. Unlisted states fall back to GameControllers' LastState.
    /// </summary>
    public void ToLastState() {
        switch(GameControllers.Instance.GameState) {
            case GameState.GARAGE_UPGRADE:
            case GameState.GARAGE_STYLING:
                if (CartButtonManager.Elements.Count > 0)
                {
                    var dialogueWindow = Instantiate(Resources.Load<GameObject>(@"Dialog Window"), 
                        transform).GetComponent<DialogueWindow>();
                    dialogueWindow.SetMode(DialogueMode.YES_NO, 
                        LanguageManager.GetWordOfCurrentLanguage("You Really Want Clear Cart"));
                    dialogueWindow.YesAction += () =>
                    {
                        CartButtonManager.ClearAll();
                        ChangeCar(Scores.Instance.CurrentCar);
                        StartCoroutine(GameControllers.Instance.ChangeStateByTime(GameState.GARAGE, .5f));
                    };
                    dialogueWindow.NoAction += ToCart;
                }
                else
                {
                    ToGarage();
                }
                break;
            case GameState.GARAGE:
                ToMenu();
                break;
            case GameState.CREDITS_MENU:
            case GameState.GOLD_MENU:
            case GameState.BOXES:
                ToGarage();
                break;
            case GameState.GARAGE_SKINS:
            case GameState.GARAGE_WHEELS:
            case GameState.GARAGE_DETAILS:
                ToStyling();
                break;
            default:
                GameControllers.Instance.GameState = GameControllers.Instance.LastState;
                break;
        }
    }

    /// <summary>
    /// Each of these navigation methods only assigns GameControllers.Instance.GameState.
    /// </summary>
    public void ToStyling() {
        GameControllers.Instance.GameState = GameState.GARAGE_STYLING;
    }

    public void ToUpgrade() {
        GameControllers.Instance.GameState = GameState.GARAGE_UPGRADE;
    }

    public void ToCart() {
        GameControllers.Instance.GameState = GameState.GARAGE_CART;
    }

    public void ToSkin() {
        GameControllers.Instance.GameState = GameState.GARAGE_SKINS;
    }

    public void ToWheels() {
        GameControllers.Instance.GameState = GameState.GARAGE_WHEELS;
    }

    public void ToDetails() {
        GameControllers.Instance.GameState = GameState.GARAGE_DETAILS;
    }

    public void ToGarage() {
        GameControllers.Instance.GameState = GameState.GARAGE;
    }

    public void ToMenu() {
        GameControllers.Instance.GameState = GameState.GARAGE_MENU;
    }

    public void ToShop() {
        GameControllers.Instance.GameState = GameState.SHOP;
    }

    public void ToCredits() {
        GameControllers.Instance.GameState = GameState.CREDITS_MENU;
    }

    /// <summary>
    /// Only stores the name and rebuilds the model; the cards and stat bars are left unchanged.
    /// </summary>
    public void ChangeCar(string carName) {
        Scores.Instance.CurrentCar = carName;
        StartCoroutine(WaitForDestroy());
    }

    /// <summary>
    /// Steps through bought cars by direction and ignores steps past either end, so -1 from index 0
    /// returns. Clicking the new card also runs SetValues, which selects it, scrolls to it and
    /// updates the bars.
    /// </summary>
    public void ChangeCar(int direction) {
        var newCarId = _availableCars.IndexOf(Scores.Instance.CurrentCar);
        if(newCarId + direction < 0 || newCarId + direction >= _availableCars.Count) return;
        newCarId += direction;
        Scores.Instance.CurrentCar = _availableCars[newCarId];
        _carButtons[Scores.Instance.CurrentCar].onClick.Invoke();
        StartCoroutine(WaitForDestroy());
    }

    /// <summary>
    /// Removes every LightProbeGroup object in the scene when this component is disabled.
    /// </summary>
    private void OnDisable() {
        foreach (var instantiatedLight in FindObjectsOfType<LightProbeGroup>()) {
            Destroy(instantiatedLight.gameObject);
        }
    }

    /// <summary>
    /// A SelectCar event is tracked only if the car differs from the one selected when the scene
    /// opened.
    /// </summary>
    private void OnDestroy() {
        Instance = null;
	    if(_startCar != Scores.Instance.CurrentCar)
			GameControllers.TrackEvent("SelectCar", Scores.Instance.CurrentCar);
        GameControllers.GameStateChanged -= OnGameStateChanged;
        UpPanelManager.ToLastStateAction -= ToLastState;
    }
}
