/*
 * Runs a weapon pickup platform that shows a spinning model of its weapon and gives it to a car
 * that drives in without one. After a pickup the platform hides for _maxReloadTime seconds and
 * then reappears. A copy spawned over the network reads its weapon name from the spawn data and
 * removes itself after 15 seconds or on first pickup.
 */
using UnityEngine;

public class WeaponContainer : Photon.MonoBehaviour
{
    [SerializeField]
    private MeshRenderer _horisotalPlatform;

    [SerializeField]
    private MeshRenderer _verticalPlatform;

    [SerializeField]
    private GameObject _particles;

    [SerializeField]
    private Transform _gunTransform;

    [SerializeField]
    private string _weaponName = "Dust Gun";

    [SerializeField]
    private float _maxReloadTime;
    private float _reloadTime;
    private bool _active;
    private bool _needDestroy;

    /// <summary>
    /// A needDestroy value of true makes the pickup temporary and schedules its removal 15 seconds
    /// later.
    /// </summary>
    public void SetWeapon(string weaponName, bool needDestroy = false)
    {
        _weaponName = weaponName;
        _needDestroy = needDestroy;
        if (needDestroy)
        {
            Destroy(gameObject, 15);
        }
    }

    private void Start()
    {
        // Starting full lets the first pickup happen at once.
        _reloadTime = _maxReloadTime;
        _active = true;
        if (photonView && photonView.instantiationData != null)
        {
            // The first spawn-data item must be the weapon name string.
            SetWeapon((string)photonView.instantiationData[0], true);
        }

        // The model is loaded from Resources under Weapons/. Its WeaponController is removed, so
        // the shown copy neither aims nor fires.
        var gun = Instantiate(Resources.Load<GameObject>("Weapons/" + _weaponName), _gunTransform);
        Destroy(gun.GetComponent<WeaponController>());
    }

    private void Activate(bool activate)
    {
        _active = activate;
        _horisotalPlatform.enabled = activate;
        _verticalPlatform.enabled = activate;
        _particles.SetActive(activate);
        _gunTransform.gameObject.SetActive(activate);
    }

    private void Update()
    {
        if (!_active)
        {
            // Counts back up after a pickup. With _maxReloadTime 10, the platform reappears 10
            // seconds later.
            _reloadTime += Time.deltaTime;
            if (_reloadTime >= _maxReloadTime)
            {
                Activate(true);
            }
        }
        else
        {
            // Turns 3 degrees a frame, so the spin speed depends on frame rate.
            _gunTransform.Rotate(new Vector3(0, 3, 0));
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        // The reload check also blocks pickups while hidden, since Activate only hides the
        // visuals.
        if (_reloadTime >= _maxReloadTime)
        {
            var car = other.GetComponentInParent<CarCustomisationManager>();
            if (car && !car.HasWeapon)
            {
                // Resets the timer before handing out the weapon, which starts the hidden period.
                _reloadTime = 0;
                Activate(false);

                car.AddWeapon(_weaponName);

                if (_needDestroy)
                {
                    Destroy(gameObject);
                }
            }
        }
    }

    private void OnDestroy()
    {
        // Only the master client also removes the networked object for all clients.
        if (PhotonNetwork.isMasterClient)
        {
            PhotonNetwork.Destroy(gameObject);
        }
    }
}
