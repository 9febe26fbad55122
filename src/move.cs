/*
 * Moves the object along vector at speed each frame. A 10-unit ray cast to its left from one unit
 * ahead drops speed to 1 when it hits something tagged "cars". From 12 s on, every 10 s, speed is
 * re-rolled to a random integer from 10 to 19.
 */
using UnityEngine;

public class move : MonoBehaviour {

    public Vector3 vector;
	public float speed;
	// Use this for initialization
	void Start () {
		InvokeRepeating("SPEED", 12.0f, 10.0f);
	}
	// Update is called once per frame
	void Update () {

		transform.Translate(vector * Time.deltaTime * speed);

		Vector3 fwd = transform.position;
		fwd += transform.forward * 1f;
		RaycastHit hit;
		if (Physics.Raycast (fwd, -transform.right, out hit, 10f)) {
			Debug.DrawLine(fwd, hit.point, Color.red);
			if(hit.transform.tag == "cars"){
				speed = 1f;
			}
		}
	}
	public void SPEED(){
		speed = Random.Range (10, 20);
	}
}
