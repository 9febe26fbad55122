// Stand-in for the third-party device benchmark DeviceRating.
using System;
using UnityEngine;

public class DeviceRating : MonoBehaviour
{
    /// <summary>The device's score, 0..10 (higher is faster); set by DetectScore.</summary>
    public static float AverageScore;

    /// <summary>Rates the device by its logical processor count: one point per processor, at most 10.</summary>
    public void DetectScore() => AverageScore = Math.Min(10, Environment.ProcessorCount);
}
