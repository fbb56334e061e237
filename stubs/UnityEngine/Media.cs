// Stand-in for the Unity engine: Camera, SpriteRenderer, Animator, ParticleSystem, AudioSource: they keep their state and draw or play nothing.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>Screen point == world x,y: ScreenToWorldPoint is identity on x,y; rays go along +z.</summary>
    public class Camera : Behaviour
    {
        public static Camera main => allCameras.FirstOrDefault(c => c.CompareTag("MainCamera"));
        public static Camera[] allCameras =>
            Engine.Live.Where(go => go.activeInHierarchy).SelectMany(go => go._components.OfType<Camera>()).Where(c => c.enabled).ToArray();

        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public float aspect => (float)Screen.width / Screen.height;

        public Vector3 ScreenToWorldPoint(Vector3 position) => new Vector3(position.x, position.y, transform.position.z + position.z);
    }

    public class Renderer : Component
    {
        [SerializeField] private bool m_Enabled = true;
        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    /// <summary>Keeps the parameters, triggers and state names it was told; plays nothing.</summary>
    public class Animator : Behaviour
    {
        private readonly Dictionary<string, object> _parameters = new Dictionary<string, object>();
        private readonly Dictionary<int, string> _states = new Dictionary<int, string>();

        public float speed { get; set; } = 1f;
        public void SetTrigger(string name) => _parameters[name] = true;
        public void SetBool(string name, bool value) => _parameters[name] = value;
        public void SetFloat(string name, float value) => _parameters[name] = value;
        public float GetFloat(string name) => _parameters.TryGetValue(name, out var v) && v is float f ? f : 0f;
        public void SetInteger(string name, int value) => _parameters[name] = value;
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) => _states[Math.Max(layer, 0)] = stateName;
    }

    /// <summary>Playing from Play until Stop (with its child systems unless told otherwise); emits nothing.</summary>
    public class ParticleSystem : Component
    {
        private bool _playing;

        public bool isPlaying => _playing && gameObject.activeInHierarchy;
        public void Play(bool withChildren = true) => Set(withChildren, true);
        public void Stop(bool withChildren = true) => Set(withChildren, false);

        private void Set(bool withChildren, bool playing)
        {
            foreach (var system in withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this }) system._playing = playing;
        }
    }

    /// <summary>"Playing" for its clip's length on unscaled time, or until stopped; a looping clip plays on.</summary>
    public class AudioSource : Behaviour
    {
        private bool _playing;
        private float _startedAt;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool isPlaying => isActiveAndEnabled && _playing && clip != null && (loop || Time.unscaledTime - _startedAt < clip.length);

        public void Play()
        {
            if (!isActiveAndEnabled) return;
            _playing = true;
            _startedAt = Time.unscaledTime;
        }

        public void Stop() => _playing = false;
    }
}
