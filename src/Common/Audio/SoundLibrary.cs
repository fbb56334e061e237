using System.Collections.Generic;
using UnityEngine;

namespace Common.Audio
{
    /// <summary>
    /// The sounds of the sound data file by key, each with its clip. The audio files themselves are
    /// not shipped: each clip is a blank one with the length that the clip file names for its path
    /// (no entry gives an empty clip).
    /// </summary>
    public class SoundLibrary
    {
        private const string SoundsFile = "Sounds/SoundItems";
        private const string ClipLengthsFile = "Sounds/ClipLengths";
        private const int Frequency = 44100;

        private readonly Dictionary<string, SoundItem> _items = new Dictionary<string, SoundItem>();

        public SoundLibrary()
        {
            Dictionary<string, float> lengths = FileManager.LoadConfigFromResources<Dictionary<string, float>>(ClipLengthsFile);

            foreach (SoundItem item in FileManager.LoadConfigFromResources<List<SoundItem>>(SoundsFile))
            {
                float length;
                lengths.TryGetValue(item.ClipResourcesPath, out length);
                item.Clip = AudioClip.Create(item.SoundId, Mathf.CeilToInt(length * Frequency), 1, Frequency, false);
                _items[item.SoundId] = item;
            }
        }

        /// <summary>
        /// Null for a key that the data file lacks.
        /// </summary>
        public SoundItem GetItem(string key)
        {
            SoundItem item;
            _items.TryGetValue(key, out item);
            return item;
        }
    }
}
