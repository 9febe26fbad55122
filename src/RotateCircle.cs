/*
 * Turns this object around its Y axis with horizontal touch drags and eases the turn out after
 * release. Two-finger pinches move the main camera along its local z, between _maxZoom and
 * _minZoom.
 */
using System.Collections;
using UnityEngine;
public class RotateCircle : MonoBehaviour
{
    private bool _rotating;
    private float _lastRotateForce;
    /// <summary>
    /// Degrees of yaw per pixel of horizontal drag; a 10 pixel swipe to the right turns the object
    /// by -4 degrees.
    /// </summary>
    private readonly float _rotationRate = 0.4f;

    /// <summary>
    /// Zooming in raises the camera's local z toward _minZoom, and zooming out lowers it toward
    /// _maxZoom.
    /// </summary>
    [SerializeField] private float _minZoom = -4;
    [SerializeField] private float _maxZoom = -8;

    void Update()
    {
        ProcessZoom();
        foreach (Touch touch in Input.touches)
        {
            switch (touch.phase)
            {
                case TouchPhase.Began:
                    // A touch that starts over UI, or while a UI object is selected, returns out
                    // of Update for this frame, so the remaining touches go unprocessed too.
                    if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject() ||
                        UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject != null)
                    {
                        return;
                    }

                    _rotating = true;
                    break;
                case TouchPhase.Moved:
                    if (_rotating)
                    {
                        _lastRotateForce = -touch.deltaPosition.x * _rotationRate;
                        transform.Rotate(0, _lastRotateForce, 0);
                    }

                    break;
                case TouchPhase.Ended:
                    if (_rotating)
                    {
                        _rotating = false;
                        // The last drag step becomes the starting speed of the ease-out.
                        StartCoroutine(Smooth());
                    }

                    break;
            }
        }
    }

    void GoZoom(bool zoomIn)
    {
        if (zoomIn)
        {
            // Moves at 5 units per second and only while strictly inside the bound, so the last
            // step can overshoot it by up to one frame's movement.
            if (Camera.main.transform.localPosition.z < _minZoom)
            {
                Camera.main.transform.localPosition += new Vector3(0, 0, 5 * Time.deltaTime);
            }
        }
        else
        {
            if (Camera.main.transform.localPosition.z > _maxZoom)
            {
                Camera.main.transform.localPosition -= new Vector3(0, 0, 5 * Time.deltaTime);
            }
        }
    }

    private void ProcessZoom()
    {
        if (Input.touchCount == 2)
        {
            // Only the first finger's phase is checked. Fingers spreading apart zoom in, and
            // fingers closing zoom out.
            switch (Input.GetTouch(0).phase)
            {
                case TouchPhase.Began:
                    break;
                case TouchPhase.Moved:

                    var touchZero = Input.GetTouch(0);
                    var touchOne = Input.GetTouch(1);

                    var touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
                    var touchOnePrevPos = touchOne.position - touchOne.deltaPosition;

                    float prevMagnitude = (touchZeroPrevPos - touchOnePrevPos).magnitude;
                    float currentMagnitude = (touchZero.position - touchOne.position).magnitude;

                    float difference = prevMagnitude - currentMagnitude;

                    GoZoom(difference < 0f);
                    break;
                case TouchPhase.Stationary:
                    break;
                case TouchPhase.Ended:
                    break;
                case TouchPhase.Canceled:
                    break;
            }
        }
    }

    /// <summary>
    /// Keeps rotating by a step lerped from _lastRotateForce to zero over 0.3 seconds; starting
    /// from -4, the step at 0.15 s is -2.
    /// </summary>
    IEnumerator Smooth()
    {
        float time = 0;
        while (time < 0.3f)
        {
            time += Time.deltaTime;
            transform.Rotate(0, Mathf.Lerp(_lastRotateForce, 0, time / 0.3f), 0);
            yield return new WaitForSeconds(Time.deltaTime);
        }
    }
}
