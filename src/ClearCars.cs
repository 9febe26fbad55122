/*
 * Turns a car object into a simplified one: it hides the object, shows a Lens child and hides a
 * ScaleCollider child if they exist, and replaces each wheel's visuals with one shared wheel
 * prefab. It then strips the damage, customisation and statistics behaviour and lets the rigidbody
 * move only vertically.
 */
using System;
using UnityEngine;

public class ClearCars : MonoBehaviour
{
	public static void DestroyCarComponets(GameObject carObject, bool enableKinematic = true)
	{
		carObject.gameObject.SetActive(false);
		if (carObject.transform.Find("Lens"))
		{
			carObject.transform.Find("Lens").gameObject.SetActive(true);
		}
		if (carObject.transform.Find("ScaleCollider"))
		{
			carObject.transform.Find("ScaleCollider").gameObject.SetActive(false);
		}
		GameObject wheelPrefab = Resources.Load<GameObject>("Wheels/Prefabs/Wheel_01");
		float wheelSizeByCarName = ClearCars.GetWheelSizeByCarName(carObject.name);
		carObject.gameObject.AddComponent<WheelsController>().Wheels = carObject.GetComponent<CarDamageManager>().WHEELdest;
		foreach (GameObject wheel in carObject.GetComponent<WheelsController>().Wheels)
		{
			UnityEngine.Object.Destroy(wheel.GetComponent<MeshFilter>());
			UnityEngine.Object.Destroy(wheel.GetComponent<Renderer>());
			// The old children are queued for destruction before the new prefab instance is
			// parented, so the new wheel is not among them.
			foreach (Transform child in wheel.transform)
			{
				UnityEngine.Object.Destroy(child.gameObject);
			}
			Transform newWheel = UnityEngine.Object.Instantiate<GameObject>(wheelPrefab, wheel.transform).transform;
			// A wheel whose name contains an R gets a negative X scale, which mirrors the prefab;
			// a car named Vaz 2106 gets (-0.73, 0.73, 0.73) and any other name gets (-0.83, 0.83,
			// 0.83).
			newWheel.localScale = new Vector3(((!wheel.name.Contains("R")) ? 1f : -1f) * wheelSizeByCarName, wheelSizeByCarName, wheelSizeByCarName);
		}
		carObject.GetComponent<CarDamageManager>().DestroyCarComponents();
		UnityEngine.Object.Destroy(carObject.GetComponent<CarCustomisationManager>());
		UnityEngine.Object.Destroy(carObject.GetComponent<CarStatisticManager>());
		carObject.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ;
		carObject.GetComponent<Rigidbody>().isKinematic = false;
		carObject.GetComponent<CarDamageManager>().enabled = false;
	}

	private static float GetWheelSizeByCarName(string carName)
	{
		switch (carName)
		{
		case "Vaz 2106":
			return 0.73f;
		}
		return 0.83f;
	}
}
