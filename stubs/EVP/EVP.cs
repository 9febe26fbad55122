// Stand-in for Edy's Vehicle Physics (EVP) components: holders of the driving inputs with a plain drive model.
using System;
using UnityEngine;

namespace EVP
{
    /// <summary>
    /// Inputs: steerInput and throttleInput -1..1 (negative throttle reverses), brakeInput and handbrakeInput 0..1.
    /// No physics engine runs here, so the controller drives the car itself each physics step: the forward speed
    /// moves toward throttle * maxSpeedForward (toward 0 while braking) by <see cref="acceleration"/> m/s per second,
    /// the car turns by steer * <see cref="turnRate"/> degrees per second (scaled down below 5 m/s) and moves on.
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

        void FixedUpdate()
        {
            var rigidbody = body;
            if (!rigidbody || rigidbody.isKinematic) return;
            float current = speed, step = acceleration * Time.fixedDeltaTime;
            float target = Math.Max(brakeInput, handbrakeInput) > 0f ? 0f : Mathf.Clamp(throttleInput, -1f, 1f) * maxSpeedForward;
            float next = Math.Abs(target - current) <= step ? target : current + Math.Sign(target - current) * step;
            float turn = Mathf.Clamp(steerInput, -1f, 1f) * turnRate * Mathf.Clamp(next / 5f, -1f, 1f) * Time.fixedDeltaTime;
            transform.rotation = transform.rotation * Quaternion.Euler(0f, turn, 0f);
            rigidbody.velocity = transform.forward * next + transform.up * Vector3.Dot(rigidbody.velocity, transform.up);
            transform.position += transform.forward * (next * Time.fixedDeltaTime);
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

    public class VehicleStandardInput : MonoBehaviour { }

    public class VehicleAudio : MonoBehaviour { }

    public class VehicleTireEffects : MonoBehaviour { }

    public class VehicleViewConfig : MonoBehaviour { }

    public class VehicleVisualEffects : MonoBehaviour { }

    public class RigidbodyPause : MonoBehaviour { }
}
