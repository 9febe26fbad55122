/*
 * On the master client only, every 15 seconds this spawns a networked weapon pickup at a random
 * StartPosition-tagged object. A randomly chosen weapon name is passed as instantiation data.
 */
using UnityEngine;

public class SpawnWeapon : MonoBehaviour
{
	private GameObject[] _spawnPositions;

	private const float SpawnTime = 15f;
	private float _currentTime;

	private string[] _weapons = {"Dust Gun"};

	void Start()
	{
		_spawnPositions = GameObject.FindGameObjectsWithTag("StartPosition");
	}

	void Update()
	{
		if (!PhotonNetwork.isMasterClient)
			return;
		
		_currentTime += Time.deltaTime;
		// The timer must exceed 15 seconds, and resetting it to zero drops any overshoot.
		if (!(_currentTime > SpawnTime)) return;
		_currentTime = 0f;

		var position = _spawnPositions[Random.Range(0, _spawnPositions.Length)].transform;
		var weapon = _weapons[Random.Range(0, _weapons.Length)];

		PhotonNetwork.InstantiateSceneObject("Weapons/Spawn Gun View", position.position, position.rotation, 0, new object[] {weapon});
	}
}
