/*
 * Boosts the player's car on every physics step while it stays in contact with this object.
 */
using UnityEngine;

public class SpeedBooster : MonoBehaviour
{
    private CarDamageManager _player;

    private void OnCollisionEnter(Collision other)
    {
        if (!CarDamageManager.CheckOnPlayerTag(other.transform))
            return;

        _player = other.gameObject.GetComponent<CarDamageManager>();
    }

    private void OnCollisionStay(Collision other)
    {
        // Only the car remembered on entry is boosted, not other bodies touching it.
        if (_player)
            _player.SpeedUp();
    }

    private void OnCollisionExit(Collision other)
    {
        // Only the player's car leaving clears it.
        if (other.gameObject.GetComponent<CarDamageManager>() == _player)
            _player = null;
    }
}
