/*
 * Aims a car-mounted gun at the nearest other player within range and damages whatever enemy car
 * its ray hits. The owner car is found in Start, and the gun does nothing without it. Update finds
 * a target, turns the gun horizontally toward it, then casts a ray forward. Each frame the ray
 * hits an enemy car, Attack deals damage and uses up firing time. After five seconds of firing in
 * total, the gun removes itself from the car and is destroyed.
 */
using UnityEngine;

public class WeaponController : MonoBehaviour
{
    [SerializeField]
    private Transform _gun;

    private Transform _target;
    private GameObject[] _players;
    private const string EnemyTag = "Player";
    private const float MaxTargetDistance = 50f;
    private GameObject _myGameObject;
    [SerializeField]
    private GameObject _particlesGameObject;

    /// <summary>
    /// Countdown to the next refresh of the player list. It starts at zero, so the first
    /// FindClosest fills _players before looping over it.
    /// </summary>
    private float _changeTargetMinTime;

    /// <summary>
    /// Seconds of firing left. It drains only while the ray is hitting an enemy, not while idle.
    /// </summary>
    private float _activeTime = 5f;

	private void Start ()
	{
	    // Without a parent CarDamageManager, _myGameObject stays null and Update returns early.
	    if (GetComponentInParent<CarDamageManager>())
        {
            _myGameObject = GetComponentInParent<CarDamageManager>().gameObject;
        }
	}

    private void Update()
    {
        if (!_myGameObject)
        {
            return;
        }

        FindClosest();
        if (_target == null)
        {
            _particlesGameObject.SetActive(false);
            return;
        }

        // The local rotation is kept so the tilt and roll can be restored after turning.
        var defaultRotation = transform.localRotation ;
        var targetPosition = _target.position;
        Vector3 targetDir = (targetPosition - transform.position).normalized;
        Quaternion targetRotation = Quaternion.LookRotation(targetDir, transform.up);
        // Slerping by deltaTime times 10 turns the gun smoothly toward the target instead of
        // snapping to it.
        transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, Time.deltaTime * 10);
     
        // Keeps only the new yaw and puts back the old local pitch and roll, so the gun turns
        // horizontally only.
        transform.localRotation = Quaternion.Euler(defaultRotation.eulerAngles.x, transform.localRotation.eulerAngles.y, defaultRotation.eulerAngles.z);

        // The ray starts 0.4 units below the pivot and reaches 100 units, further than the 50-unit
        // targeting range.
        var hitInfo = Physics.RaycastAll(transform.position + new Vector3(0f, -0.4f, 0f), transform.forward, 100);
        if (hitInfo.Length == 0)
        {
            _particlesGameObject.SetActive(false);
        }
        foreach (var hit in hitInfo)
        {
            var carDamageManager = hit.collider.GetComponentInParent<CarDamageManager>();
            // The first hit in the array that belongs to another car is attacked. Hits on the
            // owner car or on anything else turn the particles off.
            if (carDamageManager && carDamageManager.gameObject != _myGameObject)
            {
                Attack(hit.point, carDamageManager);
                break;
            }
            else
            {
                _particlesGameObject.SetActive(false);
            }
        }
    }


    void Attack(Vector3 position, CarDamageManager damageManager)
    {
        _activeTime -= Time.deltaTime;
        // Spins the barrel 40 degrees a frame as a firing visual.
        _gun.Rotate(new Vector3(0, 0, 40f));
        _particlesGameObject.SetActive(true);
        // Damage is dealt every frame the ray hits, at the hit point, with the owner's damage
        // manager passed in as the source.
        damageManager.DamageInPoint(position, _myGameObject.GetComponent<CarDamageManager>());

        // Once firing time runs out, the owner car loses the weapon and the gun object is
        // destroyed.
        if (_activeTime <= 0)
        {
            if (_myGameObject.GetComponent<CarCustomisationManager>())
            {
                _myGameObject.GetComponent<CarCustomisationManager>().RemoveWeapon();
            }
            Destroy(gameObject);
        }
    }

    private void FindClosest()
    {
        // Limits the costly tag search to once a second. Between refreshes the cached list is
        // reused.
        _changeTargetMinTime -= Time.deltaTime;
        if (_changeTargetMinTime <= 0)
        {
            _changeTargetMinTime = 1;
            _players = GameObject.FindGameObjectsWithTag(EnemyTag);

        }
        float minDistance = float.PositiveInfinity;
        _target = null;

        foreach (GameObject player in _players)
        {
            // A car destroyed since the last refresh is skipped.
            if (!player || player == _myGameObject)
            {
                continue;
            }
            var distance = Vector3.Distance(player.transform.position, _myGameObject.transform.position);
            // Keeps the nearest car within 50 units of the owner. A car at 60 units is never
            // picked, even if it is the only one.
            if (distance < minDistance && distance <= MaxTargetDistance)
            {
                _target = player.transform;
                minDistance = distance;
            }
        }
    }
}
