/*
 * Plays the "Ship" animation and the particle effect of the parent's children when a collider that
 * passes CarDamageManager's player-tag check enters this trigger.
 */
using UnityEngine;

public class CollideWithShip : MonoBehaviour {
    private Animator _animator;
    private ParticleSystem _particle;

    void Start() {
        _animator = transform.parent.GetComponentInChildren<Animator>();
        _particle = transform.parent.GetComponentInChildren<ParticleSystem>();
    }

    void OnTriggerEnter(Collider other) {
        if (!CarDamageManager.CheckOnPlayerTag(other.transform)) {
            return;
        }
        _animator.Play("Ship");
        _particle.Play();
    }

}
