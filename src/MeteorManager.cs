/*
 * Drops meteors near the player object found by tag, at random intervals, while the component is
 * enabled. A coroutine started in OnEnable waits, finds the player, takes an inactive meteor from
 * a pool or creates one, then places it above the player and pushes it down. OnDisable stops the
 * coroutine and destroys every pooled meteor.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;


public class MeteorManager : MonoBehaviour
{

    /// <summary>
    /// Seconds to wait before the next meteor. It starts at zero and is redrawn after each spawn.
    /// </summary>
    private float curTime;

    [SerializeField]
    [Header("Метеор")]
    private GameObject meteorPrefab;

    [SerializeField]
    [Header("Минимальное время между метеорами")]
    private float minTimeSpawn = 6f;

    [SerializeField]
    [Header("Максимальное время между метеорами")]
    private float maxTimeSpawn = 10f;

    [SerializeField]
    [Header("Расстояние от игрока")]
    private int playerDistance = 20;

    [SerializeField]
    [Header("Тэг игрока")]
    private string Tag = "Player";
    private bool _breakMeteors;
    private Coroutine _coroutine;
    /// <summary>
    /// Meteors are reused once they are inactive. The list only grows while enabled.
    /// </summary>
    private List<GameObject> _meteorsPool = new List<GameObject>();

    private void OnEnable()
    {
        _breakMeteors = false;
        _coroutine = StartCoroutine(SpawnMeteor());
    }

    private IEnumerator SpawnMeteor()
    {
        while (!_breakMeteors)
        {
            // curTime starts at zero, so the first meteor falls right after the first enabling;
            // later waits come from the min/max range.
            yield return new WaitForSeconds(curTime);
            // With no tagged player, the loop waits again with the same delay. At start that is a
            // zero wait, so it polls about once a frame.
            if (!GameObject.FindGameObjectWithTag(Tag))
            {
                continue;
            }
            var activePlayer = GameObject.FindGameObjectWithTag(Tag).transform;

            // Finds the index of the first inactive meteor, or leaves -1 when all are active or
            // the pool is empty.
            int i = -1;
            int number = -1;
            foreach (var meteor in _meteorsPool)
            {
                i++;
                if (meteor.activeSelf)
                {
                    continue;
                }
                number = i;
                break;
            }
           
            GameObject nextMeteor = number == -1 ? Instantiate(meteorPrefab) : _meteorsPool[number];
            if (number == -1)
            {
                _meteorsPool.Add(nextMeteor);
            }
            // Integer Random.Range excludes its maximum. With playerDistance 20, the x offset is
            // -20 to 4 and the z offset is -10 to 9, and the meteor starts 20 units above the
            // player.
            nextMeteor.transform.position = new Vector3(activePlayer.transform.position.x + UnityEngine.Random.Range(-playerDistance, playerDistance / 4), activePlayer.position.y + 20, activePlayer.position.z + UnityEngine.Random.Range(-playerDistance / 2, playerDistance / 2));
            nextMeteor.transform.rotation = Quaternion.identity;
            nextMeteor.SetActive(true);
            // A downward impulse of 40 makes the meteor fall faster than gravity alone.
            nextMeteor.GetComponent<Rigidbody>().AddForce(Vector3.down * 40, ForceMode.Impulse);

            curTime = UnityEngine.Random.Range(minTimeSpawn, maxTimeSpawn);
        }
    }

    private void OnDisable()
    {
        // Setting the flag as well as stopping the coroutine ends the loop, even if the coroutine
        // were resumed.
        _breakMeteors = true;
        StopCoroutine(_coroutine);

        // Pooled meteors are destroyed, not deactivated, so the pool is emptied and filled anew.
        foreach (var meteor in _meteorsPool)
        {
            Destroy(meteor);
        }
        _meteorsPool.Clear();
    }

}
