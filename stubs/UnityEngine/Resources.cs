// Stand-in for Unity's Resources, TextAsset and Ping (engine not available here): assets are files under <output>/Resources.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public static class Resources
    {
        internal static readonly Dictionary<(string, Type), Object> cache = new Dictionary<(string, Type), Object>();
        static readonly string[] textExt = { ".xml", ".json", ".txt", ".csv", ".bytes" }, imageExt = { ".png", ".jpg", ".jpeg" };

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path) => Load(path, typeof(Object));
        public static Object Load(string path, Type systemTypeInstance)
        {
            if (cache.TryGetValue((path, systemTypeInstance), out var hit) && hit) return hit;
            var dir = Path.Combine(AppContext.BaseDirectory, "Resources");
            var file = Directory.Exists(Path.GetDirectoryName(Path.Combine(dir, path)))
                ? Directory.GetFiles(Path.GetDirectoryName(Path.Combine(dir, path)), Path.GetFileName(path) + ".*").OrderBy(f => f).FirstOrDefault()
                : null;
            if (file == null) return null;
            var ext = Path.GetExtension(file).ToLowerInvariant();
            var name = Path.GetFileNameWithoutExtension(file);
            Object asset = null;
            if (textExt.Contains(ext)) asset = new TextAsset(File.ReadAllBytes(file)) { name = name };
            else if (imageExt.Contains(ext))
            {
                var tex = new Texture2D(2, 2) { name = name };
                tex.LoadImage(File.ReadAllBytes(file));
                asset = systemTypeInstance == typeof(Sprite) ? Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f)) : tex;
                asset.name = name;
            }
            if (asset == null || !systemTypeInstance.IsInstanceOfType(asset)) return null;
            return cache[(path, systemTypeInstance)] = asset;
        }
    }

    public class TextAsset : Object
    {
        public byte[] bytes { get; }
        public string text => Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF');
        public TextAsset(string text) : this(Encoding.UTF8.GetBytes(text)) { }
        internal TextAsset(byte[] bytes) { this.bytes = bytes; }
        public override string ToString() => text;
    }

    public sealed class Ping
    {
        public static int HostLatency = 40;
        readonly int frame = Time.frameCount;
        public Ping(string address) { this.ip = address; }
        public string ip { get; }
        /// <summary>
        /// No packet is sent: isDone turns true once a frame has passed since construction, and
        /// time then gives HostLatency (40 unless changed), unlike Unity's Ping, which measures a
        /// real round trip.
        /// </summary>
        public bool isDone => Time.frameCount > frame;
        public int time => isDone ? HostLatency : -1;
    }
}
