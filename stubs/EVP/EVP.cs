// Stand-in for Edy's Vehicle Physics (EVP) components: holders of the driving inputs with a plain drive model, the tires' skids, and the keyboard and touch input.
using System;
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

namespace EVP
{
    /// <summary>
    /// Inputs: steerInput and throttleInput -1..1 (negative throttle reverses), brakeInput and handbrakeInput 0..1.
    /// No physics engine runs here, so the controller drives the car itself each physics step: on its wheels
    /// (<see cref="OnGround"/>) the forward speed moves toward throttle * maxSpeedForward (toward 0 while braking) by
    /// <see cref="acceleration"/> m/s per second and the car turns by steer * <see cref="turnRate"/> degrees per second
    /// (scaled down below 5 m/s); off them it keeps its speed. The rest of the body's velocity (a push, a fall) goes on,
    /// pulled by Physics.gravity, until the ground under the car (a downward raycast) holds it <see cref="RestHeight"/> above.
    /// </summary>
    public class VehicleController : MonoBehaviour
    {
        public float maxSpeedForward = 27.78f;
        public float acceleration = 8f;
        public float turnRate = 60f;
        public float groundDistance = 1f;
        public float steerInput;
        public float throttleInput;
        public float brakeInput;
        public float handbrakeInput;

        Rigidbody body => GetComponent<Rigidbody>();

        /// <summary>Forward speed in m/s, negative in reverse.</summary>
        public float speed => body ? Vector3.Dot(body.velocity, transform.forward) : 0f;

        /// <summary>Whether a raycast finds something under the car within <see cref="groundDistance"/>.</summary>
        public bool OnGround => Physics.Raycast(transform.position, -transform.up, out RaycastHit hit, groundDistance);

        public const float RestHeight = 0.2f;

        void FixedUpdate()
        {
            var rigidbody = body;
            if (!rigidbody || rigidbody.isKinematic) return;
            float current = speed, next = current, step = acceleration * Time.fixedDeltaTime;
            var drift = rigidbody.velocity - transform.forward * current + Physics.gravity * Time.fixedDeltaTime;
            if (OnGround)
            {
                float target = Math.Max(brakeInput, handbrakeInput) > 0f ? 0f : Mathf.Clamp(throttleInput, -1f, 1f) * maxSpeedForward;
                next = Math.Abs(target - current) <= step ? target : current + Math.Sign(target - current) * step;
                float turn = Mathf.Clamp(steerInput, -1f, 1f) * turnRate * Mathf.Clamp(next / 5f, -1f, 1f) * Time.fixedDeltaTime;
                transform.rotation = transform.rotation * Quaternion.Euler(0f, turn, 0f);
            }
            var position = transform.position + (transform.forward * next + drift) * Time.fixedDeltaTime;
            if (drift.y <= 0f && Physics.Raycast(transform.position, Vector3.down, out RaycastHit ground) && position.y <= ground.point.y + RestHeight)
            {
                position.y = ground.point.y + RestHeight;
                drift = Vector3.zero;
            }
            transform.position = position;
            rigidbody.velocity = transform.forward * next + drift;
        }
    }

    /// <summary>Mesh deformation is not simulated here: CheckOnMeshes collects the meshes, Repair has nothing to undo.</summary>
    public class VehicleDamage : MonoBehaviour
    {
        public MeshFilter[] meshes = new MeshFilter[0];

        public void CheckOnMeshes() => meshes = GetComponentsInChildren<MeshFilter>();

        public void Repair() { }
    }

    /// <summary>Follows <see cref="target"/>; NextCameraMode cycles through the view modes.</summary>
    public class VehicleCameraController : MonoBehaviour
    {
        public enum Mode { SmoothFollow, MouseOrbit, AttachTo }

        public Transform target;
        public Mode mode = Mode.SmoothFollow;

        public void NextCameraMode() => mode = (Mode)(((int)mode + 1) % 3);
    }

    /// <summary>Gives the VehicleController on its object the arrow keys and the touch buttons' axes ("Horizontal",
    /// "Vertical"): up and down the throttle (down reverses), left and right the steering.</summary>
    public class VehicleStandardInput : MonoBehaviour
    {
        void Update()
        {
            var controller = GetComponent<VehicleController>();
            if (!controller) return;
            controller.steerInput = Mathf.Clamp(Key(KeyCode.RightArrow) - Key(KeyCode.LeftArrow) + CrossPlatformInputManager.GetAxis("Horizontal"), -1f, 1f);
            controller.throttleInput = Mathf.Clamp(Key(KeyCode.UpArrow) - Key(KeyCode.DownArrow) + CrossPlatformInputManager.GetAxis("Vertical"), -1f, 1f);
        }

        static float Key(KeyCode key) => Input.GetKey(key) ? 1f : 0f;
    }

    public class VehicleAudio : MonoBehaviour { }

    /// <summary>No skid marks are drawn. The tires skid while the car turns hard on its wheels at speed (steering over
    /// half its range above 10 m/s); each frame it tells the car's scripts, by the message CheckOnDrift(skidding) that
    /// the car's statistics count drifts from.</summary>
    public class VehicleTireEffects : MonoBehaviour
    {
        void Update()
        {
            var controller = GetComponent<VehicleController>();
            if (controller)
            {
                var skidding = controller.OnGround && Math.Abs(controller.steerInput) > 0.5f && Math.Abs(controller.speed) > 10f;
                UnityStub.Host.SendMessageTo(gameObject, "CheckOnDrift", skidding);
            }
        }
    }

    public class VehicleViewConfig : MonoBehaviour { }

    public class VehicleVisualEffects : MonoBehaviour { }

    public class RigidbodyPause : MonoBehaviour { }
}
