using System;
using System.Collections.Generic;
using Common.Audio;
using Common.SoundController;
using SoundsFramework;
using UnityEngine;
using Zenject;

/// <summary>
/// Plays the sounds of the sound data file by key, each on its own AudioSource. A sound whose group
/// is off in SoundSavedSettings plays muted, so its callback still comes at the end of its clip; a
/// key that the data file lacks plays nothing and calls back at once. A stopped sound does not call
/// back.
/// </summary>
public class SoundManager : MonoBehaviour
{
    [Inject] private readonly SoundSavedSettings _soundSavedSettings;

    private SoundLibrary _library;
    private readonly List<SoundChannel> _channels = new List<SoundChannel>();
    private readonly List<AudioSource> _freeSources = new List<AudioSource>();

    private SoundLibrary Library
    {
        get { return _library ?? (_library = new SoundLibrary()); }
    }

    public void PlaySfx(string key, string tag = "", Action onCompleted = null)
    {
        PlaySound(key, SoundGroup.Sfx, tag, onCompleted: onCompleted);
    }

    public virtual void PlayVoice(string key, string tag = "", Action callback = null)
    {
        PlaySound(key, SoundGroup.Voice, tag, onCompleted: callback);
    }

    /// <summary>
    /// The sound loops when either loop or its data entry says so. With single, a sound of the same
    /// key that already plays keeps playing and this call starts nothing but its callback.
    /// </summary>
    public void PlaySound(string key, SoundGroup group, string tag = "", bool loop = false, bool single = false, Action onCompleted = null)
    {
        SoundItem item = Library.GetItem(key);
        if (item == null || (single && _channels.Exists(channel => channel.Matches(SoundKeyType.key, key))))
        {
            if (item == null)
            {
                Debug.LogWarning(string.Format("SoundManager: no sound \"{0}\"", key));
            }

            onCompleted?.Invoke();
            return;
        }

        AudioSource source = TakeSource();
        source.clip = item.Clip;
        source.loop = loop || item.Loop;

        var soundChannel = new SoundChannel(item, group, tag, source, onCompleted);
        soundChannel.UpdateVolume(0f, GetSoundGroupState(group));
        _channels.Add(soundChannel);
        source.Play();
    }

    /// <summary>
    /// With a fade, the matching sounds go silent over that time and then stop.
    /// </summary>
    public void StopSound(SoundKeyType type, string keyOrTag, float fade = 0f)
    {
        foreach (SoundChannel soundChannel in _channels.FindAll(channel => channel.Matches(type, keyOrTag)))
        {
            if (fade > 0f)
            {
                soundChannel.FadeTo(0f, fade, true);
            }
            else
            {
                Release(soundChannel);
            }
        }
    }

    public void StopAll()
    {
        foreach (SoundChannel soundChannel in _channels.ToArray())
        {
            Release(soundChannel);
        }
    }

    public AudioClip GetClip(string key)
    {
        SoundItem item = Library.GetItem(key);
        return item == null ? null : item.Clip;
    }

    public bool GetSoundGroupState(SoundGroup group)
    {
        return _soundSavedSettings.GetState(group);
    }

    /// <summary>
    /// The volume is a share of each matching sound's own volume, reached over time seconds.
    /// </summary>
    public void ChangeSoundVolume(SoundKeyType type, string keyOrTag, float volume, float time)
    {
        _channels.FindAll(channel => channel.Matches(type, keyOrTag)).ForEach(channel => channel.FadeTo(volume, time, false));
    }

    private void Update()
    {
        // A callback may start or stop sounds, so the loop runs over a copy.
        foreach (SoundChannel soundChannel in _channels.ToArray())
        {
            if (!_channels.Contains(soundChannel))
            {
                continue;
            }

            soundChannel.UpdateVolume(Time.deltaTime, GetSoundGroupState(soundChannel.Group));

            if (soundChannel.FadedOut)
            {
                Release(soundChannel);
            }
            else if (!soundChannel.Source.isPlaying)
            {
                Release(soundChannel);
                soundChannel.OnCompleted?.Invoke();
            }
        }
    }

    private AudioSource TakeSource()
    {
        if (_freeSources.Count == 0)
        {
            return gameObject.AddComponent<AudioSource>();
        }

        AudioSource source = _freeSources[_freeSources.Count - 1];
        _freeSources.RemoveAt(_freeSources.Count - 1);
        return source;
    }

    private void Release(SoundChannel soundChannel)
    {
        _channels.Remove(soundChannel);
        soundChannel.Source.Stop();
        soundChannel.Source.clip = null;
        _freeSources.Add(soundChannel.Source);
    }
}
