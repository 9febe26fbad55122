/*
 * Tracks a level's challenges or targets while the car drives, fills a progress circle for each
 * open one every frame, and pays out awards when one is met. Start picks the mode: some modes
 * disable the component, and while the tutorial is unpassed no list is loaded until LoadTutorial
 * supplies one. LoadDefault and LoadTutorial both go through CheckOnSuccess, which rebuilds the
 * list rows and circles and saves the map score; it runs again after each completion. LateUpdate
 * subscribes to the car's collision event on its first run, and OnCollisionAction then fills the
 * per-tag counters that many challenge checks read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Libraries.AchievementsSystem.Scripts;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Challenges and Targets Controller.
/// Check complete then collision and send information to achievements and statistics.
/// </summary>
public class ChallengeManager : MonoBehaviour
{
    /// <summary>
    /// Panel for list of targets.
    /// </summary>
    [SerializeField]
    private Transform _targetsPanel;
    
    /// <summary>
    /// Prefab for place list element.
    /// </summary>
    [SerializeField]
    private GameObject _placePrefab;
    
    /// <summary>
    /// Prefab for circle challenge for freeride mode.
    /// </summary>
    [SerializeField]
    private GameObject _circlePrefab;
    
    /// <summary>
    /// Circles panel (top).
    /// </summary>
    [SerializeField]
    private Transform _circlesPanelTop;
    
    /// <summary>
    /// Circles panel (bottom).
    /// </summary>
    [SerializeField]
    private Transform _circlesPanelBottom;

    /// <summary>
    /// If it's true, only a single tutorial challenge is tracked.
    /// </summary>
    private bool _tutorialMode;

    /// <summary>
    /// Window of challenge complete.
    /// </summary>
    [SerializeField]
    private GameObject _challangeCompleteGameObject;
    
    /// <summary>
    /// Text in window of challenge complete.
    /// </summary>
    [SerializeField]
    private Text _challangeCompleteText;
    
    /// <summary>
    /// Text of count complete challenges per total challenges on this lvl.
    /// </summary>
    [SerializeField]
    private Text _currentCompleteValueText;

    /// <summary>
    /// Transform of player.
    /// </summary>
    private Transform _carTransform;

    /// <summary>
    /// Transform of object which contain some challenges info.
    /// </summary>
    private Transform _targetTransform;

    /// <summary>
    /// Start distance to target object.
    /// </summary>
    private float _startDistance;

    /// <summary>
    /// Loader circles of challenges.
    /// </summary>
    private Dictionary<Challenge, Image> _circles = new Dictionary<Challenge, Image>();
    
    /// <summary>
    /// Contains achievements of current level static and dynamic.
    /// </summary>
    private List<AchievementNode> _achievements = new List<AchievementNode>();
    
    /// <summary>
    /// Contains names of completed achievements.
    /// </summary>
    private List<string> _achievementsSuccess = new List<string>();
    
    /// <summary>
    /// Contains count of collision elements per changle names.
    /// used for achievements.
    /// </summary>
    private readonly Dictionary<string, int> _collisions = new Dictionary<string, int>();
    
    /// <summary>
    /// Contains count of collision elements in fly per changle names.
    /// used for achievements.
    /// </summary>
    private readonly Dictionary<string, int> _collisionsInFly = new Dictionary<string, int>();
    
    /// <summary>
    /// Contains count of collision elements in nitro per changle names.
    /// used for achievements.
    /// </summary>
    private readonly Dictionary<string, int> _collisionsInNitro = new Dictionary<string, int>();
    
    /// <summary>
    /// Contains count of collision elements in slow motion per changle names.
    /// used for achievements.
    /// </summary>
    private readonly Dictionary<string, int> _collisionsInSlowMo = new Dictionary<string, int>();
    
    /// <summary>
    /// It's true if car was destroyed.
    /// </summary>
    private bool _destroyed;
    
    /// <summary>
    /// Tag of the last reported collision; the object hit is retagged "Collided" for five seconds.
    /// </summary>
    private string _lastCollisionTag;
    
    /// <summary>
    /// When it's true, time of game wold be zero.
    /// </summary>
    private bool _zeroTimeScale;
    
    /// <summary>
    /// Current map score, contains all information about challenges and targets.
    /// </summary>
    private SelfScore _currentLevelScore;

    /// <summary>
    /// Complete announcements if player make not same mode.
    /// </summary>
    private void Start()
    {
        // Derbi, the online modes and Testdrive turn the component off, so LateUpdate never runs,
        // no collision handler is attached, and the targets panel stays as it was.
        switch (Scores.Instance.GameMode)
        {
            case GameMode.Derbi:
            case GameMode.OnlineDerbi:
            case GameMode.OnlineRace:
            case GameMode.OnlineBomb:
            case GameMode.Testdrive:
                enabled = false;
                return;
            default:
                _targetsPanel.gameObject.SetActive(true);
                // The map score is read before the tutorial check, so CheckOnSuccess has a score
                // to store even when it is reached through LoadTutorial.
                _currentLevelScore = Scores.Instance.GetCurrentMapScore();
                
                if (!Scores.Instance.TutorialPassed)
                {
                    // With the tutorial unpassed, _achievements stays empty here, so LateUpdate's
                    // loop has nothing to check until LoadTutorial is called.
                    return;
                }

                // Challenge mode freezes the game behind an intro dialog until the player presses
                // OK.
                if (Scores.Instance.GameMode == GameMode.Challenge)
                {
                    _zeroTimeScale = true;
                    // The flag is set before the coroutine starts, so its loop runs at least once
                    // and holds the time scale at zero.
                    StartCoroutine(TimeScaleZero());
                    DialogueWindow dialogueWindow = Instantiate(Resources.Load<GameObject>("Dialog Window"), transform).GetComponent<DialogueWindow>();
                    dialogueWindow.SetMode(DialogueMode.OK,
                        LanguageManager.GetWordOfCurrentLanguage(Scores.Instance.CurrentMap + " Challenge Text", true, string.Empty),
                        LanguageManager.GetWordOfCurrentLanguage("Challenge", true, string.Empty),
                        ValueType.MONEY, 0, true);
                    
                    // Clearing the flag ends the coroutine on its next check, and the time scale
                    // is also set back to 1 right away.
                    dialogueWindow.YesAction += () =>
                    {
                        _zeroTimeScale = false;
                        Time.timeScale = 1f;
                    };
                }

                LoadDefault();
                break;
        }
    }

    /// <summary>
    /// Setup achievements depends on current game mode.
    /// </summary>
    private void LoadDefault()
    {
        // Challenge mode uses the map's Challenges list, and every other mode that reaches this
        // point uses its Targets list.
        _achievements =
            Scores.Instance.GameMode == GameMode.Challenge ? Scores.Instance.GetCurrentMap().Challenges : Scores.Instance.GetCurrentMap().Targets;

        // This list is the saved score's own list, so adding to it later also updates the map
        // score saved in CheckOnSuccess.
        _achievementsSuccess = _currentLevelScore.AchievementsSuccess;
        
        // Builds the rows and circles from the chosen list and saves the score once, before any
        // progress is checked.
        CheckOnSuccess();

        // If the success list is as long as the node list in a mode other than Derbi or Challenge,
        // the level counts as finished, so the mode turns to Freeride and the bottom row of
        // circles is hidden.
        if (Scores.Instance.GameMode == GameMode.Derbi ||
            Scores.Instance.GameMode == GameMode.Challenge ||
            _achievements.Count != _achievementsSuccess.Count)
        {
            return;
        }
        
        Scores.Instance.GameMode = GameMode.Freeride;
        _circlesPanelBottom.gameObject.SetActive(false);
    }

    /// <summary>
    /// Setup single challenge for tutorial.
    /// </summary>
    /// <param name="challenge">Name of challenge.</param>
    public void LoadTutorial(Challenge challenge)
    {
        // This flag makes LateUpdate return right after the first completion, so the
        // level-complete steps never run in the tutorial.
        _tutorialMode = true;
        // Only the challenge name is set; the award fields keep whatever defaults AchievementNode
        // gives, and those are what a completion pays out.
        AchievementNode node = new AchievementNode() {SpecifiedName = challenge};
        _achievements = new List<AchievementNode>() {node};
        // A new list is used rather than the saved score's list, so a tutorial completion is not
        // added to the map's saved AchievementsSuccess.
        _achievementsSuccess = new List<string>();
        
        CheckOnSuccess();
    }

    /// <summary>
    /// Time scale freeze method coroutine.
    /// </summary>
    private IEnumerator TimeScaleZero()
    {
        // WaitForSecondsRealtime ignores the time scale, so this loop keeps running while the game
        // is frozen, waiting about one unscaled frame per pass and setting zero again in case
        // other code changed the time scale in between.
        while (_zeroTimeScale)
        {
            Time.timeScale = 0;
            yield return new WaitForSecondsRealtime(Time.unscaledDeltaTime);
        }
        
        // Runs once the flag is cleared, so leaving the freeze restores normal speed even if the
        // dialog handler had not.
        Time.timeScale = 1;
    }

    /// <summary>
    /// Complete placed achievements prefabs.
    /// </summary>
    private void CheckOnSuccess()
    {
        int successAchievementsCount = 0;
        int index = 0;
        // The dictionary is cleared before circles are rebuilt, because Dictionary.Add below would
        // throw on a challenge key that is already there.
        _circles.Clear();
        foreach (Transform transform in _circlesPanelTop)
        {
            // Destroy takes effect at the end of the frame, so old circles are still present while
            // the new ones are added in this call.
            Destroy(transform.gameObject);
        }
        foreach (Transform transform in _circlesPanelBottom)
        {
            Destroy(transform.gameObject);
        }
        // The first three children of the targets panel are fixed slots that are reused, and every
        // child after them is destroyed, which is deferred to the end of the frame.
        foreach (Transform transform in _targetsPanel)
        {
            if (index > 2)
            {
                Destroy(transform.gameObject);
            }
            
            index++;
        }

        index = 0;
        foreach (AchievementNode node in _achievements)
        {
            // The first three nodes write into the existing slots, and later nodes get new prefab
            // copies. For example, five nodes reuse children 0 to 2 and create "Place 4" and
            // "Place 5". Slots beyond the node count are left untouched.
            Transform placeTransform = index < 3 ? _targetsPanel.GetChild(index) : Instantiate(_placePrefab, _targetsPanel).transform;
            placeTransform.name = "Place " + (index + 1);
            placeTransform.Find("Number Text").GetComponent<Text>().text = (index + 1).ToString();

            // Completion is tracked by the challenge enum's name as a string, so the saved list
            // holds names, not enum values.
            if (_achievementsSuccess.Contains(node.SpecifiedName.ToString()))
            {
                successAchievementsCount++;
                if (index < _targetsPanel.childCount)
                {
                    placeTransform.Find("Place Text").GetComponent<Text>().color = Color.grey;
                }
                
                // Completed entries are greyed; the text written after this is the same in both
                // branches.
                placeTransform.Find("Cup Image").GetComponent<Image>().color = Color.grey;
                placeTransform.Find("Award Text Cup").GetComponent<Text>().color = Color.grey;
                placeTransform.Find("Award Text").GetComponent<Text>().color = Color.grey;

                placeTransform.Find("Place Text").GetComponent<Text>().text =
                    LanguageManager.GetWordOfCurrentLanguage(node.SpecifiedName.ToString());
                placeTransform.Find("Award Text Cup").GetComponent<Text>().text = node.AwardValue.ToString();
                placeTransform.Find("Award Text").GetComponent<Text>().text = node.AwardValueDop.ToString();
            }
            else
            {
                placeTransform.Find("Place Text").GetComponent<Text>().text =
                    LanguageManager.GetWordOfCurrentLanguage(node.SpecifiedName.ToString());
                placeTransform.Find("Award Text Cup").GetComponent<Text>().text = node.AwardValue.ToString();
                placeTransform.Find("Award Text").GetComponent<Text>().text = node.AwardValueDop.ToString();
            }
            
            index++;
        }

        // Circles are built only in Freeride and Challenge, which is why LateUpdate fills circles
        // only in those modes.
        if (Scores.Instance.GameMode == GameMode.Freeride || Scores.Instance.GameMode == GameMode.Challenge)
        {
            index = 0;
            for (; index < _achievements.Count; index++)
            {
                // The first five circles go in the top row and the rest go in the bottom row;
                // seven nodes give five on top and two below.
                GameObject circle = Instantiate(_circlePrefab, index < 5 ? _circlesPanelTop : _circlesPanelBottom);
                // Each SpecifiedName must appear only once in the list, since a repeated key makes
                // Dictionary.Add throw. The stored image is the fill that LateUpdate writes
                // progress into.
                _circles.Add(_achievements[index].SpecifiedName,
                    circle.transform.Find("Background Circle/Fill Circle").GetComponent<Image>());
                // A finished challenge shows the check marker; an open one shows its numbered
                // background circle, whose fill is animated.
                if (_achievementsSuccess.Contains(_achievements[index].SpecifiedName.ToString()))
                {
                    circle.transform.Find("For Ok").gameObject.SetActive(true);
                }
                else
                {
                    circle.transform.Find("Background Circle").gameObject.SetActive(true);
                    circle.transform.Find("Background Circle/Number Text").GetComponent<Text>().text = (index + 1).ToString();
                }
            }
        }

        // Shows done over total, for example "2/5" when two of five nodes are in the success list.
        _currentCompleteValueText.text = successAchievementsCount + "/" + _achievements.Count;
        // The score is saved on every rebuild, which includes each completion, so progress made
        // before a crash or exit is kept.
        Scores.Instance.SetCurrentMapScore(_currentLevelScore);
        Scores.Instance.SaveScore();
    }

    /// <summary>
    /// Main controller for all levels.
    /// Work with challenges and targets mode.
    /// </summary>
    private void LateUpdate()
    {
        if (_carTransform == null)
        {
            // The first frame only fetches the car and attaches the collision handler, then
            // returns, so challenges start being checked on the next frame. This needs
            // CarDamageManager.Instance to exist by then.
            _carTransform = CarDamageManager.Instance.transform;
            CarDamageManager.Instance.ActionOnCollision += OnCollisionAction;
            return;
        }
        
        // Main part of code.
        // Check all achievements that are not completed yet.
        if (_destroyed || StatisticsVariable.Instance.CurrentTime < 5)
        {
            // Once the car is found destroyed, every later frame stops here. Challenges are also
            // not checked during the first five seconds of CurrentTime.
            return;
        }
        
        bool showAchievements = Scores.Instance.GameMode == GameMode.Freeride || Scores.Instance.GameMode == GameMode.Challenge;
        // Starting at -1 and incrementing at the top of the loop keeps index equal to the node's
        // position even when a finished node is skipped.
        int index = -1;
        foreach (AchievementNode achievementNode in _achievements)
        {
            index++;
            if (_achievementsSuccess.Contains(achievementNode.SpecifiedName.ToString()))
            {
                continue;
            }
            
            // Challenges with no progress measure leave the fill at 0, so their circle stays empty
            // until they complete.
            float fillCircle = 0;
            bool eventNotDone = false;
            switch (achievementNode.SpecifiedName)
            {
                case Challenge.CollideWithObject:
                    if (_collisions.Count == 0)
                    {
                        eventNotDone = true;
                    }

                    break;
                case Challenge.Flying5Sec:
                    // The challenge completes when FlyingPerTime reaches 3; a value of 1.5 gives a
                    // fill of 0.5.
                    fillCircle = StatisticsVariable.Instance.FlyingPerTime / 3;
                    if (StatisticsVariable.Instance.FlyingPerTime < 3)
                    {
                        eventNotDone = true;
                    }

                    break;
                case Challenge.DestroyOneCar:
                    // The fill shows the damage taken as a share of MaxHp, but completion depends
                    // only on CurrentDestroyed reaching 1.
                    fillCircle = (CarDamageManager.Instance.MaxHp - CarDamageManager.Instance.Hp) / CarDamageManager.Instance.MaxHp;
                    if (StatisticsVariable.Instance.CurrentDestroyed < 1)
                    {
                        eventNotDone = true;
                    }

                    break;
                case Challenge.Ride1500M:
                    // The challenge completes when CurrentDistance reaches 1.5; a distance of 0.75
                    // gives half a fill.
                    fillCircle = StatisticsVariable.Instance.CurrentDistance / 1.5f;
                    if (StatisticsVariable.Instance.CurrentDistance < 1.5f)
                    {
                        eventNotDone = true;
                    }

                    break;
                case Challenge.Falling10Sec:
                    fillCircle = CarDamageManager.Instance.CarStatisticManager.SpeedTime / 10f;
                    if (CarDamageManager.Instance.CarStatisticManager.SpeedTime < 10)
                    {
                        eventNotDone = true;
                    }

                    break;
                case Challenge.CollideWithWood:
                    if (!_collisions.ContainsKey("Tree"))
                    {
                        eventNotDone = true;
                    }

                    break;
                case Challenge.CollideWithEarth:
                    if (_targetTransform == null)
                    {
                        // On the first frame this case is checked, the ground object and the
                        // starting distance to it are recorded. Later frames fill the circle by
                        // how much of that gap has closed: a start of 50 and a current distance of
                        // 20 give 0.6. Completion needs a "Ground" collision.
                        _targetTransform = GameObject.FindGameObjectWithTag("Ground").transform;
                        _startDistance = Vector3.Distance(_targetTransform.position, _carTransform.position);
                    }
                    else
                    {
                        fillCircle = (_startDistance - Vector3.Distance(_targetTransform.position, _carTransform.position)) / _startDistance;
                    }

                    if (!_collisions.ContainsKey("Ground"))
                    {
                        eventNotDone = true;
                    }

                    break;
                case Challenge.CollideWith5Pillars:
                    // The fill is the hit count out of five, so three "Pillar" hits give 0.6.
                    fillCircle = !_collisions.ContainsKey("Pillar") ? 0 : _collisions["Pillar"] / 5f;
                    if (!_collisions.ContainsKey("Pillar") || _collisions["Pillar"] < 5)
                    {
                        eventNotDone = true;
                    }

                    break;
                case Challenge.CollideInFly:
                    // The fill is the number of tags hit while flying, but it is only written
                    // while that number is 0, so the circle shows nothing until the challenge
                    // completes.
                    fillCircle = _collisionsInFly.Count;
                    if (_collisionsInFly.Count == 0)
                    {
                        eventNotDone = true;
                    }

                    break;
                case Challenge.Stay10SecInplace:
                    fillCircle = StatisticsVariable.Instance.StayInPlacePerTime / 10f;
                    if (StatisticsVariable.Instance.StayInPlacePerTime < 10)
                    {
                        eventNotDone = true;
                    }

                    break;
                case Challenge.DestroyCarBy1Minute:
                    // After 60 seconds the fill drops to 0 and the challenge can no longer
                    // complete, because the destruction must happen inside the first minute.
                    fillCircle = StatisticsVariable.Instance.CurrentTime > 60
                        ? 0
                        : (CarDamageManager.Instance.MaxHp - CarDamageManager.Instance.Hp) / CarDamageManager.Instance.MaxHp;
                    
                    if (StatisticsVariable.Instance.CurrentDestroyed < 1 || StatisticsVariable.Instance.CurrentTime > 60)
                    {
                        eventNotDone = true;
                    }

                    break;
                case Challenge.CollideWithSpit:
                    if (!_collisions.ContainsKey("Spit"))
                    {
                        eventNotDone = true;
                    }

                    break;
                case Challenge.Make15Takeover:
                    fillCircle = CarDamageManager.Instance.CarStatisticManager.FlipCarNumbers / 15f;
                    if (CarDamageManager.Instance.CarStatisticManager.FlipCarNumbers < 15)
                    {
                        eventNotDone = true;
                    }

                    break;
                case Challenge.DestroyOneNlo:
                    if (!_collisions.ContainsKey("DestroyUFO"))
                    {
                        eventNotDone = true;
                    }

                    break;
                case Challenge.DontContactNlo:
                    // A "UFO" hit resets the fill for good, because _collisions is never cleared.
                    // The challenge completes once CurrentTime passes 30 with no such hit.
                    fillCircle = _collisions.ContainsKey("UFO") ? 0 : StatisticsVariable.Instance.CurrentTime / 30f;
                    if (StatisticsVariable.Instance.CurrentTime <= 30 || _collisions.ContainsKey("UFO"))
                    {
                        eventNotDone = true;
                    }

                    break;
                case Challenge.MoveOver100Kmh:
                    fillCircle = StatisticsVariable.Instance.CurrentSpeed / 100f;
                    if (StatisticsVariable.Instance.CurrentSpeed < 100)
                    {
                        eventNotDone = true;
                    }

                    break;
                case Challenge.UseSlowMotionInFall:
                    // Slow motion is detected as a time scale within 0.01 of 0.1, the same test
                    // OnCollisionAction uses; the car must also be flying in that frame.
                    if (Math.Abs(Time.timeScale - 0.1f) > 0.01f || !CarDamageManager.Instance.CarStatisticManager.Fly)
                    {
                        eventNotDone = true;
                    }

                    break;
                case Challenge.UseNitroWithCollide:
                    if (_collisionsInNitro.Count == 0)
                    {
                        eventNotDone = true;
                    }

                    break;
                case Challenge.CompleteAllChallenges:
                    // This counts finished nodes and needs every node except this one, since this
                    // node is not yet in the success list. With six nodes and five finished, the
                    // fill is 1 and the challenge completes.
                    int achievements = _achievements.Count(ach => _achievementsSuccess.Contains(ach.SpecifiedName.ToString()));
                    fillCircle = achievements / (float) (_achievements.Count - 1);
                    if (achievements != _achievements.Count - 1)
                    {
                        eventNotDone = true;
                    }

                    break;
                case Challenge.MoveOver200Kmh:
                    fillCircle = StatisticsVariable.Instance.CurrentSpeed / 200f;
                    // The fill follows the current speed, but completion uses MaxSpeed, so it can
                    // complete in a frame where the car has already slowed down.
                    if (StatisticsVariable.Instance.MaxSpeed < 200)
                    {
                        eventNotDone = true;
                    }

                    break;
                case Challenge.NotCollideTank20Sec:
                    // This uses the same rule as the UFO case: any "Tank" hit blocks the challenge
                    // for good, and otherwise it completes once CurrentTime passes 20.
                    fillCircle = _collisions.ContainsKey("Tank") ? 0 : StatisticsVariable.Instance.CurrentTime / 20f;
                    if (_collisions.ContainsKey("Tank") || StatisticsVariable.Instance.CurrentTime <= 20)
                    {
                        eventNotDone = true;
                    }

                    break;
                case Challenge.CollideWithBridgeEnd:
                    if (!_collisions.ContainsKey("BridgeEnd"))
                    {
                        eventNotDone = true;
                    }

                    break;
                case Challenge.CollideWithWater:
                    if (!_collisions.ContainsKey("Water"))
                    {
                        eventNotDone = true;
                    }

                    break;
                case Challenge.CollideWith10TanksAndDestroy:
                    // This reads the same "Tank" counter as NotCollideTank20Sec, so hits toward
                    // this challenge also fail that one.
                    fillCircle = !_collisions.ContainsKey("Tank") ? 0 : _collisions["Tank"] / 10f;
                    if (!_collisions.ContainsKey("Tank") || _collisions["Tank"] < 10)
                    {
                        eventNotDone = true;
                    }

                    break;
                case Challenge.ThrowAllWheels:
                    // The float cast makes the division fractional, so two of four wheels thrown
                    // gives 0.5.
                    fillCircle = (float) StatisticsVariable.Instance.ThrowedWheels / StatisticsVariable.Instance.MaxWheels;
                    if (StatisticsVariable.Instance.ThrowedWheels < StatisticsVariable.Instance.MaxWheels)
                    {
                        eventNotDone = true;
                    }

                    break;
                case Challenge.CollideWithPortalFlawless:
                    // HP is checked in the current frame and the portal hit can be from any
                    // earlier time, so the car must still hold at least 80 percent of MaxHp when
                    // this runs.
                    if (CarDamageManager.Instance.Hp < 0.8f * CarDamageManager.Instance.MaxHp || !_collisions.ContainsKey("Portal"))
                    {
                        eventNotDone = true;
                    }

                    break;
                case Challenge.DestroyCarByMeteor:
                    // The last reported collision tag must be "Meteor" while the car is destroyed;
                    // any later hit with another tag overwrites it.
                    if (!CarDamageManager.Instance.Destroyed || _lastCollisionTag != "Meteor")
                    {
                        eventNotDone = true;
                    }

                    break;
                case Challenge.CollideWith20Objects:
                    // Count is the number of distinct tags, not total hits, so ten hits on one tag
                    // add only 1 here.
                    fillCircle = _collisions.Count / 20f;
                    if (_collisions.Count < 20)
                    {
                        eventNotDone = true;
                    }

                    break;
                case Challenge.NotDamage10Sec:
                    // Health is checked against the current ratio each frame; the challenge
                    // completes once CurrentTime passes 10 while HP is at least 95 percent of
                    // MaxHp.
                    fillCircle = CarDamageManager.Instance.Hp / CarDamageManager.Instance.MaxHp < 0.95f ? 0 : StatisticsVariable.Instance.CurrentTime / 10f;
                    if (CarDamageManager.Instance.Hp / CarDamageManager.Instance.MaxHp < 0.95f || StatisticsVariable.Instance.CurrentTime <= 10)
                    {
                        eventNotDone = true;
                    }

                    break;
                case Challenge.FlyInSlowMoUpTrain:
                    // This reads the slow-motion dictionary, so the "Train_Up" hit must happen
                    // while the time scale is near 0.1.
                    if (!_collisionsInSlowMo.ContainsKey("Train_Up"))
                    {
                        eventNotDone = true;
                    }

                    break;
                case Challenge.CollideWith5Trains:
                    fillCircle = !_collisions.ContainsKey("Train") ? 0 : _collisions["Train"] / 5f;
                    if (!_collisions.ContainsKey("Train") || _collisions["Train"] < 5)
                    {
                        eventNotDone = true;
                    }

                    break;
                case Challenge.CollideWith2Portals:
                    fillCircle = !_collisions.ContainsKey("Portal") ? 0 : _collisions["Portal"] / 2f;
                    if (!_collisions.ContainsKey("Portal") || _collisions["Portal"] < 2)
                    {
                        eventNotDone = true;
                    }

                    break;
                case Challenge.ThrowOneWheel:
                    // Any thrown wheel is enough, so this completes once ThrowedWheels is above 0.
                    if (StatisticsVariable.Instance.ThrowedWheels == 0)
                    {
                        eventNotDone = true;
                    }

                    break;
                case Challenge.Make1Takeover:
                    if (CarDamageManager.Instance.CarStatisticManager.FlipCarNumbers == 0)
                    {
                        eventNotDone = true;
                    }

                    break;
                case Challenge.Place1:
                    // The place challenges are never met in this loop; they stay open here.
                    eventNotDone = true;
                    break;
                case Challenge.Place2:
                    eventNotDone = true;
                    break;
                case Challenge.Place3:
                    eventNotDone = true;
                    break;
                case Challenge.Alive1Minute:
                    fillCircle = StatisticsVariable.Instance.CurrentTime / 60f;
                    // These survival cases complete once CurrentTime reaches the limit while the
                    // car is not destroyed; 30 seconds of 60 gives half a fill.
                    if (CarDamageManager.Instance.Destroyed || StatisticsVariable.Instance.CurrentTime < 60)
                    {
                        eventNotDone = true;
                    }

                    break;
                case Challenge.Alive2Minutes:
                    fillCircle = StatisticsVariable.Instance.CurrentTime / 120f;
                    if (CarDamageManager.Instance.Destroyed || StatisticsVariable.Instance.CurrentTime < 120)
                    {
                        eventNotDone = true;
                    }

                    break;
                case Challenge.Alive3Minutes:
                    fillCircle = StatisticsVariable.Instance.CurrentTime / 180f;
                    if (CarDamageManager.Instance.Destroyed || StatisticsVariable.Instance.CurrentTime < 180)
                    {
                        eventNotDone = true;
                    }

                    break;
                case Challenge.FastDeadlyRocks1:
                    // The fill counts down as time runs out: at 30 seconds it is 45/75, or 0.6.
                    // The challenge completes on a "Ground" hit made while the car is not
                    // destroyed and before the limit.
                    fillCircle = (75f - StatisticsVariable.Instance.CurrentTime) / 75f;
                    if (CarDamageManager.Instance.Destroyed || !_collisions.ContainsKey("Ground") || StatisticsVariable.Instance.CurrentTime > 75)
                    {
                        eventNotDone = true;
                    }

                    break;
                case Challenge.FastDeadlyRocks2:
                    // This has the same rule as the first Deadly Rocks case, with a 90-second
                    // limit.
                    fillCircle = (90f - StatisticsVariable.Instance.CurrentTime) / 90f;
                    if (CarDamageManager.Instance.Destroyed || !_collisions.ContainsKey("Ground") || StatisticsVariable.Instance.CurrentTime > 90)
                    {
                        eventNotDone = true;
                    }

                    break;
                case Challenge.FastDeadlyRocks3:
                    // This has the same rule again, with a 135-second limit.
                    fillCircle = (135f - StatisticsVariable.Instance.CurrentTime) / 135f;
                    if (CarDamageManager.Instance.Destroyed || !_collisions.ContainsKey("Ground") || StatisticsVariable.Instance.CurrentTime > 135)
                    {
                        eventNotDone = true;
                    }

                    break;
            }

            if (eventNotDone)
            {
                // Circles are updated only when shown, because _circles has entries only when
                // CheckOnSuccess ran in Freeride or Challenge, and the indexer throws on a missing
                // key.
                if (showAchievements)
                {
                    _circles[achievementNode.SpecifiedName].fillAmount = fillCircle;
                }

                continue;
            }

            // From here on, the node has met its condition in this frame.
            GameControllers.TrackEvent("CompleteChallenge", achievementNode.SpecifiedName.ToString(), true);
            _challangeCompleteGameObject.SetActive(true);
            // The number shown is the node's position counted from 1.
            _challangeCompleteText.text = LanguageManager.GetWordOfCurrentLanguage("Challenge", true, string.Empty) + " " + (index + 1);
            // Outside the tutorial this list is the saved score's own list, so the completion is
            // kept by the save in CheckOnSuccess.
            _achievementsSuccess.Add(achievementNode.SpecifiedName.ToString());
            // Both award values are paid, each under its own value type.
            Scores.SetvalueByType(achievementNode.AwardValueType, achievementNode.AwardValue);
            Scores.SetvalueByType(achievementNode.AwardValueDopType, achievementNode.AwardValueDop);
            // This rebuilds the rows and circles and saves; _circles is refilled, so later nodes
            // in this loop still find their images.
            CheckOnSuccess();
            if (_tutorialMode)
            {
                // In the tutorial, one completion ends this frame's checks, and the level-complete
                // steps below never run.
                return;
            }
            
            // The level-complete steps run only once every node is done, and never in Derbi or
            // Challenge mode.
            if (_achievements.Count != _achievementsSuccess.Count || Scores.Instance.GameMode == GameMode.Derbi || Scores.Instance.GameMode == GameMode.Challenge)
            {
                continue;
            }

            GameControllers.TrackEvent("CompleteLevel", Scores.Instance.CurrentMap, true);
            bool allLevelCompleted = true;
            // Every level's saved success count is compared with its target count; the first level
            // that falls short clears the flag and stops the scan.
            foreach (LevelStruct levelStruct in CarsAndLevelsStruct.Instance.Levels)
            {
                if (Scores.Instance.GetCurrentMapScore(levelStruct.TargetName).AchievementsSuccess.Count >= levelStruct.Targets.Count)
                {
                    continue;
                }

                allLevelCompleted = false;
                break;
            }
            
            if (allLevelCompleted)
            {
                AchievementUnlocker.Instance.UnlockAchievement(AchievementType.TO_TEARS);
            }
                
            DialogueWindow dialogueWindow = Instantiate(Resources.Load<GameObject>("Dialog Window"), transform).GetComponent<DialogueWindow>();
            dialogueWindow.SetMode(DialogueMode.YES_NO, LanguageManager.GetWordOfCurrentLanguage("Are You Free Ride", true, string.Empty), string.Empty, ValueType.MONEY, 0, true);
            // Choosing No pauses the game.
            dialogueWindow.NoAction += () => { GameControllers.Instance.GameState = GameState.PAUSE; };
            // Choosing Yes turns the mode to Freeride, removes all circles and turns the component
            // off, so LateUpdate stops running. The loop itself carries on in this frame after the
            // handlers are attached.
            dialogueWindow.YesAction += () =>
            {
                Scores.Instance.GameMode = GameMode.Freeride;
                _circles.Clear();
                foreach (Transform transform in _circlesPanelTop)
                {
                    Destroy(transform.gameObject);
                }
                foreach (Transform transform in _circlesPanelBottom)
                {
                    Destroy(transform.gameObject);
                }
                enabled = false;
            };
        }

        // The flag is updated after the loop, so the frame in which destruction is first seen
        // still checks the challenges that need a destroyed car, such as DestroyCarByMeteor. Every
        // later frame returns at the top.
        _destroyed = CarDamageManager.Instance.Destroyed;
        if (_destroyed &&
            (Scores.Instance.GameMode == GameMode.Freeride ||
                                                 Scores.Instance.GameMode == GameMode.Challenge))
        {
            // The death ad is started only when some nodes are unfinished, and only in this one
            // frame, since the next frame returns early.
            if (_achievementsSuccess.Count < _achievements.Count)
            {
                StartCoroutine(AdDisplayer.Instance.ShowVideoAds("career-challenge-death", 1.5f));
            }
        }

        // The per-map time reports below apply only in Challenge mode.
        if (Scores.Instance.GameMode != GameMode.Challenge)
        {
            return;
        }
        
        switch (Scores.Instance.CurrentMap)
        {
            case "Deadly Rocks":
                // This reports the time on every frame after a "Ground" hit, until the car is
                // destroyed.
                if (_collisions.ContainsKey("Ground"))
                {
                    AchievementUnlocker.Instance.ReportTime("DeadlyRocks", (int) StatisticsVariable.Instance.CurrentTime);
                }
                break;
            case "Christmas":
                // This reports once, on the frame where destruction is first seen.
                if (_destroyed)
                {
                    AchievementUnlocker.Instance.ReportTime("Christmas", (int) StatisticsVariable.Instance.CurrentTime);
                }
                break;
        }
    }

    /// <summary>
    /// Send Collision Information into fields collision and item collisions.
    /// </summary>
    /// <param name="tagCol">TagCol.</param>
    private void OnCollisionAction(string tagCol)
    {
        // The last tag is stored for DestroyCarByMeteor, which compares it when the car is
        // destroyed.
        _lastCollisionTag = tagCol;
        // This counts total hits per tag; challenges read both the per-tag counts and the number
        // of distinct tags.
        if (!_collisions.ContainsKey(tagCol))
        {
            _collisions.Add(tagCol, 1);
        }
        else
        {
            _collisions[tagCol]++;
        }
        
        // Flight state is read at the moment of the hit, so only hits made while flying are
        // recorded here.
        if (CarDamageManager.Instance.CarStatisticManager.Fly)
        {
            if (!_collisionsInFly.ContainsKey(tagCol))
            {
                // The first hit for a tag is stored as 0 in this dictionary and the two below it,
                // so their values trail the real hit count by one. Only key presence and the
                // number of keys are read.
                _collisionsInFly.Add(tagCol, 0);
            }
            else
            {
                _collisionsInFly[tagCol]++;
            }
        }
        
        // This uses the same slow-motion test as UseSlowMotionInFall: a time scale within 0.01 of
        // 0.1.
        if (Math.Abs(Time.timeScale - 0.1f) <= 0.01f)
        {
            if (!_collisionsInSlowMo.ContainsKey(tagCol))
            {
                _collisionsInSlowMo.Add(tagCol, 0);
            }
            else
            {
                _collisionsInSlowMo[tagCol]++;
            }
        }
        
        if (!CarDamageManager.Instance.Nitro)
        {
            // Nitro is checked last, so an early return here does not skip the fly and slow-motion
            // updates above.
            return;
        }
        
        if (!_collisionsInNitro.ContainsKey(tagCol))
        {
            _collisionsInNitro.Add(tagCol, 0);
        }
        else
        {
            _collisionsInNitro[tagCol]++;
        }
    }
}
