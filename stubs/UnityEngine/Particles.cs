// Stand-in for Unity's particles (ParticleSystem with its Main/Shape modules; legacy ParticleEmitter, EllipsoidParticleEmitter) and WindZone.
namespace UnityEngine
{
    /// <summary>Nothing is emitted; Play/Stop switch isPlaying, and the modules write through to the system.</summary>
    public class ParticleSystem : Component
    {
        private float _startSizeMultiplier = 1f;
        private Vector3 _shapeScale = Vector3.one;

        public bool isPlaying { get; private set; }
        public MainModule main => new MainModule(this);
        public ShapeModule shape => new ShapeModule(this);

        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;

        public struct MainModule
        {
            private readonly ParticleSystem _system;
            internal MainModule(ParticleSystem system) { _system = system; }
            public float startSizeMultiplier { get => _system._startSizeMultiplier; set => _system._startSizeMultiplier = value; }
        }

        public struct ShapeModule
        {
            private readonly ParticleSystem _system;
            internal ShapeModule(ParticleSystem system) { _system = system; }
            public Vector3 scale { get => _system._shapeScale; set => _system._shapeScale = value; }
        }
    }

    /// <summary>Legacy emitter: particleCount is only held (set by whoever drives the scene).</summary>
    public class ParticleEmitter : Component
    {
        public int particleCount { get; set; }
    }

    public class EllipsoidParticleEmitter : ParticleEmitter { }

    /// <summary>Blows on particles and trees; nothing is simulated here.</summary>
    public class WindZone : Component { }
}
