/*
 * Holds an Inspector-assigned array of wheel GameObjects; it has no behavior.
 */
using UnityEngine;

public class WheelsController : MonoBehaviour
{
	public GameObject[]	Wheels;
}
