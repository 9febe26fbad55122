/*
 * Runs the car shop: cards for every catalogue car are built in a scrolling panel, unbought cars
 * first and bought ones after, and the first card is shown at once. A card click runs SetValues,
 * which scrolls the panel, fills name, type, price and stat bars, swaps the 3D model behind a dark
 * fade, and toggles between buy/test-drive and go-to-garage buttons. _currentCarScore is the
 * shared selection: BuyCar, TestDrive, ChangeCar and the garage branch of the state handler all
 * read it. A purchase deducts currency, marks the car bought, checks achievements and rebuilds the
 * cards.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Audio;

/// <summary>
/// Скрипт, управляет машинами в гараже
/// </summary>
public class ShopManager : MonoBehaviour
{
    #region Переменные
    // Текущая машина игрока
    private GameObject _currentCarGameObject;
    // Текущая машина в сцене
    private GameObject _currentCar;
    // Доступные игроку машины
    private List<string> _availableCars;
    
    // Словарь кнопок объектов машин
    private readonly Dictionary<string, Button> _carButtons = new Dictionary<string, Button>();
    
    #region Образцы

    // Образец для карточки машины
    [SerializeField] private GameObject _carButtonPrefab;
    // Карта для хранения карточек
    [SerializeField] private Transform _carsCardsPanel;
    // Аудиомикшшер для выбраной машины
    [SerializeField] private AudioMixerGroup _audios;
    // Затемнение при смене машины
    [SerializeField] private Image _tintImage;

    #endregion Образцы    

    // Трансформ родителя для машин
    private Transform _cars;
    
    #region Ссылки на компоненты Text

    [Header("Параметры машины")]
    // Текст количества нитро у машин
    [SerializeField] private Text _nitroValueText;
    // Image количества нитро
    [SerializeField] private Image _nitroValueImage;
    // Последний image количества нитро
    [SerializeField] private Image _lastNitroValueImage;
    // Текст количества звездочек скорости машины
    [SerializeField] private Text _speedValueText;
    // Image количества скорости
    [SerializeField] private Image _speedValueImage;
    // Последний image количества скорости
    [SerializeField] private Image _lastSpeedValueImage;
    // Текст количества звездочек веса машины
    [SerializeField] private Text _massValueText;
    // Image количества веса
    [SerializeField] private Image _massValueImage;
    // Последний image количества веса
    [SerializeField] private Image _lastMassValueImage;
    // Сообщение по поводу ивентовых и уникальных машин
    [SerializeField] private Text _awardCarText;

    // Текст стоимости машины
    [SerializeField] private Text _carCostText;
    // Текст стоиости тест драйва
    [SerializeField] private Text _testDriveCostText;
    
    // Надпись, что выбранная машина доступна только в онлайн режиме
    [SerializeField] private GameObject _onlyOnlineText;
    //  Текст названия тачки
    [SerializeField] private Text _currentCarNameText;
    // Текст типа тачки
    [SerializeField] private Text _currentCarTypeText;
    // Трансформ объекта, расширяющегося у текста типа машины
    [SerializeField] private RectTransform _middleField;
    // Объект с изображениями, окрашиваемыми в цвет типа машины
    [SerializeField] private GameObject _currentCarTypeImage;
    [SerializeField] private GameObject _vipParticles;

    #endregion Ссылки на компоненты Text

    // Карта выбранной карточки
    private Image _selectedCard;
    // Структура последней машины
    private CarStruct _lastCarScore;
    // Структура текущей машины
    private CarStruct _currentCarScore;
    // Аниматор кнопок покупки, пробного заезда, перехода в гараж и подокна с ценой
    private Animator _animator;
    [SerializeField] private GameObject TestDriveButton;
    [SerializeField] private GameObject BuyButton;
    [SerializeField] private GameObject ToGarageButton;
    [SerializeField] private GameObject _silverMoneyImage;
    [SerializeField] private GameObject _goldMoneyImage;
    [SerializeField] private GameObject _silverTestMoneyImage;
    [SerializeField] private GameObject _goldTestMoneyImage;

    // Корутина
    Coroutine _coroutine;

    #endregion Переменные
    
    #region Методы MonoBehaviour

    /// <summary>
    /// Subscribes to two static events that OnDestroy removes again, so the pair must stay matched.
    /// _availableCars is created here because Start calls Refresh, which clears it.
    /// </summary>
    private void Awake()
    {
        Debug.Log(GameControllers.Instance.GameState);
        UpPanelManager.ToLastStateAction += ToLastState;
        GameControllers.GameStateChanged += OnGameStateChanged;
        // Needs a scene object named "Cars", or .transform on the null result throws; the spawned
        // model and the "<name>Pos" anchors are looked up under it.
        _cars = GameObject.Find("Cars").transform;
        Scores.Instance.GameMode = GameMode.Career;

        _animator = GetComponent<Animator>();
        _availableCars = new List<string>();
    }

    private void Start()
    {
        Refresh();
        
        // Called directly with SHOP as the new state, so it takes the default branch and plays the
        // transition animation from LastState into the shop.
        OnGameStateChanged(GameState.SHOP, GameControllers.Instance.LastState);
    }

    /// <summary>
    /// Rebuilds all cards from scratch, keeping _availableCars and _carButtons in the same order as
    /// the cards on the panel, which the scroll offset in SetValues and the neighbour lookup in
    /// ChangeCar(int) depend on. Also run through Invoke after a purchase, so its name must stay
    /// "Refresh".
    /// </summary>
    private void Refresh()
    {
        _availableCars.Clear();
        
        foreach (var carButton in _carButtons)
        {
            // Destroy is deferred to the end of the frame; clearing the dictionary right after
            // stops anything reaching the old buttons.
            Destroy(carButton.Value.gameObject);
        }
        _carButtons.Clear();
        
        // Passed by ref into AddCard over both loops, so only the very first card added overall is
        // displayed. With no cards, nothing is shown and _currentCarScore keeps its old value.
        bool first = true;
        foreach (var car in CarsAndLevelsStruct.Instance.Cars)
        {
            if (Scores.Instance.GetCurrentCarScore(car.TargetName).Buyed)
            {
                continue;
            }
            
            // While the tutorial is not passed, only unbought cars the player can already pay for
            // are listed: the balance covers the cost, as BuyCar asks.
            if (Scores.Instance.TutorialPassed || !Scores.Instance.TutorialPassed && Scores.GetvalueByType(car.CostType) >= car.Cost)
            {
                AddCard(car, ref first);
            }
        }
        
        // Bought cars are appended after every unbought one, so after a purchase the car moves to
        // the end of the panel.
        foreach (var car in CarsAndLevelsStruct.Instance.Cars)
        {
            if (Scores.Instance.GetCurrentCarScore(car.TargetName).Buyed)
            {
                AddCard(car, ref first);
            }
        }
    }

    /// <summary>
    /// Adds the name and the card in the same step so that list position i matches the card's place
    /// on the panel. A duplicate TargetName makes _carButtons.Add throw.
    /// </summary>
    private void AddCard(CarStruct car, ref bool first)
    {
        _availableCars.Add(car.TargetName);
        
        Transform card = Instantiate(_carButtonPrefab, _carsCardsPanel).transform;
        // The thumbnail is loaded by a coroutine from "Cars/<name>_small" with a ".jpg" extension,
        // so it may appear a few frames after the card.
        StartCoroutine(GameControllers.Instance.LoadSprite(card.Find("Skin Image").GetComponent<Image>(), "Cars/" + car.TargetName + "_small", ".jpg"));
        card.Find("Skin Image").GetComponent<RectTransform>().sizeDelta = Vector2.zero;
        
        // Card colour comes from the car's garage type through GetColorByType, the same mapping
        // SetValues uses for the type badge.
        card.Find("Not Selected").GetComponent<Image>().color = GetColorByType(RespawnCar.GetCarGarageTypeByName(car.TargetName));
        Transform cardName = card.Find("Not Selected/Skin Name Text");
        cardName.GetComponent<Text>().text = LanguageManager.GetWordOfCurrentLanguage(car.TargetName, true, string.Empty);
        cardName.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;

        // The lambda captures this call's card and car, so each button shows its own car.
        card.GetComponent<Button>().onClick.AddListener(() => StartCoroutine(SetValues(card, car)));
        _carButtons.Add(car.TargetName, card.GetComponent<Button>());

        // Отображение текущей машины
        if (first)
        {
            // Current and last are both set to this car before SetValues shifts current into last,
            // so the stat bars show no change against a previous car; the 1f delay holds back the
            // price buttons and description.
            _currentCarScore = car;
            _lastCarScore = _currentCarScore;
            StartCoroutine(SetValues(card, car, 1f));
        }
        first = false;
    }

    // Обработчик события смены состояния игры
    private void OnGameStateChanged(GameState newState, GameState lastState)
    {
        // Menu states load MenuScene. Garage states load GarageScene, first making the selected
        // car the player's car if it is bought; an unbought selection leaves CurrentCar unchanged.
        switch (newState)
        {
            case GameState.MAIN_MENU:
            case GameState.GARAGE_MENU:
                // Загружаем сцену в проигрывание которой возвращаемся
                Scores.Instance.CurrentMap = "MenuScene";
                StartCoroutine(GameControllers.Instance.LoadLoadScene());
                break;
            case GameState.GARAGE:
            case GameState.GARAGE_CART:
            case GameState.GARAGE_SKINS:
            case GameState.GARAGE_WHEELS:
            case GameState.GARAGE_DETAILS:
            case GameState.GARAGE_UPGRADE:
            case GameState.GARAGE_STYLING:
                // Если выбранная машина куплена, делаем её текущей
                if (Scores.Instance.GetCurrentCarScore(_currentCarScore.TargetName).Buyed)
                {
                    Scores.Instance.CurrentCar = _currentCarScore.TargetName;
                }

                // Загружаем сцену в проигрывание которой возвращаемся
                Scores.Instance.CurrentMap = "GarageScene";
                StartCoroutine(GameControllers.Instance.LoadLoadScene());
                break;
            case GameState.SHOP:
            default:
                // Every state not listed, such as the GAMEPLAY set by TestDrive, only plays an
                // animation here; TestDrive starts its own scene load.
                StartCoroutine(GameControllers.PlayAnim(newState, lastState, _animator));
                break;
        }
    }
    
    /// <summary>
    /// Started by a card click, by ChangeCar(int) through that click, or by AddCard for the first
    /// card. The stats and model change at once; time only delays the description and the
    /// buy/garage buttons.
    /// </summary>
    private IEnumerator SetValues(Component card, CarStruct car, float time = 0f)
    {   
        // Scrolls so the chosen card sits at the start: index 2 moves the panel to x = -564. A
        // name missing from the list gives IndexOf -1 and x = 282.
        StartCoroutine(GarageManager.MovePositionByX(_carsCardsPanel, _carsCardsPanel.GetComponent<RectTransform>().anchoredPosition.x, -282 * _availableCars.IndexOf(car.TargetName)));
        
        // Cost -1 marks cars that cannot be bought; their price block is hidden and
        // ShowDescription shows the award text instead.
        BuyButton.transform.parent.gameObject.SetActive(car.Cost != -1);
        
        _silverMoneyImage.SetActive(car.CostType == ValueType.MONEY);
        _goldMoneyImage.SetActive(car.CostType == ValueType.GOLD);
        _silverTestMoneyImage.SetActive(car.CostType == ValueType.MONEY);
        _goldTestMoneyImage.SetActive(car.CostType == ValueType.GOLD);

        _currentCarNameText.text = LanguageManager.GetWordOfCurrentLanguage((car.TargetName), true, string.Empty);
        var carType = RespawnCar.GetCarGarageTypeByName(car.TargetName);
        _currentCarTypeText.text = LanguageManager.GetWordOfCurrentLanguage(carType.ToString(), true, string.Empty);
        // Badge width grows with the translated text: Length * 46 is an int, then divided by 1.9f,
        // so 8 characters give 368 / 1.9 ≈ 193.7.
        _middleField.sizeDelta = new Vector2(_currentCarTypeText.text.Length * 46 / 1.9f, _middleField.sizeDelta.y);
        foreach (var image in _currentCarTypeImage.GetComponentsInChildren<Image>())
        {
            image.color = GetColorByType(carType);
        }
        _vipParticles.SetActive(carType == CarType.Legendar);
        
        _carCostText.text = car.Cost.ToString();
        // Shown test drive price is 15% truncated to int: cost 25000 gives 3750, cost 999 gives
        // 149, and cost -1 gives 0.
        _testDriveCostText.text = ((int)(0.15f * car.Cost)).ToString();
        
        // Выключение видимости обводки предыдущей карточки
        if (_selectedCard)
        {
            _selectedCard.transform.Find("Selected Image").gameObject.SetActive(false);
        }
        // Called before _currentCarScore is updated, yet the right model appears: WaitForDestroy
        // reads it only after its 0.27 s wait, when the lines below have already stored the
        // clicked car.
        ChangeCar();
        _selectedCard = card.GetComponent<Image>();
        // The old selection is kept so each SettingsValues call gets the new value, the previous
        // value and the cap from Scores.
        _lastCarScore = _currentCarScore;
        _currentCarScore = car;
        
        // Отображение характеристик машины
        UpgradeManager.SettingsValues(_speedValueImage, _lastSpeedValueImage, _speedValueText, _currentCarScore.Speed, _lastCarScore.Speed, Scores.MaxSpeed);
        UpgradeManager.SettingsValues(_nitroValueImage, _lastNitroValueImage, _nitroValueText, _currentCarScore.NitroTime, _lastCarScore.NitroTime, Scores.MaxNitroTime);
        UpgradeManager.SettingsValues(_massValueImage, _lastMassValueImage, _massValueText, _currentCarScore.Strength, _lastCarScore.Strength, Scores.MaxStrength);

        // Включение видимости обводки текущей карточки
        _selectedCard.transform.Find("Selected Image").gameObject.SetActive(true);

        // задержка перед табличкой
        yield return new WaitForSeconds(time);

        ShowDescription();
        
        // Изменение вида кнопок покупки
        if (Scores.Instance.GetCurrentCarScore(_currentCarScore.TargetName).Buyed)
        {
            ToGarageButton.SetActive(true);
            _animator.Play("Hide Cost");
            BuyButton.SetActive(false);
            TestDriveButton.SetActive(false);
        }
        else
        {
            ToGarageButton.SetActive(false);
            _animator.Play("Show Cost");
            BuyButton.SetActive(true);
            TestDriveButton.SetActive(car.CostType != ValueType.GOLD);
        }
    }

    /// <summary>
    /// Fades the black overlay in over 0.2 s, waits 0.27 s so the swap happens behind it, replaces
    /// the model, then fades out over 0.5 s. The prefab is loaded from Resources by TargetName.
    /// </summary>
    private IEnumerator WaitForDestroy()
    {
        StartCoroutine(TintCar(0f, 1f, 0.2f));
        yield return new WaitForSeconds(0.27f);
        Destroy(_currentCar);
        _currentCar = Instantiate(Resources.Load<GameObject>(_currentCarScore.TargetName), _cars);
        ClearCars.DestroyCarComponets(_currentCar, false);
        // The anchor is named after the player's current car, not the displayed one, so every shop
        // car is placed at that car's spot; a missing anchor makes Find return null and this line
        // throw.
        _currentCar.transform.position = _cars.Find(Scores.Instance.CurrentCar + "Pos").position;
        _currentCar.transform.rotation = _cars.Find(Scores.Instance.CurrentCar + "Pos").rotation;
        StartCoroutine(TintCar(1f, 0f, 0.5f));
        _currentCar.SetActive(true);
        
        // Runs after SetActive(true) so the new car's audio sources, found among active objects,
        // are routed to the shop mixer too.
        SetAudioMixerGroups();
    }

    // Направление звука сцены в микшер магазина
    private void SetAudioMixerGroups()
    {
        AudioSource[] sources = FindObjectsOfType<AudioSource>();
        foreach (AudioSource source in sources)
        {
            // Only the object named "Sound Manager" keeps its mixer group.
            if (source.gameObject.name != "Sound Manager")
            {
                source.outputAudioMixerGroup = _audios;
            }
        }
    }

    /// <summary>
    /// Moves the overlay alpha from start to end over needTime: going 0 to 1 in 0.2 s, alpha is 0.5
    /// at 0.1 s. The last step can push time past needTime, but Mathf.Lerp clamps t to 1, so alpha
    /// ends exactly at end. needTime 0 skips the loop and leaves the colour unchanged.
    /// </summary>
    private IEnumerator TintCar(float start, float end, float needTime)
    {
        float time = 0f;
        while (time < needTime)
        {
            time += Time.deltaTime;
            _tintImage.color = new Color(0, 0, 0, Mathf.Lerp(start, end, time / needTime));
            yield return new WaitForSecondsRealtime(Time.deltaTime);
        }
    }
    
    /// <summary>
    /// Shared by card backgrounds and the type badge; unlisted types get the same colour as
    /// SportCar.
    /// </summary>
    public static Color GetColorByType(CarType carType)
    {
        switch (carType)
        {
            case CarType.Simple:
                return MyColorUtility.HexToColor("959595");
            case CarType.Heavy:
                return MyColorUtility.HexToColor("8f283e");
            case CarType.SportCar:
                return MyColorUtility.HexToColor("4092d8");
            case CarType.Legendar:
                return MyColorUtility.HexToColor("f4af0a");
            case CarType.OffRoad:
                return MyColorUtility.HexToColor("7f15ec");
            default:
                return MyColorUtility.HexToColor("4092d8");
        }
    }
    #endregion Методы MonoBehaviour

    #region Методы Публичные

    // Событие нажатия на кнопку credit, переход к окну кредитов
    public void ToCredits()
    {
        GameControllers.Instance.GameState = GameState.CREDITS_MENU;
    }
    
    // Событие нажатия на кнопку garage, переход в гараж
    public void ToGarage()
    {
        GameControllers.Instance.GameState = GameState.GARAGE;
    }

    public void ToShop()
    {
        GameControllers.Instance.GameState = GameState.SHOP;
    }
    
    // Событие нажатия на кнопку back, возвращение к предыдущему окну
    public void ToLastState()
    {
        if (Scores.Instance.CurrentCar == string.Empty) return;
        switch (GameControllers.Instance.GameState)
        {
            case GameState.SHOP:
                if (GameControllers.Instance.LastState == GameState.GARAGE 
                    || GameControllers.Instance.LastState == GameState.GARAGE_MENU)
                    GameControllers.Instance.GameState = GameControllers.Instance.LastState;
                else
                    GameControllers.Instance.GameState = GameState.GARAGE_MENU;
                break;
            case GameState.BOXES:
            case GameState.CREDITS_MENU:
            case GameState.GOLD_MENU:
                ToShop();
                break;
            default:
                GameControllers.Instance.GameState = GameControllers.Instance.LastState;
                break;
        }
    }

    // Пробный заезд на машине
    public void TestDrive()
    {
        // The test drive costs what the card shows: 15% of the car price.
        int testDriveCost = (int)(0.15f * _currentCarScore.Cost);
        // Too little money opens an OK dialog only; otherwise a YES/NO dialog whose handler
        // charges the captured price and switches to the test drive scene.
        if (Scores.GetvalueByType(ValueType.MONEY) < testDriveCost)
        {
            DialogueWindow dw = Instantiate(Resources.Load<GameObject>("Dialog Window"), transform).GetComponent<DialogueWindow>();
            dw.SetMode(DialogueMode.OK, LanguageManager.GetWordOfCurrentLanguage("Not Enough Money", true, string.Empty), string.Empty, ValueType.MONEY, 0, true);
        }
        else
        {
            DialogueWindow dw = Instantiate(Resources.Load<GameObject>("Dialog Window"), transform).GetComponent<DialogueWindow>();
            dw.SetMode(DialogueMode.YES_NO, LanguageManager.GetWordOfCurrentLanguage("You Really Want Test Drive", true, string.Empty), string.Empty, ValueType.MONEY, testDriveCost, true);
            dw.YesAction += () =>
            {
                Scores.SetvalueByType(ValueType.MONEY, -testDriveCost);
                Scores.Instance.TestDriveCar = _currentCarScore.TargetName;
                // The test drive runs on map "Attraction" with TestDriveCar set, separate from the
                // player's CurrentCar.
                Scores.Instance.CurrentMap = "Attraction";
                Scores.Instance.GameMode = GameMode.Testdrive;
                GameControllers.Instance.GameState = GameState.GAMEPLAY;
                StartCoroutine(GameControllers.Instance.LoadLoadScene());
            };
        }
    }
    
    // Покупка машины
    public void BuyCar()
    {
        if (Scores.GetvalueByType(_currentCarScore.CostType) < _currentCarScore.Cost)
        {
            DialogueWindow dw = Instantiate(Resources.Load<GameObject>("Dialog Window"), transform).GetComponent<DialogueWindow>();
            dw.SetMode(DialogueMode.OK, LanguageManager.GetWordOfCurrentLanguage("Not Enough Money", true, string.Empty), string.Empty, ValueType.MONEY, 0, true);
        }
        else
        {
            DialogueWindow dw = Instantiate(Resources.Load<GameObject>("Dialog Window"), transform).GetComponent<DialogueWindow>();
            dw.SetMode(DialogueMode.YES_NO, LanguageManager.GetWordOfCurrentLanguage("Are You Ready Buy Car", true, string.Empty), string.Empty, _currentCarScore.CostType, _currentCarScore.Cost, true);
            dw.YesAction += () =>
            {
                // Проверка необходима, если человек может быстро нажать несколько раз
                if (Scores.GetvalueByType(_currentCarScore.CostType) < _currentCarScore.Cost)
                {
                    DialogueWindow _dw = Instantiate(Resources.Load<GameObject>("Dialog Window"), transform).GetComponent<DialogueWindow>();
                    _dw.SetMode(DialogueMode.OK, LanguageManager.GetWordOfCurrentLanguage("Not Enough Money", true, string.Empty), string.Empty, ValueType.MONEY, 0, true);
                }
                else
                {
                    Scores.SetvalueByType(_currentCarScore.CostType, -_currentCarScore.Cost);
                    Scores.Instance.CurrentCar = _currentCarScore.TargetName;
                    // Reads the saved record, sets Buyed and writes it back through
                    // SetCurrentCarScore, so the flag reaches the saved data.
                    var s = Scores.Instance.GetCurrentCarScore(_currentCarScore.TargetName);
                    s.Buyed = true;
                    Scores.Instance.SetCurrentCarScore(s);
                    
                    // Достижения
                    // 2. Больше все любителей
                    if (s.TargetName == "Kamaz")
                        AchievementUnlocker.Instance.UnlockAchievement(AchievementType.MORE_LOVER);
                    // 4. Важная птица
                    if (_currentCarScore.Cost > 30000)
                        AchievementUnlocker.Instance.UnlockAchievement(AchievementType.MAJOR);
                    // 9. Коллекционер
                    bool allBought = true;
                    // Checked after this car's flag is written back, so buying the last missing
                    // car unlocks the achievement at once.
                    foreach (var car in Scores.Instance.Cars)
                    {
                        if (!car.Buyed)
                        {
                            allBought = false;
                        }
                    }
                    if (allBought)
                        AchievementUnlocker.Instance.UnlockAchievement(AchievementType.COLLECTOR);

                    // Deferred by 0.1 s and called by name; the rebuild moves the bought car into
                    // the bought group and re-selects the first card.
                    Invoke("Refresh", 0.1f);
                    TutorialManager.StaticNextState();
                }
            };
        }
    }

    // Метод смены машины в сцене
    public void ChangeCar()
    {
        StartCoroutine(WaitForDestroy());
    }

    /// <summary>
    /// Steps through cards in panel order; a step out of range is ignored: with 5 cards at index 4,
    /// direction 1 gives 5 and returns. Invoking the button's onClick runs the same SetValues as a
    /// tap.
    /// </summary>
    public void ChangeCar(int direction)
    {
        int index = _availableCars.IndexOf(_currentCarScore.TargetName);
        if (index + direction < 0 || index + direction >= _availableCars.Count)
            return;
        index += direction;
        _carButtons[_availableCars[index]].onClick.Invoke();
        StartCoroutine(WaitForDestroy());
    }
    
    // Отображение сообщения по поводу ивентовых и уникальных машин
    public void ShowDescription()
    {
        // Stops an older timer so a previous car's 5 s timer cannot hide the text while a new
        // award car is shown.
        if (_coroutine != null)
        {
            StopCoroutine(_coroutine);
            _coroutine = null;
        }
        if (_currentCarScore.Cost == -1)
        {
            _coroutine = StartCoroutine(ShowDescription(5f));
        }
        else
        {
            _awardCarText.gameObject.SetActive(false);
        }
    }
    
    // Корутина ShowDescription
    private IEnumerator ShowDescription(float time)
    {
        _awardCarText.gameObject.SetActive(true);
        yield return new WaitForSeconds(time);
        _awardCarText.gameObject.SetActive(false);
    }
    
    /// <summary>
    /// Destroys every LightProbeGroup in the loaded scenes whenever the shop is disabled.
    /// </summary>
    private void OnDisable()
    {
        LightProbeGroup[] probes = FindObjectsOfType<LightProbeGroup>();
        foreach (var probe in probes)
        {
            Destroy(probe.gameObject);
        }
    }

    /// <summary>
    /// Removes both static subscriptions so the events do not keep calling a destroyed shop.
    /// </summary>
    private void OnDestroy()
    {
        GameControllers.GameStateChanged -= OnGameStateChanged;
        UpPanelManager.ToLastStateAction -= ToLastState;
    }

    #endregion Методы Публичные
}
