// Stand-in for Unity's Animator and AnimatorStateInfo: named states per layer that finish 0.5 s (unscaled) after they start.
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    /// <summary>Play/SetTrigger make the named state (the trigger's name) current on its layer; its normalizedTime
    /// grows from 0 and reaches 1 after <see cref="StateLength"/> seconds of Time.unscaledTime, so it runs while the game
    /// is paused. A layer never played reports a finished state. Parameters and layer weights are only held. Playing a state
    /// on layer 0 shows the child object named after it and hides the other children named after states, as clips that
    /// set their screens' active flags do.</summary>
    public class Animator : Behaviour
    {
        public const float StateLength = 0.5f;

        /// <summary>The controller's state names (for HasState), filled by whoever builds the object.</summary>
        public List<string> states = new List<string>();
        /// <summary>State name -> behaviour whose OnStateEnter runs when that state starts.</summary>
        public Dictionary<string, StateMachineBehaviour> behaviours = new Dictionary<string, StateMachineBehaviour>();

        // Replaced, never changed in place: Instantiate copies these fields to the clone.
        private Dictionary<int, (string name, float start)> _current = new Dictionary<int, (string, float)>();
        private Dictionary<string, float> _parameters = new Dictionary<string, float>();
        private Dictionary<int, float> _layerWeights = new Dictionary<int, float>();

        public Vector3 deltaPosition { get; set; }

        public static int StringToHash(string name) => (int)Crc32.Compute(Encoding.UTF8.GetBytes(name));

        public bool HasState(int layerIndex, int stateID) => states.Exists(s => StringToHash(s) == stateID);

        public void Play(string stateName) => Play(stateName, 0);

        public void Play(string stateName, int layer)
        {
            _current = new Dictionary<int, (string, float)>(_current) { [layer] = (stateName, Time.unscaledTime) };
            if (layer == 0 && states.Contains(stateName))
                foreach (var child in transform.Cast<Transform>().ToArray())
                    if (states.Contains(child.name)) child.gameObject.SetActive(child.name == stateName);
            if (behaviours.TryGetValue(stateName, out var behaviour) && behaviour != null)
                behaviour.OnStateEnter(this, GetCurrentAnimatorStateInfo(layer), layer);
        }

        public void SetTrigger(string name) => Play(name, 0);

        /// <summary>The state last played on the layer (the host's `scene` command shows it; not a Unity member).</summary>
        public string StateName(int layer) => _current.TryGetValue(layer, out var s) ? s.name : null;

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) =>
            new AnimatorStateInfo(_current.TryGetValue(layerIndex, out var s) ? (Time.unscaledTime - s.start) / StateLength : 1f);

        public void SetFloat(string name, float value) => _parameters = new Dictionary<string, float>(_parameters) { [name] = value };
        public void SetBool(string name, bool value) => SetFloat(name, value ? 1f : 0f);
        public float GetFloat(string name) => _parameters.TryGetValue(name, out var v) ? v : 0f;
        public void SetLayerWeight(int layerIndex, float weight) => _layerWeights = new Dictionary<int, float>(_layerWeights) { [layerIndex] = weight };
    }

    public struct AnimatorStateInfo
    {
        public AnimatorStateInfo(float normalizedTime) { this.normalizedTime = normalizedTime; }
        public float normalizedTime { get; }
    }
}
