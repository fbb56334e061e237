using System;
using System.Collections.Generic;
using System.Linq;

namespace SoundsFramework
{
    /// <summary>
    /// Whether each sound group (Sfx, Music, Voice) is on, kept in prefs: a group is on until it is
    /// switched off, and stays as it was set after a restart.
    /// </summary>
    public class SoundSavedSettings
    {
        private const string PrefsKey = "SoundGroupState.";

        private readonly Dictionary<SoundGroup, SerializedPrefsBool> _states = Enum.GetValues(typeof(SoundGroup))
            .Cast<SoundGroup>()
            .ToDictionary(group => group, group => new SerializedPrefsBool(PrefsKey + group, true));

        public bool GetState(SoundGroup group)
        {
            return _states[group].Value;
        }

        public void SetState(SoundGroup group, bool state)
        {
            _states[group].Value = state;
        }
    }
}
