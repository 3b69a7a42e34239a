// A plain stand-in for the Unity engine, which these machines lack. It holds only the members that
// the scripts call, doing their work without drawing or physics, and Engine, the host's handle on
// it: the scene, the frame step and the clicks.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        // Clones the game object that holds original, with all its components, into the scene. The
        // clone's references to the original's parts point at its own; its matching part is returned.
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            // Unlike Unity, the clone below is always active even when the source is inactive, and
            // none of the source's child objects are cloned.
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var clone = new GameObject(source.name + "(Clone)") { tag = source.tag };
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            var own = new Dictionary<Object, Object> { [source] = clone, [source.transform] = clone.transform };
            foreach (Component part in source.components.Skip(1))
            {
                var copy = (Component)part.MemberwiseClone();
                copy.gameObject = clone;
                clone.components.Add(copy);
                own[part] = copy;
            }
            foreach (Component part in clone.components)
            {
                foreach (FieldInfo field in part.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (field.GetValue(part) is Object value && own.TryGetValue(value, out Object mine))
                    {
                        field.SetValue(part, mine);
                    }
                }
            }
            return own[original];
        }

        /// <summary>
        /// Unity destroys at the end of the frame and can destroy a single component. This stub
        /// removes a game object at once and does nothing for a component.
        /// </summary>
        public static void Destroy(Object obj) => Engine.Objects.Remove(obj as GameObject);
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;
        public readonly Transform transform;
        internal readonly List<Component> components = new List<Component>();

        // A new game object joins the scene.
        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.Objects.Add(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var part = new T { gameObject = this };
            components.Add(part);
            return part;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public void SetActive(bool value) => activeSelf = value;

        public void SendMessage(string methodName, object value)
        {
            foreach (MonoBehaviour script in components.OfType<MonoBehaviour>())
            {
                script.Call(methodName, value);
            }
        }

        /// <summary>
        /// An undefined tag gives null in this stub, unlike Unity, which throws.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => Engine.Objects.Find(o => o.activeSelf && o.tag == tag);
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public Rigidbody rigidbody => gameObject.GetComponent<Rigidbody>();
        public AudioSource audio => gameObject.GetComponent<AudioSource>();
    }

    public class MonoBehaviour : Component
    {
        internal void Call(string methodName, params object[] args)
        {
            GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, args);
        }
    }

    public class Transform : Component
    {
        /// <summary>
        /// A plain field: unlike Unity, a child's position does not follow its parent when the
        /// parent moves.
        /// </summary>
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;
        public Transform parent;
        public Transform root => parent == null ? this : parent.root;
        public Vector3 forward => rotation * new Vector3(0, 0, 1);
    }

    public class Rigidbody : Component
    {
        public bool isKinematic;
    }

    public class AudioSource : Component
    {
        public bool isPlaying { get; private set; }

        /// <summary>
        /// Unlike Unity, isPlaying never returns to false, since no clip plays out.
        /// </summary>
        public void Play() => isPlaying = true;
    }

    public class ParticleSystem : Component
    {
        public float emissionRate = 10;
    }

    public class Collision
    {
        public readonly GameObject gameObject;

        public Collision(GameObject other) => gameObject = other;
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
        public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
    }

    public struct Quaternion
    {
        public float x, y, z, w;

        public Quaternion(float x, float y, float z, float w) => (this.x, this.y, this.z, this.w) = (x, y, z, w);

        public static Quaternion identity => new Quaternion(0, 0, 0, 1);

        // Rotates v by q: v + w t + (x, y, z) × t, where t = 2 (x, y, z) × v.
        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            var axis = new Vector3(q.x, q.y, q.z);
            Vector3 t = Vector3.Cross(axis, v) * 2;
            return v + t * q.w + Vector3.Cross(axis, t);
        }
    }

    public static class Time
    {
        public static float deltaTime;
    }

    public static class Screen
    {
        public static int width = 1920;
        public static int height = 1080;
    }

    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height) => (this.x, this.y, this.width, this.height) = (x, y, width, height);
    }

    public class GUIStyle
    {
    }

    public class GUISkin
    {
        public GUIStyle[] customStyles;
    }

    public static class GUI
    {
        public static int depth;

        // True once, when the click that the host placed falls inside position.
        public static bool Button(Rect position, string text, GUIStyle style)
        {
            if (Engine.click is (float x, float y) && x >= position.x && x < position.x + position.width
                && y >= position.y && y < position.y + position.height)
            {
                Engine.click = null;
                return true;
            }
            return false;
        }
    }

    public class HideInInspector : Attribute
    {
    }

    // An in-memory store, with Unity's answers for a missing key.
    public static class PlayerPrefs
    {
        /// <summary>
        /// Kept only in memory, so nothing persists between runs, unlike Unity's PlayerPrefs.
        /// </summary>
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static int GetInt(string key) => values.GetValueOrDefault(key) is int value ? value : 0;
        public static string GetString(string key) => values.GetValueOrDefault(key) as string ?? "";

        public static void SetInt(string key, int value) => values[key] = value;
        public static void SetString(string key, string value) => values[key] = value;
        public static void DeleteAll() => values.Clear();
    }

    // Forwards each call to the platform in Active.
    public static class Social
    {
        public static ISocialPlatform Active;
        public static ILocalUser localUser => Active.localUser;

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) => Active.ReportProgress(achievementID, progress, callback);
        public static void ReportScore(long score, string board, Action<bool> callback) => Active.ReportScore(score, board, callback);
        public static void ShowAchievementsUI() => Active.ShowAchievementsUI();
        public static void ShowLeaderboardUI() => Active.ShowLeaderboardUI();
    }

    // Not Unity's: the host's handle on the stand-in. Prefabs are objects that the host keeps
    // inactive, so they get no calls.
    public static class Engine
    {
        public static readonly List<GameObject> Objects = new List<GameObject>();
        internal static (float x, float y)? click;
        static readonly HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();

        // Places a click at a screen point, for the next frame's buttons.
        public static void Click(float x, float y) => click = (x, y);

        // One frame: Start once on each new script, then Update, then OnGUI, on the scripts of each
        // active object.
        public static void Step(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            foreach (string message in new[] { "Start", "Update", "OnGUI" })
            {
                foreach (MonoBehaviour script in Objects.Where(o => o.activeSelf).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList())
                {
                    if (message == "Start" ? started.Add(script) : started.Contains(script))
                    {
                        script.Call(message);
                    }
                }
            }
            click = null;
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void ReportScore(long score, string board, Action<bool> callback);
        void ShowAchievementsUI();
        void ShowLeaderboardUI();
    }
}

namespace UnityEngine.UI
{
}
