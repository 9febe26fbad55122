/*
 * Turns and zooms a camera rig from touch input every frame. A two-finger pinch slides MainCamera
 * along its local z axis, and a one-finger drag builds yaw and tilt targets for this object and
 * MPivot. Both are eased toward their targets with Slerp, so the rig keeps settling after the
 * finger lifts.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class CameraTransition : MonoBehaviour
{
    /// <summary>
    /// Camera local z is held near -8 to -4: _minZoom is the near limit and _maxZoom the far one.
    /// </summary>
    [SerializeField] 
    float _minZoom = -4f;
    [SerializeField] 
    float _maxZoom = -8f;

    public Transform LookObject;
    public Transform MPivot;
    public Camera MainCamera;

    bool _inTransition;

    int _currentIndex;
    int _oldIndex;

    float _lerpTime;

    float _mLookAngle;
    float _mTiltAngle;

    Vector3 _mPivotEulers;

    Quaternion _mPivotTargetRot;
    Quaternion _mTransformTargetRot;

    /// <summary>
    /// Each dragging frame adds 2.5 degrees per axis; tilt is clamped to -m_TiltMin..m_TiltMax,
    /// which is -10 to 10.
    /// </summary>
    private float m_TurnSpeed = 2.5f;
    private float m_TiltMax = 10f;
    private float m_TiltMin = 10f;
    private float _tiltMax = -150f;
    private float _tiltMin = 200f;
    /// <summary>
    /// Slerp uses t = 4 * deltaTime, so at 60 fps each frame closes about 6.7% of the remaining
    /// angle.
    /// </summary>
    private float _mTurnSmoothing = 4f;

    bool _rotating = false;

    Vector2 lastPosition;
    Vector2 newPosition;

    void Start()
    {
        this.transform.position = LookObject.position;
    }
    
    void GoZoom(bool zoomIn)
    {
        // The limit is checked before the 5 units per second step, so z can pass a limit by one
        // step, about 0.08 at 60 fps.
        if (zoomIn)
        {
            if (MainCamera.transform.localPosition.z < _minZoom)
                MainCamera.transform.localPosition += new Vector3(0,0,5f)*Time.deltaTime;
        }
        else
        {
            if (MainCamera.transform.localPosition.z > _maxZoom)
                MainCamera.transform.localPosition -= new Vector3(0,0,5f)*Time.deltaTime;;
        }
    }

    // Process input method
    void ProcessZoom()
    {
        if (Input.touchCount != 2)
        {
            return;
        }
        
        // Only touch 0's phase decides, so the pinch acts only in frames where that finger moved.
        switch (Input.GetTouch(0).phase)
        {
            case TouchPhase.Began:
                return;
            
            case TouchPhase.Moved:
                Touch touchZero = Input.GetTouch(0);
                Touch touchOne = Input.GetTouch(1);
                Vector2 prev0 = touchZero.position - touchZero.deltaPosition;
                Vector2 prev1 = touchOne.position - touchOne.deltaPosition;
                float prevMagnitude = (prev0 - prev1).magnitude;
                float currentMagnitude = (touchZero.position - touchOne.position).magnitude;
                // This is negative when the fingers spread: going from 100 to 120 pixels apart
                // gives -20, which zooms in.
                float difference = prevMagnitude - currentMagnitude;
                GoZoom(difference < 0);
                break;
            
            case TouchPhase.Stationary:
                break;
                
            case TouchPhase.Canceled:
                break;
                
            case TouchPhase.Ended:
                break;
        }
    }

    public void HandleRotationMovement()
    {
        float turnx = 0f;
        float turny = 0f;

        // Without exactly one finger nothing turns, but the easing below goes on.
        switch (Input.touchCount == 1 ? Input.GetTouch(0).phase : TouchPhase.Canceled)
        {
            case TouchPhase.Began:
                // A touch that starts over UI never sets _rotating, so dragging on menus won't
                // turn the camera. Returning also skips easing for this frame.
                if(EventSystem.current.IsPointerOverGameObject() || EventSystem.current.currentSelectedGameObject != null)
                    return;

                _rotating = true;
                return;
            
            case TouchPhase.Moved:
                if (_rotating)
                {
                    // Only the sign of the drag counts, so finger speed doesn't change the turn
                    // rate.
                    turnx = Input.GetTouch(0).deltaPosition.x < 0? -1 : Input.GetTouch(0).deltaPosition.x > 0? 1  : 0;
                    turny = Input.GetTouch(0).deltaPosition.y < 0? -1 : Input.GetTouch(0).deltaPosition.y > 0? 1  : 0;
                }
                break;
            
            case TouchPhase.Stationary:
                break;
                
            case TouchPhase.Canceled:
                break;
                
            case TouchPhase.Ended:
                if (_rotating)
                {
                    _rotating = false;
                }
                break;
        }
        
        _mLookAngle += turnx * m_TurnSpeed;
        _mTransformTargetRot = Quaternion.Euler(0f, _mLookAngle, 0f);

        // Dragging up lowers the tilt. After five such frames it reaches -10 and stays there.
        _mTiltAngle -= turny * m_TurnSpeed;
        _mTiltAngle = Mathf.Clamp(_mTiltAngle, -m_TiltMin, m_TiltMax);
        _mPivotTargetRot = Quaternion.Euler(_mTiltAngle, _mPivotEulers.y, _mPivotEulers.z);

        MPivot.localRotation = Quaternion.Slerp(MPivot.localRotation, _mPivotTargetRot, _mTurnSmoothing * Time.deltaTime);
        this.transform.localRotation = Quaternion.Slerp(this.transform.localRotation, _mTransformTargetRot, _mTurnSmoothing * Time.deltaTime);
    }

    void Update()
    {
        // Zoom needs two touches and rotation exactly one, so only one of them acts in a given
        // frame. Touches change once a frame, so they are read once a frame.
        ProcessZoom();
        HandleRotationMovement();
    }
}
