// Part of the stand-in for the Unity engine: logging, gizmos, player prefs, JSON, screen and input.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
    public static class Debug
    {
        public static List<string> Logs = new List<string>();
        static string Text(object message) => message == null ? "Null" : message.ToString();

        public static void Log(object message) { Write(Text(message), false); }
        public static void LogWarning(object message) { Write("Warning: " + Text(message), false); }
        public static void LogError(object message)
        {
            Host.Errors.Add(Text(message));
            Write("Error: " + Text(message), true);
        }
        /// <summary>
        /// Draws nothing here; Unity draws the line in the Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }

        static void Write(string line, bool error)
        {
            Logs.Add(line);
            if (error) Console.Error.WriteLine(line); else Console.Out.WriteLine(line);
        }
        internal static void ClearLogs() { Logs.Clear(); }
    }

    // Editor drawing only; nothing is drawn here.
    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }

    // Kept in memory for the life of the process.
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public static bool HasKey(string key) => values.ContainsKey(key);
        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static void SetInt(string key, int value) { values[key] = value; }
        public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static void SetString(string key, string value) { values[key] = value; }
        public static void DeleteAll() { values.Clear(); }
    }

    // Like Unity: public fields only, no properties, no references to engine objects; null strings,
    // arrays and lists are written empty.
    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions
        {
            IncludeFields = true,
            NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals,
            TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { FieldsOnly } },
        };

        public static string ToJson(object obj) => obj == null ? "" : JsonSerializer.Serialize(obj, obj.GetType(), options);
        public static T FromJson<T>(string json) =>
            string.IsNullOrWhiteSpace(json) ? default : JsonSerializer.Deserialize<T>(json, options);

        static void FieldsOnly(JsonTypeInfo info)
        {
            if (info.Kind != JsonTypeInfoKind.Object) return;
            info.Properties.Clear();
            for (Type t = info.Type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Private fields are skipped even when marked SerializeField, though Unity's
                    // JsonUtility writes them.
                    if (!f.IsPublic) continue;
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute)) || typeof(Object).IsAssignableFrom(f.FieldType)
                        || typeof(Delegate).IsAssignableFrom(f.FieldType) || f.Name.Contains('<')) continue;
                    JsonPropertyInfo p = info.CreateJsonPropertyInfo(f.FieldType, f.Name);
                    FieldInfo field = f;
                    Func<object> empty = EmptyFor(f.FieldType);
                    p.Get = empty == null ? field.GetValue : o => field.GetValue(o) ?? empty();
                    p.Set = field.SetValue;
                    info.Properties.Add(p);
                }
            }
            if (typeof(ISerializationCallbackReceiver).IsAssignableFrom(info.Type))
            {
                info.OnSerializing = o => ((ISerializationCallbackReceiver)o).OnBeforeSerialize();
                info.OnDeserialized = o => ((ISerializationCallbackReceiver)o).OnAfterDeserialize();
            }
        }

        static Func<object> EmptyFor(Type t)
        {
            if (t == typeof(string)) return () => "";
            if (t.IsArray) return () => Array.CreateInstance(t.GetElementType(), 0);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return () => Activator.CreateInstance(t);
            return null;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1920 by 1080, where Unity reports the size of the actual window or display.
        /// </summary>
        public static int width { get; } = 1920;
        public static int height { get; } = 1080;
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public enum KeyCode { None = 0, T = 116 }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    // State is set by the host; "down"/"up" compare it with the state at the end of the previous frame.
    public static class Input
    {
        static Touch[] touches = new Touch[0];
        static Vector3 mouse;
        static bool mouseHeld, mouseHeldBefore;

        public static int touchCount => touches.Length;
        public static Touch GetTouch(int index) => touches[index];
        public static Vector3 mousePosition => mouse;
        /// <summary>
        /// Only button 0 can ever report down or up here, while Unity also reports the right and
        /// middle buttons.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && mouseHeld && !mouseHeldBefore;
        public static bool GetMouseButtonUp(int button) => button == 0 && !mouseHeld && mouseHeldBefore;
        public static bool GetKeyDown(KeyCode key) => false;   // no keyboard here

        public static void SetTouches(params Touch[] touches) { Input.touches = touches ?? new Touch[0]; }
        public static void SetMouse(Vector3 position, bool held) { mouse = position; mouseHeld = held; }

        internal static void EndFrame()
        {
            mouseHeldBefore = mouseHeld;
        }

        internal static void Reset()
        {
            touches = new Touch[0];
            mouse = Vector3.zero;
            mouseHeld = mouseHeldBefore = false;
        }
    }
}
