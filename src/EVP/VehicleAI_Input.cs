/*
 * Drives a vehicle with no player: each frame it picks a target and probes the surroundings with
 * raycasts, and each physics step it turns the results into steering, throttle, brake and
 * handbrake inputs on the VehicleController beside it. Update runs Sensors, which fills flag and
 * throttleAndBrakeAxis, then sets closest to the next race checkpoint in OnlineRace mode or else
 * the nearest other "Player"-tagged object. FixedUpdate only reads those shared fields, so its
 * inputs follow whatever the last Update left. For the first five seconds of life both skip this
 * and the car holds full throttle.
 */
using UnityEngine;

namespace EVP
{
    public class VehicleAI_Input : MonoBehaviour
    {
        VehicleController _vehicleController;
        CarDamageManager _carDamageManager;
        CarStatisticManager _carStatisticManager;

        /// <summary>
        /// Origin of the front raycasts in Sensors, read on every call, so it must hold a value
        /// before the five-second start delay ends.
        /// </summary>
        [HideInInspector]
        public Transform Point;

        public float steerAxis;
        public float handbrakeAxis;

        /// <summary>
        /// Objects carrying any of these three tags are ignored by the avoidance probes: a hit on
        /// them neither steers the car away nor slows it.
        /// </summary>
        [Header("sensors")]
        public string My_tag;
        public string My_tag2;
        public string My_tag3;

        /// <summary>
        /// True gives the automatic forward/reverse mapping in FixedUpdate; false lets either
        /// Control key choose reverse instead.
        /// </summary>
        public bool continuousForwardAndReverse = true;

        /// <summary>
        /// Speed command in -1..1 rebuilt by Sensors: 1 for full throttle, 0.2 when something is
        /// close ahead, -1 while reversing; FixedUpdate splits it into throttle and brake.
        /// </summary>
        public float throttleAndBrakeAxis = 1;
        /// <summary>
        /// The probes use fractions of this, so at 30 they reach 25 ahead for Nitro, 6 ahead for
        /// slowing, 21 on the right pair and 24 on the left pair.
        /// </summary>
        public float sensorLength = 30;
        public float frontSensorStartPoint = 1;
        public float frontSensorSideDist = 5;
        public float frontSensorsAngle = 30;
        /// <summary>
        /// Only half is used: the two side probes reach 4 units at the default of 8.
        /// </summary>
        public float sidewaySensorLength = 8f;
        public float avoidSpeed = 10f;
        /// <summary>
        /// Seconds the car must stay under 1 unit per second before reversing starts; reverFor is
        /// then how long it reverses.
        /// </summary>
        public float waitToReverse = 2f;
        public float reverFor = 1.5f;

        public float avoidSteer = 0.0f;

        private float steerInput;
        private float forwardInput;
        private float reverseInput;
        private float brakeInput;
        private Transform pathGroup;
        private int currentPathObj = 0;
        private Vector3 steerVector;
        public float newSteer = 0;
        private bool inSector = false;
        private float distFromPath = 20;
        /// <summary>
        /// Sum of ±0.5 per obstacle hit in Sensors, with right-side hits adding and left-side hits
        /// subtracting; any non-zero value replaces target steering in FixedUpdate with -flag.
        /// </summary>
        private float flag = 0;
        public bool reversing = false;
        public AudioSource skidAudio;
        /// <summary>
        /// Shared timer: counts time spent nearly stopped before reversing, then time spent
        /// reversing, and is reset to 0 at each switch.
        /// </summary>
        public float reverCounter = 0;
        private int AI_Lap = 0;
        public float respawnCounter = 0f;

        [Header("find")]
        private float distance;
        public GameObject closest;
        private Vector3 closestPos;
        private Rigidbody _rigidbody;
        private GameObject[] _players;
        private const string _enemyTag = "Player";
        private float _curTimeToFind;
        private float _timeToFind = 1f;
        private float _lifeTime;

        public void Awake()
        {
            _vehicleController = GetComponent<VehicleController>();
            _carDamageManager = GetComponent<CarDamageManager>();
            _carStatisticManager = GetComponent<CarStatisticManager>();

            _rigidbody = GetComponent<Rigidbody>();
        }

        void Update()
        {
            _lifeTime += Time.deltaTime;
            // _lifeTime only grows, so after the first five seconds this guard never returns
            // again; until then no sensor or target update happens.
            if (_lifeTime < 5)
                return;
            
            Sensors();

            switch (Scores.Instance.GameMode)
            {
                case GameMode.OnlineRace:
                // The next checkpoint, wrapping past the end. With 5 checkpoints, CurrentPoint 2
                // gives index 3, and CurrentPoint 4 gives index 0.
                closest = RaceManager.Instance.GetCheckpointByIndex((_carStatisticManager.CurrentPoint + 1) % RaceManager.Instance.GetCheckpointsCount()).gameObject;
                // FixedUpdate steers at this point 10 units beyond the checkpoint along its
                // forward axis, not at the checkpoint itself.
                closestPos = closest.transform.position + (closest.transform.forward * 10);
                break;

                default:
                // A search happens only when there is no target or it has lost the "Player" tag,
                // so a found target is kept even if another player comes closer.
                if (!closest || !closest.CompareTag(_enemyTag))
                    FindClosestPlayer();
                break;
            }
        }

        void FixedUpdate()
        {
            if (_lifeTime < 5)
            {
                _vehicleController.throttleInput = 1f;
                return;
            }

            if (closest) // 타겟이 존재할 때
            {
                switch (Scores.Instance.GameMode) 
                {
                  case GameMode.OnlineRace:
                    // The target is moved to the car's own height so steerVector lies roughly in
                    // the car's local horizontal plane, with x giving how far the target lies to
                    // the right.
                    steerVector = transform.InverseTransformPoint(new Vector3(closestPos.x, transform.position.y, closestPos.z));
                    break;

                    default:
                    steerVector = transform.InverseTransformPoint(new Vector3(closest.transform.position.x, transform.position.y, closest.transform.position.z));
                    break;
                }
            }
            else                          // 타겟이 없을 때
            {
                // steerVector is not updated on this path, so the steering below keeps using the
                // last vector computed while a target existed.
                handbrakeAxis = 0;
            }

            if (flag == 0)
            {
                // Steer is twice the sine of the angle to the target: a target at local (5, 0, 5)
                // gives 2 × 5 / 7.07 ≈ 1.41, and one straight ahead gives 0; the 0.01 floor avoids
                // dividing by zero when the target sits at the car's position.
                steerInput = 2 * (steerVector.x / (Mathf.Abs(steerVector.magnitude) < 0.01 ? 0.01f : steerVector.magnitude));
            }
            else
            {
                // Obstacle avoidance overrides the target: two right-side hits give flag 1 and so
                // steerInput -1.
                steerInput = -flag;
            }

            // A positive axis becomes throttle and a negative one brake; throttleAndBrakeAxis -1
            // gives throttleAxis 0 and brakeAxis 1.
            float throttleAxis = Mathf.Clamp01(throttleAndBrakeAxis);
            float brakeAxis = Mathf.Clamp01(-throttleAndBrakeAxis);
            float handbrakeAxis_ = Mathf.Clamp01(handbrakeAxis);

            // Both stay 0 when no branch below applies, for example when standing still with both
            // axes at or under 0.1.
            float throttleInput = 0;
            float brakeInput = 0;


            if (continuousForwardAndReverse)
            {
                float fwdThreshold = 0.1f;
                float revThreshold = 0.1f;

                // Moving forward faster than 0.1: apply the axes as asked, so a reversing command
                // of -1 first brakes the car to a stop.
                if (_vehicleController.speed > fwdThreshold)
                {
                    throttleInput = throttleAxis;
                    brakeInput = brakeAxis;

                }
                else if (brakeAxis > revThreshold)
                {
                    // Slow or rolling backward with brake asked: a negative throttle drives in
                    // reverse, the second half of the -1 case.
                    throttleInput = -brakeAxis;
                    brakeInput = 0.0f;
                }
                else if (throttleAxis > revThreshold)
                {
                    // Still rolling backward when forward throttle is asked: brake first, and
                    // throttle forward only once speed rises above -0.1.
                    if (_vehicleController.speed < -fwdThreshold)
                    {
                        throttleInput = 0.0f;
                        brakeInput = throttleAxis; // switching
                    }
                    else
                    {
                        throttleInput = throttleAxis;
                        brakeInput = 0.0f;
                    }
                }
            }
            else
            {
                // This local is separate from the reversing field that Sensors sets; on this path
                // only the Control keys choose reverse.
                bool reversing = Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl);

                if (!reversing)
                {
                    throttleInput = throttleAxis;
                    brakeInput = brakeAxis;
                }
                else
                {
                    throttleInput = -brakeAxis;
                    brakeInput = 0.0f;
                }
            }

            _vehicleController.steerInput = steerInput;
            _vehicleController.throttleInput = throttleInput;
            _vehicleController.brakeInput = brakeInput;
            // Handbrake comes only from the public handbrakeAxis, clamped to 0..1.
            _vehicleController.handbrakeInput = handbrakeAxis_;
        }

        void Sensors()
        {
            // flag is rebuilt from zero on every call. Each hit adds or takes 0.5. The throttle
            // starts from full on every call too, and the probes below may cut it.
            flag = 0;
            throttleAndBrakeAxis = 1;
            float avoidSteer = 0;

            RaycastHit hit_;


            Vector3 sensorStartPos;
            Vector3 sensorStartPos2;
            // Front probe directions: forward turned by frontSensorsAngle about the car's up axis,
            // positive for right and negative for left.
            Vector3 rightAngle = Quaternion.AngleAxis(frontSensorsAngle, transform.up) * transform.forward;
            Vector3 leftAngle = Quaternion.AngleAxis(-frontSensorsAngle, transform.up) * transform.forward;

            sensorStartPos = Point.transform.position;
            sensorStartPos += Point.transform.forward * frontSensorStartPoint;


            // A "Player" straight ahead within sensorLength - 5 (25 by default) sets Nitro, unless
            // the car is reversing. Otherwise a hit clears it, and a miss leaves it as it was.
            if (Physics.Raycast(sensorStartPos, transform.forward, out hit_, sensorLength - 5))
            {
                if (hit_.transform.CompareTag(_enemyTag) && !reversing)
                {
                    _carDamageManager.Nitro = true;
                    Debug.DrawLine(sensorStartPos, hit_.point, Color.green);
                }
                else
                {
                    _carDamageManager.Nitro = false;
                }
            }

            if (Physics.Raycast(sensorStartPos, transform.forward, out hit_, sensorLength - 5))
            {
                if (!hit_.transform.CompareTag(My_tag) && !hit_.transform.CompareTag(My_tag2) && !hit_.transform.CompareTag(My_tag3))
                {
                    throttleAndBrakeAxis = 1;
                    Debug.DrawLine(sensorStartPos, hit_.point, Color.red);
                }
                else
                {
                    throttleAndBrakeAxis = 1;
                }
            }


            // A hit within a fifth of sensorLength drops the throttle to 0.2; a hit on an ignored
            // tag restores full throttle.
            if (Physics.Raycast(sensorStartPos, transform.forward, out hit_, sensorLength * 0.2f))
            {
                if (!hit_.transform.CompareTag(My_tag) && !hit_.transform.CompareTag(My_tag2) && !hit_.transform.CompareTag(My_tag3))
                {
                    throttleAndBrakeAxis = 0.2f;
                    Debug.DrawLine(sensorStartPos, hit_.point, Color.black);
                }
                else
                {
                    throttleAndBrakeAxis = 1;
                }
            }


            // Right probe pair, offset frontSensorSideDist to Point's right; its hits raise flag,
            // which FixedUpdate turns into negative steer.
            sensorStartPos += Point.transform.right * frontSensorSideDist;
            if (Physics.Raycast(sensorStartPos, transform.forward, out hit_, sensorLength * 0.7f)) {
                if (!hit_.transform.CompareTag(My_tag) && !hit_.transform.CompareTag(My_tag2) && !hit_.transform.CompareTag(My_tag3)) {
                    flag += 0.5f;
                    avoidSteer -= 3f;
                    Debug.DrawLine(sensorStartPos, hit_.point, Color.yellow);

                }
            }
            if (Physics.Raycast(sensorStartPos, rightAngle, out hit_, sensorLength * 0.7f)) {
                if (!hit_.transform.CompareTag(My_tag) && !hit_.transform.CompareTag(My_tag2) && !hit_.transform.CompareTag(My_tag3)) {
                    avoidSteer -= 3f;
                    flag += 0.5f;
                    Debug.DrawLine(sensorStartPos, hit_.point, Color.white);
                }
            }

            // The start point is rebuilt from Point and offset to the left for the left pair,
            // whose hits lower flag.
            sensorStartPos = Point.transform.position;
            sensorStartPos += Point.transform.forward * frontSensorStartPoint;
            sensorStartPos -= Point.transform.right * frontSensorSideDist;
            if (Physics.Raycast(sensorStartPos, transform.forward, out hit_, sensorLength * 0.8f)) {
                if (!hit_.transform.CompareTag(My_tag) && !hit_.transform.CompareTag(My_tag2) && !hit_.transform.CompareTag(My_tag3)) {
                    flag -= 0.5f;
                    avoidSteer += 2f;
                    Debug.DrawLine(sensorStartPos, hit_.point, Color.white);
                }
            }
            if (Physics.Raycast(sensorStartPos, leftAngle, out hit_, sensorLength * 0.8f))   {
                if (!hit_.transform.CompareTag(My_tag) && !hit_.transform.CompareTag(My_tag2) && !hit_.transform.CompareTag(My_tag3)) {
                    flag -= 0.5f;
                    avoidSteer += 1f;
                    Debug.DrawLine(sensorStartPos, hit_.point, Color.white);
                }
            }


            // Side probes start from the car's centre, not from Point, and look straight right and
            // left.
            sensorStartPos2 = transform.position;
            if (Physics.Raycast(sensorStartPos2, transform.right, out hit_, sidewaySensorLength * 0.5f)) {
                if (!hit_.transform.CompareTag(My_tag) && !hit_.transform.CompareTag(My_tag2) && !hit_.transform.CompareTag(My_tag3)) {
                    flag += 0.5f;
                    avoidSteer -= 0.5f;
                    Debug.DrawLine(sensorStartPos2, hit_.point, Color.white);
                }
            }
            if (Physics.Raycast(sensorStartPos2, -transform.right, out hit_, sidewaySensorLength * 0.5f)) {
                if (!hit_.transform.CompareTag(My_tag) && !hit_.transform.CompareTag(My_tag2) && !hit_.transform.CompareTag(My_tag3)) {
                    flag -= 0.5f;
                    avoidSteer += 0.5f;
                    Debug.DrawLine(sensorStartPos2, hit_.point, Color.white);
                }
            }

            // Sensors runs from Update, so these timers advance with frame time: at the defaults
            // the car must stay under 1 unit per second for 2 seconds before it reverses.
            if (_rigidbody.velocity.magnitude < 1.0f && !reversing) {
                reverCounter += Time.deltaTime;
                if (reverCounter >= waitToReverse) {
                    reverCounter = 0;
                    reversing = true;
                }
            } else if (!reversing) {
                reverCounter = 0;
            }

            // While reversing the axis is forced to -1 over any earlier probe result; after
            // reverFor seconds the counter resets, normal driving resumes and the stuck timer
            // starts again from 0.
            if (reversing) {
                throttleAndBrakeAxis = -1;
                reverCounter += Time.deltaTime;
                if (reverCounter >= reverFor) {
                    reverCounter = 0;
                    reversing = false;
                }
            }
        }

        /// <summary>
        /// Linear scan of every "Player"-tagged object comparing squared distances, which keeps
        /// their order without a square root. The car itself and anything within √2 (about 1.41)
        /// units are skipped; if nothing qualifies, closest ends null and null is returned.
        /// </summary>
        public GameObject FindClosestPlayer()
        {
            _players = GameObject.FindGameObjectsWithTag(_enemyTag);
            distance = Mathf.Infinity;
            closest = null;

            foreach (GameObject go in _players)
            {
                if (go == gameObject)
                    continue;

                Vector3 diff = go.transform.position - transform.position;
                float curDistance = diff.sqrMagnitude;
                if (curDistance < distance && curDistance >= 2f)
                {
                    closest = go;
                    distance = curDistance;
                }
            }

            return closest;
        }
    }
}
