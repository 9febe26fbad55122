/*
 * Drives Santa toward the player each frame, throws pooled surprise objects at the player on a
 * short timer, and switches trick modes on a long timer. All timers use unscaled time, so changing
 * Time.timeScale does not slow Santa or his throws. Update returns early until an object tagged
 * Player exists. The trick modes rely on the back-reference that Start gives them before the first
 * Update.
 */
using System.Collections.Generic;
using UnityEngine;

public class SantaController : MonoBehaviour
{
    [SerializeField] private GameObject[] _surprises;
    [SerializeField] private Transform _leftSpawnPosition;
    [SerializeField] private Transform _rightSpawnPosition;
    
    [SerializeField] private float _needTrickTime = 25f;
    public float NeedSurpriseTime = .2f;
    
    private float _curSurpriseTime;
    private int _surpriseNumber;

    private TrickType _currentTrick;
    private float _currentTrickTime;

    [Header("Скорость при движении к игроку")] public float speed = 60f;

    private Transform _player;

    /// <summary>
    /// Reused surprise instances: an inactive entry is reactivated before anything is instantiated,
    /// so the pool grows only when every entry is active.
    /// </summary>
    private List<GameObject> _surprisesPool = new List<GameObject>();

    public TrickMode NoneTrick = new TrickMode();
    public SpeedUpTrick SpeedUp = new SpeedUpTrick();
    public TeleportTrick TeleportTrick = new TeleportTrick();
    public MegaAttackTrick MegaAttackTrick = new MegaAttackTrick();
    private TrickMode[] _trickModes;

    private StatisticsVariable _statisticsVariable;
    
    private void Start()
    {
        _statisticsVariable = StatisticsVariable.Instance;
        // Only these two modes are indexed by the current trick value, so the random pick ranges
        // over indices 0 and 1.
        _trickModes = new[] {NoneTrick, MegaAttackTrick};

        foreach (var trick in _trickModes)
        {
            trick.SantaController = this;
        }
    }

    private void Update()
    {
        if (!_player)
        {
            var targetObject = GameObject.FindGameObjectWithTag("Player");
            if (targetObject)
                _player = targetObject.transform;
            else
                return;
        }

        // Overwrites the serialized speed each frame: a CurrentSpeed of -30 gives 40, so Santa
        // keeps pace whichever way the car is moving.
        speed = Mathf.Abs(StatisticsVariable.Instance.CurrentSpeed) + 10;
        // Aims at the player at Santa's own height, so he turns only around the vertical axis.
        transform.rotation = Quaternion.LookRotation(new Vector3(_player.position.x, transform.position.y, _player.position.z) - transform.position);

        transform.position += transform.forward * speed * Time.unscaledDeltaTime;

        _curSurpriseTime += Time.unscaledDeltaTime;
        if (_curSurpriseTime >= NeedSurpriseTime)
        {
            _curSurpriseTime = 0;
            
            var i = -1;
            var poolIndex = -1;
            foreach (var pooledSurprise in _surprisesPool)
            {
                i++;
                
                if (pooledSurprise.activeSelf)
                    continue;
                
                poolIndex = i;
                break;
            }
            
            var surprise = poolIndex == -1 ? Instantiate(_surprises[Random.Range(0, _surprises.Length)]) : _surprisesPool[poolIndex];

            if (poolIndex == -1)
            {
                _surprisesPool.Add(surprise);
            }

            // Alternates sides by count: surprise 0 spawns left, 1 right, 2 left.
            surprise.transform.position = _surpriseNumber % 2 == 0 ? _leftSpawnPosition.position : _rightSpawnPosition.position;
            surprise.transform.LookAt(_player);
            surprise.GetComponent<Rigidbody>().velocity = surprise.transform.forward * 40f;
            surprise.SetActive(true);
            
            _surpriseNumber++;
        }

        _currentTrickTime += Time.unscaledDeltaTime;
        if (_currentTrickTime >= _needTrickTime)
        {
            _currentTrickTime = 0;
            
            // The outgoing trick is disabled before the next one is picked and enabled, and the
            // pick may repeat the same trick.
            _trickModes[(int) _currentTrick].OnDisable();
            _currentTrick = (TrickType) Random.Range(0, _trickModes.Length);
            _trickModes[(int) _currentTrick].OnEnable();
        }
        _trickModes[(int) _currentTrick].UpdateTrick(_player);

        // A trick that reports it has stopped is disabled and returns Santa to None.
        if (_trickModes[(int)_currentTrick].CheckOnStop())
        {
            _trickModes[(int)_currentTrick].OnDisable();
            _currentTrick = TrickType.None;
        }
    }

    private void OnDisable()
    {
        foreach (var surprise in _surprisesPool)
        {
            Destroy(surprise);
        }
        // Destroying and clearing means a re-enabled Santa starts with an empty pool.
        _surprisesPool.Clear();
    }
}
