/*
 * Each frame, points the object at UiCamera, then turns it half a turn about its Y axis.
 */
using UnityEngine;

public class RotateOnCam : MonoBehaviour
{
    public Transform UiCamera;

    private void Update()
    {
        base.transform.LookAt(UiCamera);
        base.transform.rotation *= Quaternion.Euler(0f, 180f, 0f);
    }
}
