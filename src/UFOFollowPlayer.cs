/*
 * Moves a saucer through four modes with one timer, currentFlyTime, which Update advances and
 * resets at most transitions. Free lerps between random TargetPoints, then after a random time
 * turns to Follow, which steers at the player's height. Follow returns to Free after its random
 * time, or at once after a collision. CatchPlayer starts Catched, which flips global gravity
 * upward. After UpCarTime, gravity is restored and the saucer flies free as AfterCatched. Once
 * currentFlyTime passes NoEffectBeamTime it becomes Free again, with the beam colour reset.
 */
using UnityEngine;

public class UFOFollowPlayer : MonoBehaviour
{
    private float needFreeFlyTime;
    private float needFollowFlyTime;

    [Header("Текущий режим полёта")]
    public FlyType CurType;

    private float currentFlyTime;
    private float pointToPointFlyTime;
    [Header("Точки к которым будет летать в свободное время")]
    public Transform[] TargetPoints;

    private Transform lastTargetPoint;
    private Vector3 startPosition;
    private bool playerCatched;
    private Transform _player;

    [Header("Тэг игрока")]
    public string Tag = "Player";

    [Header("Минимальное время свободного полёта")]
    public float minFreeFlyTime = 10f;

    [Header("Максимальное время свободного полёта")]
    public float maxFreeFlyTime = 20f;

    [Header("Минимальное время преследования игрока")]
    public float minFollowFlyTime = 20f;

    [Header("Максимальное время преследования игрока")]
    public float maxFollowFlyTime = 30f;

    [Header("Скорость при свободном движении")]
    public float speedFree = 60f;

    [Header("Скорость при движении к игроку")]
    public float speed = 60f;

    [Header("Время поднятия тачки вверх")]
    public float UpCarTime = 4f;

    [Header("Время бездействия луча")]
    public float NoEffectBeamTime = 5f;

    // Use this for initialization
    private void Start()
    {
        CurType = FlyType.Free;
        currentFlyTime = 0;
        needFreeFlyTime = Random.Range(minFreeFlyTime, maxFreeFlyTime);
        startPosition = transform.position;
        // TargetPoints must have at least one entry.
        lastTargetPoint = TargetPoints[Random.Range(0, TargetPoints.Length)];
    }

    /// <summary>
    ///     Полет в случайные точки с высокой скоростью
    /// </summary>
    private void FollowTarget()
    {
        // Leg duration is distance over speed; for example, 120 units at speedFree 60 gives 2
        // seconds, and at 1 second the lerp fraction is 0.5.
        float pointToPointFlyEndTime = Vector3.Distance(lastTargetPoint.position, startPosition) / speedFree;
        pointToPointFlyTime += Time.deltaTime;

        if (pointToPointFlyTime < pointToPointFlyEndTime)
        {
            transform.position =
                Vector3.Lerp(startPosition, lastTargetPoint.position, pointToPointFlyTime / pointToPointFlyEndTime);
        }
        else
        {
            SetNewTarget();
        }
    }

    /// <summary>
    ///     Следуем за игроком
    /// </summary>
    private void FollowPlayer()
    {
        // The target uses the saucer's own height, so it only turns horizontally and never
        // pitches.
        transform.rotation =
            Quaternion.LookRotation(new Vector3(_player.position.x, transform.position.y,
                _player.position.z) - transform.position);
        transform.position += transform.forward * speed * Time.deltaTime;
    }

    /// <summary>
    ///     Выбор новой цели в случайной точке
    /// </summary>
    private void SetNewTarget()
    {
        // Draws again until the point differs from the current target; the new leg then starts
        // from where the saucer is now.
        Transform newTargerPoint;
        do
        {
            newTargerPoint = TargetPoints[Random.Range(0, TargetPoints.Length)];
        } while (newTargerPoint == lastTargetPoint);
        startPosition = transform.position;
        pointToPointFlyTime = 0;
        lastTargetPoint = newTargerPoint;
    }

    // Update is called once per frame
    private void Update()
    {
        currentFlyTime += Time.deltaTime;
        // The player is looked up by tag each frame until found; meanwhile the timer keeps running
        // but nothing moves.
        if (!_player)
        {
            GameObject go = GameObject.FindGameObjectWithTag(Tag);
            if (go)
            {
                _player = go.transform;
            }
            else
            {
                return;
            }
        }
        switch (CurType)
        {
            case FlyType.Free:
                FollowTarget();

                if (currentFlyTime > needFreeFlyTime)
                {
                    CurType = FlyType.Follow;
                    currentFlyTime = 0;
                    needFollowFlyTime = Random.Range(minFollowFlyTime, maxFollowFlyTime);
                    GetComponentInChildren<UFOCatchPlayer>().ChangeColor(true);
                }
                break;

            case FlyType.Follow:
                FollowPlayer();

                if (currentFlyTime > needFollowFlyTime)
                {
                    CurType = FlyType.Free;
                    currentFlyTime = 0;
                    needFreeFlyTime = Random.Range(minFreeFlyTime, maxFreeFlyTime);
                    SetNewTarget();
                    GetComponentInChildren<UFOCatchPlayer>().ChangeColor(false);
                }
                break;

            case FlyType.Catched:
                if (currentFlyTime > UpCarTime)
                {
                    CurType = FlyType.AfterCatched;
                    // Physics.gravity is global, so restoring it affects every rigidbody in the
                    // scene.
                    Physics.gravity = new Vector3(0, -9.81f, 0);
                    currentFlyTime = 0;
                    needFreeFlyTime = Random.Range(minFreeFlyTime, maxFreeFlyTime);
                    SetNewTarget();
                }
                break;

            case FlyType.AfterCatched:
                FollowTarget();
                if (currentFlyTime > NoEffectBeamTime)
                {
                    GetComponentInChildren<UFOCatchPlayer>().ChangeColor(false);
                    // The timer is not reset here, so Free counts from the start of AfterCatched.
                    // With NoEffectBeamTime 5 and needFreeFlyTime 12, Follow begins about 7
                    // seconds later.
                    CurType = FlyType.Free;
                }
                break;
        }
    }

    public void CatchPlayer(bool catched)
    {
        if (catched)
        {
            currentFlyTime = 0;
            CurType = FlyType.Catched;
            Physics.gravity = new Vector3(0, 9.81f, 0);
        }
        else
        {
            // Setting the timer to exactly UpCarTime lets the next frame's deltaTime push it past
            // the strict check, ending Catched.
            currentFlyTime = UpCarTime;
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (CurType == FlyType.Follow)
        {
            // Jumping the timer to the limit makes the next Update's strict check end the chase.
            currentFlyTime = needFollowFlyTime;
        }
    }
}
