/*
 * Advances a car's lap progress when it drives through the checkpoints in order, and sends it back
 * when it hits one out of order. Each checkpoint compares its own index with the car's current
 * point, and reads the checkpoint total once from the race manager.
 */
using UnityEngine;

public class CheckpointController : MonoBehaviour
{
    [SerializeField]
    private int _pointId;
    private int _checkpointsCount;

    private void Start()
    {
        // Read in Start rather than Awake, so the race manager's Awake has already set its
        // Instance.
        _checkpointsCount = RaceManager.Instance.GetCheckpointsCount();
    }

    private void OnTriggerEnter(Collider other)
    {
        if (!CarDamageManager.CheckOnPlayerTag(other.transform))
        {
            return;
        }

        var carStatisticManager = other.gameObject.GetComponentInParent<CarStatisticManager>();
        // Accepts only the next index, wrapping from last to first. With 5 checkpoints, a car at
        // point 4 advances at point 0, and a car at point 2 advances at point 3.
        if (carStatisticManager.CurrentPoint == _pointId - 1 || (carStatisticManager.CurrentPoint == _checkpointsCount - 1 && _pointId == 0))
        {
            carStatisticManager.NextCheckpoint();
        }
        else if (carStatisticManager.CurrentPoint != _pointId)
        {
          carStatisticManager.MoveToLastCheckpoint();
        }
    }
}
