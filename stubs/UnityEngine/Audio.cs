// Stand-in for Unity's audio (AudioClip, AudioSource; UnityEngine.Audio AudioMixer, AudioMixerGroup): prints what it plays and the mixer levels.
using System;
using System.Collections.Generic;
using static System.FormattableString;

namespace UnityEngine
{
    public class AudioClip : Object { }

    /// <summary>Play prints "[audio] play &lt;clip&gt;" and plays until Stop (silent while the source is disabled); a disabled
    /// source or a missing clip plays nothing, as in Unity.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public Audio.AudioMixerGroup outputAudioMixerGroup { get; set; }
        private bool _playing;
        public bool isPlaying => _playing && isActiveAndEnabled;

        public void Play() => _playing = Sound(clip) || _playing;
        public void PlayOneShot(AudioClip clip) => Sound(clip);
        public void Stop() => _playing = false;

        private bool Sound(AudioClip c)
        {
            if (c == null || !isActiveAndEnabled) return false;
            Console.WriteLine("[audio] play " + c.name);
            return true;
        }
    }
}

namespace UnityEngine.Audio
{
    /// <summary>Holds its exposed parameters; SetFloat prints "[audio] mixer &lt;name&gt; = &lt;value&gt;".</summary>
    public class AudioMixer : Object
    {
        private readonly Dictionary<string, float> _values = new Dictionary<string, float>();

        public bool SetFloat(string name, float value)
        {
            _values[name] = value;
            Console.WriteLine(Invariant($"[audio] mixer {name} = {value}"));
            return true;
        }

        public bool GetFloat(string name, out float value) => _values.TryGetValue(name, out value);
    }

    public class AudioMixerGroup : Object { }
}
