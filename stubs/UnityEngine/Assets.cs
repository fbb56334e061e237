// Stand-in for the Unity engine: Resources.Load and the asset types (TextAsset from files, blank placeholders for art and sound).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly string[] Extensions = { "", ".json", ".txt", ".bytes", ".xml", ".csv" };
        internal static readonly Dictionary<(string, Type), Object> Placeholders = new Dictionary<(string, Type), Object>();

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        public static Object Load(string path) => Load(path, typeof(Object));

        public static Object Load(string path, Type type)
        {
            if (Engine.Prefabs.TryGetValue(Normalize(path), out var prefab) && prefab != null)
            {
                if (type.IsInstanceOfType(prefab)) return prefab;
                if (typeof(Component).IsAssignableFrom(type)) return prefab.GetComponent(type);
            }
            if (type.IsAssignableFrom(typeof(TextAsset)))
            {
                var file = Extensions.Select(e => Path.Combine(Player.ResourcesFolder ?? "", path + e)).FirstOrDefault(File.Exists);
                if (file != null) return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileNameWithoutExtension(file) };
            }
            if (type == typeof(Object) || type == typeof(TextAsset) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type) ||
                type.IsInterface)
            {
                return null;
            }
            var concrete = type == typeof(Texture) ? typeof(Texture2D) : type;
            if (concrete.IsAbstract) return null;
            var key = (Normalize(path), concrete);
            // A missing asset gets a blank placeholder of the requested type, reused for the same
            // path and type, where Unity's Resources.Load returns null.
            if (!Placeholders.TryGetValue(key, out var placeholder) || placeholder == null)
            {
                placeholder = (Object)Activator.CreateInstance(concrete, true);
                placeholder.name = Path.GetFileName(key.Item1);
                Placeholders[key] = placeholder;
            }
            return placeholder;
        }

        internal static string Normalize(string path) => (path ?? "").Replace('\\', '/').Trim('/');
    }

    public class TextAsset : Object
    {
        private readonly byte[] _bytes;
        public TextAsset() : this("") { }
        public TextAsset(string text) : this(Encoding.UTF8.GetBytes(text ?? "")) { }
        internal TextAsset(byte[] bytes) { _bytes = bytes; }
        public byte[] bytes => _bytes;
        public string text
        {
            get
            {
                var text = Encoding.UTF8.GetString(_bytes);
                return text.Length > 0 && text[0] == '\uFEFF' ? text.Substring(1) : text;
            }
        }
        public override string ToString() => text;
    }

    public class Texture : Object
    {
        public virtual int width { get; set; } = 1;
        public virtual int height { get; set; } = 1;
    }

    public class Texture2D : Texture
    {
        public Texture2D() { }
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }

        /// <summary>
        /// The pivot argument is ignored, and the sprite keeps no pivot.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) =>
            new Sprite { texture = texture, rect = rect, name = texture?.name };
    }

    /// <summary>A clip with a name and a length and no samples; Resources placeholders last one second.</summary>
    public class AudioClip : Object
    {
        public AudioClip()
        {
            frequency = 44100;
            samples = 44100;
            channels = 1;
        }

        public int samples { get; private set; }
        public int frequency { get; private set; }
        public int channels { get; private set; }
        public float length => frequency > 0 ? (float)samples / frequency : 0f;

        /// <summary>
        /// The stream argument is ignored, and the clip holds no sample data.
        /// </summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
    }
}
