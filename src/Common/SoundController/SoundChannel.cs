using System;
using UnityEngine;

namespace Common.SoundController
{
    /// <summary>
    /// One sound playing on its own AudioSource: its item, group and tag, the callback for the end
    /// of its clip, and the share of the item's volume that it plays at or fades to.
    /// </summary>
    public class SoundChannel
    {
        public readonly SoundItem Item;
        public readonly SoundGroup Group;
        public readonly string Tag;
        public readonly AudioSource Source;
        public readonly Action OnCompleted;

        private float _volume = 1f;
        private float _targetVolume = 1f;
        private float _fadeSpeed;
        private bool _stopAtTarget;

        public SoundChannel(SoundItem item, SoundGroup group, string tag, AudioSource source, Action onCompleted)
        {
            Item = item;
            Group = group;
            Tag = tag;
            Source = source;
            OnCompleted = onCompleted;
        }

        /// <summary>
        /// True once a fade that ends in a stop has reached silence.
        /// </summary>
        public bool FadedOut
        {
            get { return _stopAtTarget && _volume == _targetVolume; }
        }

        /// <summary>
        /// A tag matches the sound's own tag or the name of its group ("Voice" matches every voice).
        /// </summary>
        public bool Matches(SoundKeyType type, string keyOrTag)
        {
            if (type == SoundKeyType.key)
            {
                return Item.SoundId == keyOrTag;
            }

            return Tag == keyOrTag || Group.ToString() == keyOrTag;
        }

        /// <summary>
        /// A time of 0 sets the volume at the next update.
        /// </summary>
        public void FadeTo(float volume, float time, bool stopAtTarget)
        {
            _targetVolume = volume;
            _fadeSpeed = time > 0f ? Mathf.Abs(volume - _volume) / time : float.MaxValue;
            _stopAtTarget = stopAtTarget;
        }

        /// <summary>
        /// Moves the volume one frame toward its target; the source is muted while its group is off.
        /// </summary>
        public void UpdateVolume(float deltaTime, bool groupOn)
        {
            _volume = Mathf.MoveTowards(_volume, _targetVolume, _fadeSpeed * deltaTime);
            Source.volume = Item.Volume * _volume;
            Source.mute = !groupOn;
        }
    }
}
