// Stand-in for the Unity engine's services the scripts call: Time, Input, Debug, Application,
// Screen, PlayerPrefs, JsonUtility, Resources, assets, audio, animation, camera, collider,
// yield instructions and the attributes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class Time
    {
        private static float scale = 1f;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        /// <summary>
        /// Fixed at 0.02 with no setter in this stub, unlike Unity, where fixedDeltaTime starts at
        /// 0.02 but can be set.
        /// </summary>
        public static float fixedDeltaTime => 0.02f;
        public static float timeScale { get => scale; set => scale = value; }

        internal static void Reset()
        {
            scale = 1f;
            deltaTime = unscaledDeltaTime = time = realtimeSinceStartup = 0f;
        }

        internal static void Advance(float frameTime)
        {
            unscaledDeltaTime = frameTime;
            deltaTime = frameTime * scale;
            time += deltaTime;
            realtimeSinceStartup += frameTime;
        }
    }

    public enum TouchPhase { Began, Stationary }

    public struct Touch
    {
        public TouchPhase phase;
    }

    public static class Input
    {
        private static int pendingFrames, heldFrames;
        private static bool began;

        public static int touchCount => heldFrames > 0 ? 1 : 0;
        /// <summary>
        /// Only button 0 can report a press in this stub, and only in the frame a Tap begins; Unity
        /// reports real mouse presses for buttons 0, 1 and 2.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && began;
        /// <summary>
        /// The index is ignored in this stub, so the one simulated touch comes back for any index.
        /// </summary>
        public static Touch GetTouch(int index) => new Touch { phase = began ? TouchPhase.Began : TouchPhase.Stationary };

        /// <summary>The host's touch: it begins in the next frame and is held for that many frames.</summary>
        public static void Tap(int frames = 1) => pendingFrames = frames;

        internal static void BeginFrame()
        {
            began = pendingFrames > 0;
            heldFrames = began ? pendingFrames : Math.Max(0, heldFrames - 1);
            pendingFrames = 0;
        }

        internal static void Reset()
        {
            pendingFrames = heldFrames = 0;
            began = false;
        }
    }

    public interface ILogger
    {
        bool logEnabled { get; set; }
    }

    public static class Debug
    {
        private class ConsoleLogger : ILogger
        {
            public bool logEnabled { get; set; } = true;
        }

        public static ILogger logger { get; } = new ConsoleLogger();

        private static void Write(string kind, object message)
        {
            if (logger.logEnabled) EngineHost.Print(kind + message);
        }

        public static void Log(object message) => Write("[Log] ", message);
        public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
        public static void LogWarning(object message) => Write("[Warning] ", message);
        public static void LogWarningFormat(string format, params object[] args) => LogWarning(string.Format(format, args));
        public static void LogError(object message) => Write("[Error] ", message);
        public static void LogErrorFormat(string format, params object[] args) => LogError(string.Format(format, args));
        public static void LogException(Exception exception) => Write("[Exception] ", exception);
    }

    public enum SystemLanguage { English, Russian }

    public static class Application
    {
        /// <summary>
        /// A fixed version string, unlike Unity, which returns the version set in the player
        /// settings.
        /// </summary>
        public static string version => "1.0";
        /// <summary>
        /// Always English in this stub, unlike Unity, which reports the operating system's
        /// language.
        /// </summary>
        public static SystemLanguage systemLanguage => SystemLanguage.English;

        public static string persistentDataPath =>
            Path.GetFullPath(Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH") is string path && path.Length > 0 ? path : "data");

        /// <summary>
        /// Only prints the URL in this stub, unlike Unity, which opens it in the system browser.
        /// </summary>
        public static void OpenURL(string url) => EngineHost.Print("open url: " + url);
    }

    public static class Screen
    {
        /// <summary>
        /// The screen size is fixed at 1920 by 1080 in this stub, unlike Unity, which reports the
        /// real window or display.
        /// </summary>
        public static int width => 1920;
        public static int height => 1080;
    }

    public static class PlayerPrefs
    {
        private static Dictionary<string, object> values;

        private static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        private static Dictionary<string, object> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, object>();
                if (!File.Exists(FilePath)) return values;
                foreach (var pair in JObject.Parse(File.ReadAllText(FilePath)))
                {
                    values[pair.Key] = pair.Value.Type switch
                    {
                        JTokenType.Integer => (object)pair.Value.Value<int>(),
                        JTokenType.Float => pair.Value.Value<float>(),
                        _ => pair.Value.Value<string>(),
                    };
                }
                return values;
            }
        }

        internal static void Reset() => values = null;

        private static T Get<T>(string key, T defaultValue) => Values.TryGetValue(key, out var value) && value is T typed ? typed : defaultValue;

        public static int GetInt(string key, int defaultValue = 0) => Get(key, defaultValue);
        public static float GetFloat(string key, float defaultValue = 0f) => Get(key, defaultValue);
        public static string GetString(string key, string defaultValue = "") => Get(key, defaultValue);
        public static void SetInt(string key, int value) => Values[key] = value;
        public static void SetFloat(string key, float value) => Values[key] = value;
        public static void SetString(string key, string value) => Values[key] = value;
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteKey(string key) => Values.Remove(key);

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(Values, Formatting.Indented));
        }
    }

    public static class JsonUtility
    {
        /// <summary>Unity's rules: public and [SerializeField] fields, engine objects left out.</summary>
        private class FieldsResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType) =>
                EngineHost.SerializedFields(objectType).Where(f => !typeof(Object).IsAssignableFrom(f.FieldType)
                    && !(f.FieldType.GetElementType() is Type e && typeof(Object).IsAssignableFrom(e))
                    && !(f.FieldType.IsGenericType && typeof(Object).IsAssignableFrom(f.FieldType.GetGenericArguments()[0])))
                    .Cast<MemberInfo>().ToList();

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var property = base.CreateProperty(member, memberSerialization);
                property.Readable = property.Writable = true;
                return property;
            }

            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                var contract = base.CreateObjectContract(objectType);
                contract.DefaultCreator = () => EngineHost.CreateSerializable(objectType);
                contract.DefaultCreatorNonPublic = false;
                return contract;
            }
        }

        private static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new FieldsResolver(),
            Culture = CultureInfo.InvariantCulture,
            ObjectCreationHandling = ObjectCreationHandling.Replace,
        };

        public static string ToJson(object obj) => JsonConvert.SerializeObject(obj, settings);
        public static T FromJson<T>(string json) => JsonConvert.DeserializeObject<T>(json, settings);
        public static void FromJsonOverwrite(string json, object objectToOverwrite) => JsonConvert.PopulateObject(json, objectToOverwrite, settings);
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
    }

    /// <summary>A named blank placeholder for the game's art.</summary>
    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    /// <summary>A named blank placeholder for the game's art.</summary>
    public class Texture2D : Object
    {
        /// <summary>
        /// The size arguments are ignored in this stub, and the texture holds no pixels.
        /// </summary>
        public Texture2D(int width, int height) { }
    }

    public static class Resources
    {
        /// <summary>Reads the game's Resources folder, copied next to the program.</summary>
        public static T Load<T>(string path) where T : Object
        {
            var file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
            // Only text assets stored as .txt files load in this stub, and any other type gives
            // null; Unity's Resources.Load loads any asset type.
            if (!File.Exists(file) || typeof(T) != typeof(TextAsset)) return null;
            return (T)(Object)new TextAsset(File.ReadAllText(file)) { name = path };
        }
    }

    public static class AudioListener
    {
        public static float volume { get; set; } = 1f;
    }

    public class AudioSource : Behaviour
    {
        public float pitch = 1f;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// Only sets a flag in this stub: no sound plays, and isPlaying stays true until Stop,
        /// unlike Unity, where it turns false when the clip ends.
        /// </summary>
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class Animator : Behaviour
    {
        public string lastTrigger;
        public void SetTrigger(string name) => lastTrigger = name;
    }

    public class Animation : Behaviour
    {
        public bool isPlaying { get; private set; }
        public bool Play() => isPlaying = true;
    }

    public class Collider : Component { }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;

        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.tag == "MainCamera");

        /// <summary>A perspective projection: x and y in 0..1 on screen, z the distance along the view.</summary>
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            var local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            var halfHeight = (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2f) * (local.z == 0f ? 1e-5f : local.z);
            var halfWidth = halfHeight * Screen.width / Screen.height;
            return new Vector3(0.5f + local.x / (2f * halfWidth), 0.5f + local.y / (2f * halfHeight), local.z);
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        internal float resumeAt;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    public abstract class PropertyAttribute : Attribute { }

    public sealed class HeaderAttribute : PropertyAttribute
    {
        public HeaderAttribute(string header) { }
    }

    public sealed class TooltipAttribute : PropertyAttribute
    {
        public TooltipAttribute(string tooltip) { }
    }

    public sealed class SpaceAttribute : PropertyAttribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
    }

    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
        public int order { get; set; }
    }
}
