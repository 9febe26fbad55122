/*
 * Holds the race track's ordered checkpoints and lap count, and serves them to other scripts
 * through a static Instance. It also hands out increasing place numbers, and can order the static
 * car list by race progress.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityStandardAssets.Vehicles.Car;

public class RaceManager : MonoBehaviour
{
    public static RaceManager Instance;
    /// <summary>
    /// Static, so the list is shared by every instance and lasts across scenes.
    /// </summary>
    public static List<CarStatisticManager> Cars = new List<CarStatisticManager>();

    [SerializeField]
    private List<Transform> _checkpoints;

    [SerializeField]
    private int _lapsCount;

    public int LapsCount
    {
        get { return _lapsCount; }
    }

    private int _place;

    private void Awake()
    {
        // Set in Awake, so scripts that read Instance in Start find it assigned.
        Instance = this;
    }

    /// <summary>
    /// The next index wraps past the end; with 5 checkpoints, point 4 gives next index 0.
    /// </summary>
    private float GetDistanceByCheckpoint(CarStatisticManager carStatisticManager )
    {
        return Vector3.Distance(_checkpoints[(carStatisticManager.CurrentPoint + 1) % _checkpoints.Count].position, carStatisticManager.transform.position);
    }

    private void SortCarByLap()
    {
        // Orders cars by lap, then by checkpoint, both descending, then by nearest distance to the
        // next checkpoint. The leader comes first.
        var orded = Cars.OrderByDescending(a => a.CurrentLap).ThenByDescending(a => a.CurrentPoint).ThenBy(GetDistanceByCheckpoint);
        Cars = orded.ToList();
    }

    /// <summary>
    /// Each call returns the next number from 1, so the first caller gets 1 and the second gets 2.
    /// </summary>
    public int GetMyPlace()
    {
        _place++;       
        return _place;
    }

    private void Update()
    {

    }

    /// <summary>
    /// No bounds check: the index must be from 0 to count minus 1.
    /// </summary>
    public Transform GetCheckpointByIndex(int index)
    {
        return _checkpoints[index];
    }

    public int GetCheckpointsCount()
    {
        return _checkpoints.Count; 
    }
}
