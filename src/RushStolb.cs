/*
 * Reacts once to contact with the player: it reports its own tag to CarDamageManager and retags
 * itself Collided. When _needDestroy is set, it also releases its physics and spawns an explosion
 * effect.
 */
using UnityEngine;

public class RushStolb : MonoBehaviour
{
    [SerializeField] private GameObject _explosionEffect;
    [SerializeField] private bool _needDestroy = true;

    private bool _destroyed;

    private void OnCollisionEnter(Collision other)
    {
        if (!_needDestroy || _destroyed)
            return;

        if (!CarDamageManager.CheckOnPlayerTag(other.transform))
            return;
        _destroyed = true;

        if (GetComponent<Rigidbody>())
        {
            GetComponent<Rigidbody>().isKinematic = false;
        }

        // The current tag is reported before it is overwritten; swapping these two lines would
        // report Collided instead.
        CarDamageManager.Instance.ActionOnCollision(tag);
        tag = "Collided";

        if (_explosionEffect)
        {
            Instantiate(_explosionEffect, transform.position, transform.rotation);
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (_destroyed)
            return;
        if (!CarDamageManager.CheckOnPlayerTag(other.transform))
            return;

        CarDamageManager.Instance.ActionOnCollision(tag);
        tag = "Collided";

        _destroyed = true;

        // Trigger contacts are reported even when _needDestroy is off; only the physics release
        // and the effect depend on it, and on this path the effect also needs the Effects setting.
        if (!_needDestroy)
            return;

        Destroy(GetComponentInParent<TxBody>());

        if (GetComponentInParent<Rigidbody>())
        {
            GetComponentInParent<Rigidbody>().useGravity = true;
            GetComponentInParent<Rigidbody>().isKinematic = false;
        }

        if (GetComponentInParent<UFOFollowPlayer>())
        {
            GetComponentInParent<UFOFollowPlayer>().enabled = false;
        }

        if (_explosionEffect && Settings.Instance.Effects)
        {
            Instantiate(_explosionEffect, transform.position, transform.rotation);
        }
    }
}
