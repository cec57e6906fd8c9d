// Stand-in for the Unity engine (UnityEngine): assets and storage. Resources reads text files copied
// beside the game (art and sound are blank placeholders named by their path), PlayerPrefs keeps
// values in memory and in a file when the host names a save folder, JsonUtility writes and reads
// public and [SerializeField] fields, WWW downloads over HTTP or from disk. Renderers, text meshes
// and audio sources hold their settings; an audio source prints what it would play.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public class Texture2D : Object
    {
        public int width { get; private set; }
        public int height { get; private set; }

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>Reads the size from PNG or JPEG bytes; other data gives Unity's 8x8 error texture.</summary>
        public bool LoadImage(byte[] data)
        {
            if (data.Length >= 24 && data[0] == 0x89 && data[1] == (byte)'P' && data[2] == (byte)'N' && data[3] == (byte)'G')
            {
                width = BigEndian(data, 16);
                height = BigEndian(data, 20);
                return true;
            }
            for (int i = 2; data.Length > 1 && data[0] == 0xFF && data[1] == 0xD8 && i + 9 < data.Length;)
            {
                if (data[i] != 0xFF) break;
                byte marker = data[i + 1];
                int length = (data[i + 2] << 8) | data[i + 3];
                if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                {
                    height = (data[i + 5] << 8) | data[i + 6];
                    width = (data[i + 7] << 8) | data[i + 8];
                    return true;
                }
                i += 2 + length;
            }
            width = 8;
            height = 8;
            return false;
        }

        static int BigEndian(byte[] data, int at)
        {
            return (data[at] << 24) | (data[at + 1] << 16) | (data[at + 2] << 8) | data[at + 3];
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }

        /// <summary>The rectangle must lie inside the texture, as in Unity; otherwise null and an error.</summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            if (texture == null || rect.x < 0 || rect.y < 0 || rect.xMax > texture.width || rect.yMax > texture.height)
            {
                Debug.LogError("Could not create sprite: the rectangle lies outside the texture.");
                return null;
            }
            // The pivot argument is dropped here. In Unity, the new sprite keeps it as its pivot.
            return new Sprite { name = texture.name, texture = texture, rect = rect };
        }

        /// <summary>Stand-in addition: a blank placeholder for missing art.</summary>
        public static Sprite Placeholder(string name)
        {
            return new Sprite { name = name };
        }
    }

    public class AudioClip : Object
    {
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        /// <summary>
        /// TextAsset: Resources/PATH.json, .txt or .bytes beside the game assembly (null when absent).
        /// Sprite and AudioClip: a blank placeholder named by the path.
        /// </summary>
        public static T Load<T>(string path) where T : Object
        {
            string key = typeof(T).Name + ":" + path;
            if (loaded.TryGetValue(key, out Object cached)) return (T)cached;
            Object asset = null;
            if (typeof(T) == typeof(TextAsset))
            {
                // Only these three extensions are tried, and even a .bytes file is read as text.
                // Unity also loads files such as .csv, .xml or .html as a TextAsset.
                foreach (string extension in new[] { ".json", ".txt", ".bytes" })
                {
                    string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + extension);
                    if (File.Exists(file)) asset = new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) };
                    if (asset != null) break;
                }
            }
            else if (typeof(T) == typeof(Sprite)) asset = Sprite.Placeholder(path);
            else if (typeof(T) == typeof(AudioClip)) asset = new AudioClip { name = path };
            if (asset != null) loaded[key] = asset;
            return (T)asset;
        }
    }

    public static class PlayerPrefs
    {
        const string FileName = "playerprefs.json";
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        internal static string folder;

        /// <summary>
        /// Stand-in addition: keeps the prefs (ints and strings, all the game uses) in DIR/playerprefs.json (loaded now, written on every
        /// change), or in memory only when dir is null.
        /// </summary>
        public static void UseFolder(string dir)
        {
            folder = dir;
            values.Clear();
            if (dir == null) return;
            Directory.CreateDirectory(dir);
            string file = Path.Combine(dir, FileName);
            if (!File.Exists(file)) return;
            using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file)))
            {
                if (doc.RootElement.TryGetProperty("ints", out JsonElement ints))
                    foreach (JsonProperty p in ints.EnumerateObject()) values[p.Name] = p.Value.GetInt32();
                if (doc.RootElement.TryGetProperty("strings", out JsonElement strings))
                    foreach (JsonProperty p in strings.EnumerateObject()) values[p.Name] = p.Value.GetString();
            }
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        }

        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value); }

        public static bool HasKey(string key)
        {
            return values.ContainsKey(key);
        }

        static void Set(string key, object value)
        {
            values[key] = value;
            // Each change rewrites the whole file at once. Unity writes prefs to disk only on Save
            // or when the application quits.
            Save();
        }

        public static void Save()
        {
            if (folder == null) return;
            Dictionary<string, Dictionary<string, object>> file = new Dictionary<string, Dictionary<string, object>>
            {
                ["ints"] = new Dictionary<string, object>(),
                ["strings"] = new Dictionary<string, object>()
            };
            foreach (KeyValuePair<string, object> pair in values)
                file[pair.Value is int ? "ints" : "strings"][pair.Key] = pair.Value;
            File.WriteAllText(Path.Combine(folder, FileName), JsonSerializer.Serialize(file, new JsonSerializerOptions { WriteIndented = true }));
        }
    }

    /// <summary>Writes and reads the fields Unity serializes: public ones and [SerializeField] ones.</summary>
    public static class JsonUtility
    {
        public static string ToJson(object obj, bool prettyPrint = false)
        {
            StringBuilder sb = new StringBuilder();
            Write(sb, obj);
            if (!prettyPrint) return sb.ToString();
            using (JsonDocument doc = JsonDocument.Parse(sb.ToString()))
                return JsonSerializer.Serialize(doc.RootElement, new JsonSerializerOptions { WriteIndented = true });
        }

        public static T FromJson<T>(string json)
        {
            return (T)FromJson(json, typeof(T));
        }

        public static object FromJson(string json, Type type)
        {
            using (JsonDocument doc = JsonDocument.Parse(json))
                return Read(doc.RootElement, type);
        }

        static IEnumerable<FieldInfo> Fields(Type type)
        {
            List<FieldInfo> list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsInitOnly)
                        list.Add(f);
            }
            return list;
        }

        static void Write(StringBuilder sb, object value)
        {
            switch (value)
            {
                case null:
                    sb.Append("null");
                    return;
                case string s:
                    sb.Append(JsonSerializer.Serialize(s));
                    return;
                case bool b:
                    sb.Append(b ? "true" : "false");
                    return;
                case Enum e:
                    sb.Append(Convert.ToInt64(e).ToString(CultureInfo.InvariantCulture));
                    return;
                case float f:
                    sb.Append(f.ToString("R", CultureInfo.InvariantCulture));
                    return;
                case double d:
                    sb.Append(d.ToString("R", CultureInfo.InvariantCulture));
                    return;
                case IFormattable number when value.GetType().IsPrimitive || value is decimal:
                    sb.Append(number.ToString(null, CultureInfo.InvariantCulture));
                    return;
                // A list given at top level comes out as a JSON array here. Unity's ToJson does
                // not take a bare array and gives an empty object.
                case IList list:
                    sb.Append('[');
                    for (int i = 0; i < list.Count; i++)
                    {
                        if (i > 0) sb.Append(',');
                        Write(sb, list[i]);
                    }
                    sb.Append(']');
                    return;
            }
            // Any other object is written field by field whatever its type. Unity writes a field
            // of a custom class only when that class is marked [Serializable].
            sb.Append('{');
            bool first = true;
            foreach (FieldInfo f in Fields(value.GetType()))
            {
                if (!first) sb.Append(',');
                first = false;
                sb.Append(JsonSerializer.Serialize(f.Name)).Append(':');
                Write(sb, f.GetValue(value));
            }
            sb.Append('}');
        }

        static object Read(JsonElement e, Type type)
        {
            if (e.ValueKind == JsonValueKind.Null) return null;
            if (type == typeof(string)) return e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
            if (type == typeof(bool)) return e.GetBoolean();
            if (type.IsEnum) return e.ValueKind == JsonValueKind.String ? Enum.Parse(type, e.GetString()) : Enum.ToObject(type, e.GetInt64());
            if (type == typeof(long)) return e.GetInt64();
            if (type.IsPrimitive || type == typeof(decimal)) return Convert.ChangeType(e.GetDouble(), type, CultureInfo.InvariantCulture);
            if (type.IsArray)
            {
                Type item = type.GetElementType();
                Array array = Array.CreateInstance(item, e.GetArrayLength());
                int i = 0;
                foreach (JsonElement each in e.EnumerateArray()) array.SetValue(Read(each, item), i++);
                return array;
            }
            if (typeof(IList).IsAssignableFrom(type))
            {
                IList list = (IList)Activator.CreateInstance(type);
                foreach (JsonElement each in e.EnumerateArray()) list.Add(Read(each, type.GetGenericArguments()[0]));
                return list;
            }
            ConstructorInfo ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            object obj = ctor != null ? ctor.Invoke(null) : RuntimeHelpers.GetUninitializedObject(type);
            foreach (FieldInfo f in Fields(type))
                if (e.TryGetProperty(f.Name, out JsonElement v)) f.SetValue(obj, Read(v, f.FieldType));
            return obj;
        }
    }

    public sealed class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value)
        {
            fields.Add(new KeyValuePair<string, string>(fieldName, value));
        }
    }

    /// <summary>A download over HTTP (GET, or POST with a form) or from disk (file://).</summary>
    [Obsolete("Use UnityWebRequest, a fully featured replacement which is more efficient and has additional features")]
    public class WWW : IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        readonly Task task;
        byte[] data = new byte[0];
        string failure;
        Texture2D downloaded;

        public WWW(string url) : this(url, null)
        {
        }

        public WWW(string url, WWWForm form)
        {
            this.url = url;
            task = Task.Run(() => Fetch(url, form));
        }

        public string url { get; private set; }

        public string error
        {
            get
            {
                // Reading error, like bytes, holds the caller until the fetch ends or 15 seconds
                // pass. With Unity's WWW, the caller waits on isDone or yields the object first.
                WaitDone();
                return failure;
            }
        }

        public byte[] bytes
        {
            get
            {
                WaitDone();
                return data;
            }
        }

        public Texture2D texture
        {
            get
            {
                if (downloaded == null)
                {
                    downloaded = new Texture2D(8, 8) { name = Path.GetFileNameWithoutExtension(new Uri(url).LocalPath) };
                    downloaded.LoadImage(bytes);
                }
                return downloaded;
            }
        }

        /// <summary>The frame loop waits for the download here (stand-in: the network answers within a frame).</summary>
        internal bool WaitDone()
        {
            task.Wait(TimeSpan.FromSeconds(15));
            return true;
        }

        async Task Fetch(string address, WWWForm form)
        {
            try
            {
                if (address.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
                {
                    string path = new Uri(address).LocalPath;
                    if (!File.Exists(path)) failure = "Cannot open file " + path;
                    else data = File.ReadAllBytes(path);
                    return;
                }
                HttpResponseMessage response = form == null
                    ? await client.GetAsync(address)
                    : await client.PostAsync(address, new FormUrlEncodedContent(form.fields));
                data = await response.Content.ReadAsByteArrayAsync();
                if ((int)response.StatusCode >= 400) failure = (int)response.StatusCode + " " + response.ReasonPhrase;
            }
            catch (Exception e)
            {
                failure = e.InnerException?.Message ?? e.Message;
            }
        }

        public void Dispose()
        {
            // Dispose waits for the fetch to finish instead of aborting it as Unity does, then
            // drops the data.
            WaitDone();
            data = new byte[0];
        }

        public override string ToString()
        {
            return "WWW " + url + (failure != null ? " error: " + failure : " (" + data.Length + " bytes) " + Encoding.UTF8.GetString(data));
        }
    }

    public class Renderer : Component
    {
        public int sortingOrder;
        public string sortingLayerName = "Default";
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SpriteRenderer : Renderer
    {
    }

    public class TextMesh : Component
    {
        public string text = string.Empty;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;

        public bool isPlaying { get; private set; }

        // The device plays sound; the stand-in prints the clip's name.
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            // volumeScale is not used here. Unity scales the clip's volume by it.
            if (clip != null) Engine.Print("Sound: " + clip.name);
        }

        // Nothing here starts music, so there is none to stop.
        public void Stop()
        {
            isPlaying = false;
        }
    }
}
