// Stand-in for UnityEngine.Audio.AudioMixer (Unity audio module): keeps its exposed parameters by name; nothing is mixed.
using System.Collections.Generic;

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        private Dictionary<string, float> m_values = new Dictionary<string, float>();

        public bool SetFloat(string name, float value)
        {
            m_values[name] = value;
            return true;
        }

        /// <summary>
        /// False for a parameter that was never set.
        /// </summary>
        public bool GetFloat(string name, out float value)
        {
            return m_values.TryGetValue(name, out value);
        }
    }
}
