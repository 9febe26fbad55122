/*
 * A trigger that, when the player's car enters, sets the global Physics.gravity to (huy, yhrec,
 * zed) and stops the particle system if _upCollider is set or plays it otherwise; re-entries
 * within one second of scaled time, counted down in Update, are ignored.
 */
using UnityEngine;

public class GravityInverter : MonoBehaviour {
    [SerializeField]
    private ParticleSystem particleso;

    [SerializeField]
    private float huy;

    [SerializeField]
    private float yhrec;

    [SerializeField]
    private float zed;

    [SerializeField]
    private bool _upCollider;

    private float _cooldownTime;
    private void OnTriggerEnter(Collider other) {
        if (_cooldownTime > 0) {
            return;
        }
        if (!CarDamageManager.CheckOnPlayerTag(other.transform)) {
            return;
        }
        _cooldownTime = 1;
        Physics.gravity = new Vector3(huy, yhrec, zed);
        if (_upCollider) {
            particleso.Stop();
        } else {
            particleso.Play();
        }
    }

    private void Update() {
        if (_cooldownTime > 0) {
            _cooldownTime -= Time.deltaTime;
        }
    }
}
