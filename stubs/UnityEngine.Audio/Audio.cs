// Stand-in for Unity's audio mixer (UnityEngine.Audio): it keeps the exposed floats it is given.
using System.Collections.Generic;

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object { public AudioMixer audioMixer; }
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> values = new Dictionary<string, float>();
        public bool SetFloat(string name, float value) { values[name] = value; return true; }
        public bool GetFloat(string name, out float value) => values.TryGetValue(name, out value);
        public bool ClearFloat(string name) => values.Remove(name);
    }
}
