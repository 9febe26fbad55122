/*
 * Destroys its GameObject time seconds after Start through a delayed Invoke.
 */
using UnityEngine;

public class firetime1 : MonoBehaviour {

	public float time;
	// Use this for initialization
	void Start () {
		Invoke("LaunchProjectile",time);
	}
	void LaunchProjectile()
		
	{
		Destroy(gameObject);
	}
}
