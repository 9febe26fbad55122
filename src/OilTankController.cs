/*
 * Makes an oil tank explode when hit, pushing nearby player cars away and leaving a short-lived
 * particle effect. In online modes the explosion is sent as an RPC, so it runs on every client.
 */
using System.Collections.Generic;
using UnityEngine;

public class OilTankController : Photon.MonoBehaviour
{
    [SerializeField]
    private GameObject _particleSystem;

    [SerializeField]
    private float _radius = 40f;

    [SerializeField]
    private float _power = 1200f;

    private void OnCollisionEnter(Collision collision)
    {
        // In offline modes any collision sets off the tank. Online, only a player-tagged collider
        // does, and the RPC target All runs BadaBoom on each client, including this one.
        switch (Scores.Instance.GameMode)
        {
            case GameMode.Career:
            case GameMode.Derbi:
            case GameMode.Challenge:
            case GameMode.Testdrive:
            case GameMode.Freeride:
                BadaBoom();
                break;
            case GameMode.OnlineDerbi:
            case GameMode.OnlineRace:
            case GameMode.OnlineBomb:
                if (CarDamageManager.CheckOnPlayerTag(collision.transform))
                {
                    photonView.RPC("BadaBoom", PhotonTargets.All);
                }
                break;
            default:
                break;
        }    
   
    }

    [PunRPC]
    public void BadaBoom()
    {
        Vector3 explosionPosition = transform.position;
        List<Rigidbody> colliders = new List<Rigidbody>();

        // Only objects tagged Player within _radius, measured from their centers, are pushed. Each
        // one needs a Rigidbody for the force call.
        foreach (var car in GameObject.FindGameObjectsWithTag("Player"))
        {
            if (Vector3.Distance(car.transform.position, explosionPosition) < _radius)
            {
                colliders.Add(car.GetComponent<Rigidbody>());
            }
        }

        foreach (var car in colliders)
        {
            // The upwards modifier of 3 lifts the push point, so cars are thrown upward as well as
            // away.
            car.AddExplosionForce(_power, explosionPosition, _radius, 3.0F);
        }

        // Unity destroys the object at the end of the frame, so transform.position is still valid
        // on the next line. The effect copy is removed after 2 seconds.
        Destroy(gameObject);
        Destroy(Instantiate(_particleSystem, transform.position, Quaternion.identity), 2f);
    }
}
