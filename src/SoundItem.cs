/*
 * Holds the settings for one sound. Json.NET reads and writes the private fields marked
 * JsonProperty, while the public wrapper properties are ignored so each value appears once in the
 * JSON. The default constructor sets full volume, no autoplay, no loop and an empty scene list.
 * The copy constructor duplicates the settings into a new scene list but shares the loaded
 * AudioClip, which is never serialized.
 */
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;

public class SoundItem
{
    /// <summary>
    /// _group and _clipResourcesPath keep their type defaults here.
    /// </summary>
    public SoundItem() 
    {
        _soundId = string.Empty;
        _volume = 1.0f;
        _playOnAwake = false;
        _loop = false;
        _scenes = new List<LevelId>();
    }

    public SoundItem(SoundItem soundItem)
    {
        _soundId = soundItem.SoundId;
        _group = soundItem.Group;
        _volume = soundItem.Volume;
        _playOnAwake = soundItem.PlayOnAwake;
        _loop = soundItem.Loop;
        _clipResourcesPath = soundItem.ClipResourcesPath;
        // A fresh list means later edits to one item's scenes do not change the other's.
        _scenes = new List<LevelId>();
        // AddRange throws if the source's Scenes property was set to null.
        _scenes.AddRange(soundItem.Scenes);
        // The clip reference is shared, not reloaded.
        Clip = soundItem.Clip;
    }

    /// <summary>
    /// JsonProperty lets Json.NET serialize this private field; the matching property is ignored so
    /// the value is not written twice.
    /// </summary>
    [JsonProperty]
    private string _soundId;

    [JsonIgnore]
    public string SoundId
    {
        get
        {
            return _soundId;
        }
        set
        {
            _soundId = value;
        }
    }

    [JsonProperty]
    private SoundGroup _group;

    [JsonIgnore]
    public SoundGroup Group
    {
        get
        {
            return _group;
        }
        set
        {
            _group = value;
        }
    }

    [JsonProperty]
    private float _volume;

    [JsonIgnore]
    public float Volume
    {
        get
        {
            return _volume;
        }
        set
        {
            _volume = value;
        }
    }

    [JsonProperty]
    private bool _playOnAwake;

    [JsonIgnore]
    public bool PlayOnAwake
    {
        get
        {
            return _playOnAwake;
        }
        set
        {
            _playOnAwake = value;
        }
    }

    [JsonProperty]
    private bool _loop;

    [JsonIgnore]
    public bool Loop
    {
        get
        {
            return _loop;
        }
        set
        {
            _loop = value;
        }
    }

    [JsonProperty]
    private string _clipResourcesPath;

    [JsonIgnore]
    public string ClipResourcesPath
    {
        get
        {
            return _clipResourcesPath;
        }
        set
        {
            _clipResourcesPath = value;
        }
    }

    [JsonProperty]
    private List<LevelId> _scenes = new List<LevelId>();

    /// <summary>
    /// The setter replaces the list reference, so callers can swap in or null out the whole list.
    /// </summary>
    [JsonIgnore]
    public List<LevelId> Scenes
    {
        get
        {
            return _scenes;
        }
        set
        {
            _scenes = value;
        }
    }

    /// <summary>
    /// Excluded from JSON, so it is null after deserialization until code assigns it.
    /// </summary>
    [JsonIgnore]
    public AudioClip Clip;

    /// <summary>
    /// Has the same effect as the ClipResourcesPath setter.
    /// </summary>
    public void SetResourcesPath(string path)
    {
        _clipResourcesPath = path;
    }
}
