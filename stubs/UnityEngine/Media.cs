// Stand-in for the Unity engine: Camera, renderers, Animator, ParticleSystem, AudioSource: they keep their state and draw or play nothing.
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
        public static int allCamerasCount => allCameras.Length;

        public bool orthographic { get; set; } = true;
        public float orthographicSize { get; set; } = 5f;
        public float fieldOfView { get; set; } = 60f;
        public float depth { get; set; }
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public int cullingMask { get; set; } = -1;
        public Color backgroundColor { get; set; }
        public CameraClearFlags clearFlags { get; set; }
        public float aspect => (float)Screen.width / Screen.height;
        public int pixelWidth => Screen.width;
        public int pixelHeight => Screen.height;
        public Rect pixelRect => new Rect(0, 0, Screen.width, Screen.height);

        public Vector3 ScreenToWorldPoint(Vector3 position) => new Vector3(position.x, position.y, transform.position.z + position.z);
        public Vector3 WorldToScreenPoint(Vector3 position) => new Vector3(position.x, position.y, position.z - transform.position.z);
        public Ray ScreenPointToRay(Vector3 position) => new Ray(new Vector3(position.x, position.y, transform.position.z), Vector3.forward);
    }

    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

    public class Renderer : Component
    {
        [SerializeField] private bool m_Enabled = true;
        [SerializeField] private Material m_Material;
        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public int sortingLayerID { get; set; }
        public bool isVisible => m_Enabled && gameObject.activeInHierarchy;
        public Material material { get => m_Material ?? (m_Material = new Material((Shader)null)); set => m_Material = value; }
        public Material sharedMaterial { get => m_Material; set => m_Material = value; }
        public Bounds bounds => new Bounds(transform.position, Vector3.Scale(transform.lossyScale, BoundsSize));
        internal virtual Vector3 BoundsSize => Vector3.zero;
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
        public bool flipY { get; set; }
        public Vector2 size { get; set; } = Vector2.one;
        internal override Vector3 BoundsSize => sprite != null ? sprite.bounds.size : Vector3.zero;
    }

    /// <summary>Keeps the parameters, triggers and state names it was told; plays nothing.</summary>
    public class Animator : Behaviour
    {
        private readonly Dictionary<string, object> _parameters = new Dictionary<string, object>();
        private readonly Dictionary<int, string> _states = new Dictionary<int, string>();

        public float speed { get; set; } = 1f;
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public void SetTrigger(string name) => _parameters[name] = true;
        public void ResetTrigger(string name) => _parameters[name] = false;
        public void SetBool(string name, bool value) => _parameters[name] = value;
        public bool GetBool(string name) => _parameters.TryGetValue(name, out var v) && v is bool b && b;
        public void SetFloat(string name, float value) => _parameters[name] = value;
        public float GetFloat(string name) => _parameters.TryGetValue(name, out var v) && v is float f ? f : 0f;
        public void SetInteger(string name, int value) => _parameters[name] = value;
        public int GetInteger(string name) => _parameters.TryGetValue(name, out var v) && v is int i ? i : 0;
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) => _states[layer < 0 ? 0 : layer] = stateName;
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer = -1) => Play(stateName, layer);
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) =>
            new AnimatorStateInfo(_states.TryGetValue(layerIndex, out var state) ? state : null);
        public void Rebind() => _parameters.Clear();
    }

    public struct AnimatorStateInfo
    {
        private readonly string _name;
        internal AnimatorStateInfo(string name) { _name = name; }
        public bool IsName(string name) => _name == name;
        public float normalizedTime => 0f;
    }

    public class RuntimeAnimatorController : Object { }

    /// <summary>Playing from Play until Stop (with its child systems when asked); emits nothing.</summary>
    public class ParticleSystem : Component
    {
        private bool _playing, _paused;

        public bool isPlaying => _playing && !_paused && gameObject.activeInHierarchy;
        public bool isPaused => _paused;
        public bool isStopped => !_playing;
        public bool isEmitting => isPlaying;
        public int particleCount => 0;

        public void Play(bool withChildren = true) => ForEach(withChildren, p => { p._playing = true; p._paused = false; });
        public void Stop(bool withChildren = true) => ForEach(withChildren, p => { p._playing = false; p._paused = false; });
        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior) => Stop(withChildren);
        public void Pause(bool withChildren = true) => ForEach(withChildren, p => p._paused = p._playing);
        public void Clear(bool withChildren = true) { }
        public void Emit(int count) { }

        private void ForEach(bool withChildren, System.Action<ParticleSystem> action)
        {
            if (!withChildren)
            {
                action(this);
                return;
            }
            foreach (var system in GetComponentsInChildren<ParticleSystem>(true)) action(system);
        }
    }

    public enum ParticleSystemStopBehavior { StopEmittingAndClear, StopEmitting }

    /// <summary>"Playing" for its clip's length (over pitch) on unscaled time, or until stopped; loops play on.</summary>
    public class AudioSource : Behaviour
    {
        private bool _playing, _paused;
        private float _startedAt, _pausedAt, _oneShotEnd;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public int priority { get; set; } = 128;
        public float spatialBlend { get; set; }
        public AudioClip LastOneShot { get; private set; }

        private float Elapsed => (_paused ? _pausedAt : Time.unscaledTime) - _startedAt;
        private float Length => clip == null ? 0f : clip.length / System.Math.Max(System.Math.Abs(pitch), 0.01f);

        public bool isPlaying =>
            isActiveAndEnabled && !_paused && (_playing && clip != null && (loop || Elapsed < Length) || Time.unscaledTime < _oneShotEnd);

        public float time
        {
            get => clip == null || !_playing ? 0f : loop && Length > 0 ? Elapsed % Length * System.Math.Abs(pitch) : System.Math.Min(Elapsed, Length) * System.Math.Abs(pitch);
            set => _startedAt = (_paused ? _pausedAt : Time.unscaledTime) - value / System.Math.Max(System.Math.Abs(pitch), 0.01f);
        }

        public void Play()
        {
            if (!isActiveAndEnabled) return;
            _playing = true;
            _paused = false;
            _startedAt = Time.unscaledTime;
        }

        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            if (!isActiveAndEnabled || clip == null) return;
            LastOneShot = clip;
            _oneShotEnd = System.Math.Max(_oneShotEnd, Time.unscaledTime + clip.length);
        }

        public void Stop()
        {
            _playing = false;
            _paused = false;
            _oneShotEnd = 0f;
        }

        public void Pause()
        {
            if (_paused) return;
            _paused = true;
            _pausedAt = Time.unscaledTime;
        }

        public void UnPause()
        {
            if (!_paused) return;
            _paused = false;
            _startedAt += Time.unscaledTime - _pausedAt;
        }
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }
}
