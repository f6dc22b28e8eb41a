// A plain stand-in of the Unity engine and of TMPro, not Unity itself: only the members that src/
// and the example call. Player does the host's part that Unity's player does: the frame step, the
// messages, triggers, Invoke and Destroy. Sounds and displays are printed on standard output.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;

// Controls.cs and Tailor.cs import these but use nothing from them; another assembly sees a
// namespace only through a type in it, hence the empty internal classes.
namespace UnityEngine.Events { class Marker { } }

namespace UnityEngine.SceneManagement { class Marker { } }

namespace TMPro
{
    public class TextMeshPro : UnityEngine.Behaviour
    {
        public string text = "";
    }
}

namespace UnityEngine
{
    /// <summary>
    /// Object has no == overload here, so a destroyed object still differs from null, unlike Unity,
    /// where it compares equal to null.
    /// </summary>
    public class Object
    {
        public string name;

        /// <summary>
        /// Copies the original's whole GameObject hierarchy into the scene; fields of the copy that
        /// point inside the copied hierarchy are pointed at the copy's parts.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            var map = new Dictionary<Object, Object>();
            Copy(Owner(original), null, map);
            foreach (var copy in map.Values.OfType<Component>().Where(copy => !(copy is Transform)))
            {
                for (var type = copy.GetType(); type != typeof(Object); type = type.BaseType)
                {
                    foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (field.GetValue(copy) is Object value && map.TryGetValue(value, out var target))
                        {
                            field.SetValue(copy, target);
                        }
                    }
                }
            }
            return (T)map[original];
        }

        /// <summary>
        /// The rotation argument is ignored here, unlike Unity, which gives the copy that rotation.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            T copy = Instantiate(original);
            Owner(copy).transform.localPosition = position;
            return copy;
        }

        public static void Destroy(Object obj, float t = 0)
        {
            Player.destroys.Add((obj, Time.time + t));
        }

        static GameObject Owner(Object obj) => obj as GameObject ?? ((Component)obj).gameObject;

        static void Copy(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            // The copy keeps the source's name, unlike Unity, which appends (Clone) to an
            // instantiated object's name.
            var copy = new GameObject(source.name) { activeSelf = source.activeSelf };
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.parent = parent;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localScale = source.transform.localScale;
            copy.transform.eulerAngles = source.transform.eulerAngles;
            foreach (var component in source.components.Where(component => !(component is Transform)))
            {
                map[component] = copy.Add((Component)component.MemberwiseClone());
            }
            foreach (var child in source.transform.children)
            {
                Copy(child.gameObject, copy.transform, map);
            }
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool prefab;
        public Transform transform;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
        }

        public bool activeSelf { get; internal set; } = true;

        public bool active { get => activeSelf; set => activeSelf = value; }

        /// <summary>
        /// No OnEnable or OnDisable is sent here, unlike Unity, which sends them to the object's
        /// scripts when its active state changes.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;

        internal bool running => activeSelf && !prefab && (transform.parent == null || transform.parent.gameObject.running);

        public T AddComponent<T>() where T : Component, new() => (T)Add(new T());

        internal Component Add(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            Player.components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T[] GetComponentsInChildren<T>() => !activeSelf ? new T[0]
            : components.OfType<T>().Concat(transform.children.SelectMany(child => child.gameObject.GetComponentsInChildren<T>())).ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public void Invoke(string methodName, float time)
        {
            Player.invokes.Add((this, methodName, Time.time + time));
        }
    }

    public class Transform : Component
    {
        public Vector3 localPosition, localScale = Vector3.one;
        Vector3 angles;
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        /// <summary>
        /// Reported in the 0 to 360 range, as Unity does.
        /// </summary>
        public Vector3 eulerAngles
        {
            get => new Vector3(Mathf.Wrap(angles.x), Mathf.Wrap(angles.y), Mathf.Wrap(angles.z));
            set => angles = value;
        }

        /// <summary>
        /// Only parent positions are added; parent rotation and scale are ignored, unlike Unity,
        /// where both move a child's world position.
        /// </summary>
        public Vector3 position => parent == null ? localPosition : parent.position + localPosition;

        public Transform parent
        {
            get => parentTransform;
            // Reparenting keeps localPosition, unlike Unity, where setting parent keeps the world
            // position and changes localPosition.
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        public void Rotate(Vector3 eulers) => angles = angles + eulers;
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 forward => new Vector3(0, 0, 1);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => a + -b;
        public static Vector3 operator -(Vector3 a) => a * -1;
    }

    public struct Quaternion
    {
        public static Quaternion identity => new Quaternion();
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            a = 1;
        }
    }

    public static class Mathf
    {
        public static float Max(float a, float b) => Math.Max(a, b);
        public static float Min(float a, float b) => Math.Min(a, b);
        public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp(t, 0, 1);
        public static float Round(float f) => MathF.Round(f);
        internal static float Wrap(float angle) => (angle % 360 + 360) % 360;

        /// <summary>
        /// Lerps the shorter way round the circle.
        /// </summary>
        public static float LerpAngle(float a, float b, float t)
        {
            float delta = Wrap(b - a);
            return Lerp(a, a + (delta > 180 ? delta - 360 : delta), t);
        }
    }

    public static class Random
    {
        static System.Random random = new System.Random();

        public static void InitState(int seed) => random = new System.Random(seed);
        public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);
        /// <summary>
        /// NextDouble stays below 1, so maxInclusive is never returned, unlike Unity's float Range,
        /// which can return it.
        /// </summary>
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (float)random.NextDouble() * (maxInclusive - minInclusive);
    }

    public static class Time
    {
        /// <summary>
        /// deltaTime stays 1/60 s, unlike Unity, where it is the measured length of the last frame.
        /// </summary>
        public static float time, deltaTime = 1 / 60f;
    }

    public enum KeyCode { Space }

    /// <summary>
    /// The start sets held axes and buttons (a button is held while its value is not 0), and
    /// inputString and once (mouse axes, key releases by KeyCode name) for one frame.
    /// </summary>
    public static class Input
    {
        public static string inputString = "";
        public static readonly Dictionary<string, float> held = new Dictionary<string, float>(), once = new Dictionary<string, float>();

        /// <summary>
        /// GetAxis returns the raw value at once, unlike Unity, which smooths keyboard and joystick
        /// axes toward their target.
        /// </summary>
        public static float GetAxis(string axisName) => once.TryGetValue(axisName, out var value) ? value : held.GetValueOrDefault(axisName);
        public static float GetAxisRaw(string axisName) => GetAxis(axisName);
        public static bool GetButton(string buttonName) => GetAxis(buttonName) != 0;
        public static bool GetKeyUp(KeyCode key) => once.ContainsKey(key.ToString());
    }

    public enum CursorLockMode { None, Locked }

    public static class Cursor
    {
        public static bool visible = true;
        public static CursorLockMode lockState;
    }

    public class Display
    {
        public static Display[] displays = { new Display() };

        public void Activate() => Console.WriteLine("display " + Array.IndexOf(displays, this) + " on");
    }

    public enum TransparencySortMode { Default, Perspective, Orthographic }

    public class Camera : Behaviour
    {
        public static Camera main;
        public TransparencySortMode transparencySortMode;

        /// <summary>
        /// main is the Camera constructed last, whatever its tag, unlike Unity, which returns an
        /// enabled camera tagged MainCamera.
        /// </summary>
        public Camera() => main = this;
    }

    public class SpriteRenderer : Behaviour
    {
        public int sortingOrder;
        public Color color;
    }

    public class Collider2D : Behaviour { }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 offset;
        public Vector2 size = new Vector2(1, 1);
    }

    /// <summary>
    /// Draws nothing: particles are art.
    /// </summary>
    public class ParticleSystem : Component
    {
        public void Emit(int count) { }
    }

    public class AudioClip : Object
    {
        public float length;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;

        public void Play() => Console.WriteLine("sound " + clip.name);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
    }

    /// <summary>
    /// The host's side: frames of 1/60 s over the scene's components in the order they were added.
    /// </summary>
    public static class Player
    {
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<(MonoBehaviour behaviour, string method, float time)> invokes = new List<(MonoBehaviour, string, float)>();
        internal static readonly List<(Object target, float time)> destroys = new List<(Object, float)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        public static void NewScene()
        {
            components.Clear();
            invokes.Clear();
            destroys.Clear();
            touching.Clear();
            Time.time = 0;
            Input.held.Clear();
            Input.once.Clear();
            Input.inputString = "";
            Camera.main = null;
            Display.displays = new[] { new Display() };
        }

        /// <summary>
        /// Keeps an object out of the scene, as a prefab, until Instantiate copies it in.
        /// </summary>
        public static GameObject Prefab(GameObject gameObject)
        {
            gameObject.prefab = true;
            return gameObject;
        }

        public static void Frame()
        {
            foreach (var behaviour in Running().Where(behaviour => !behaviour.awoken))
            {
                if (behaviour.gameObject.running)
                {
                    behaviour.awoken = true;
                    Send(behaviour, "Awake");
                }
            }
            foreach (var behaviour in Running().Where(behaviour => behaviour.enabled && !behaviour.started))
            {
                behaviour.started = true;
                Send(behaviour, "Start");
            }
            Triggers();
            foreach (var behaviour in Running().Where(behaviour => behaviour.enabled))
            {
                Send(behaviour, "Update");
            }
            foreach (var call in invokes.Where(call => call.time <= Time.time).ToList())
            {
                invokes.Remove(call);
                Send(call.behaviour, call.method);
            }
            foreach (var destroy in destroys.Where(destroy => destroy.time <= Time.time).ToList())
            {
                destroys.Remove(destroy);
                if (destroy.target is Component component)
                {
                    component.gameObject.components.Remove(component);
                }
                else
                {
                    ((GameObject)destroy.target).transform.parent = null;
                }
                components.RemoveAll(gone => gone == destroy.target || Below(gone.transform, destroy.target));
            }
            Time.time += Time.deltaTime;
            Input.once.Clear();
            Input.inputString = "";
        }

        static bool Below(Transform transform, Object gameObject) => transform != null && (transform.gameObject == gameObject || Below(transform.parent, gameObject));

        static List<MonoBehaviour> Running() => components.OfType<MonoBehaviour>().Where(behaviour => behaviour.gameObject.running).ToList();

        static void Send(MonoBehaviour behaviour, string message, params object[] args)
        {
            var key = (behaviour.GetType(), message);
            if (!methods.TryGetValue(key, out var method))
            {
                methods[key] = method = key.Item1.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            }
            method?.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, args, null);
        }

        /// <summary>
        /// Box colliders overlap on their world positions plus offset; the first frame of an overlap
        /// sends OnTriggerEnter2D to both objects, later frames OnTriggerStay2D.
        /// </summary>
        static void Triggers()
        {
            var boxes = components.OfType<BoxCollider2D>().Where(box => box.enabled && box.gameObject.running).ToList();
            var now = new HashSet<(Collider2D, Collider2D)>();
            foreach (var a in boxes)
            {
                foreach (var b in boxes.Where(b => b.gameObject != a.gameObject))
                {
                    Vector3 p = a.transform.position + a.offset, q = b.transform.position + b.offset;
                    // Any two enabled boxes on different objects report here, with no Rigidbody2D
                    // or isTrigger needed, and OnTriggerExit2D is never sent. Unity sends trigger
                    // messages only with a Rigidbody2D and a trigger collider involved, and sends
                    // OnTriggerExit2D when the two part.
                    if (Math.Abs(p.x - q.x) * 2 < a.size.x + b.size.x && Math.Abs(p.y - q.y) * 2 < a.size.y + b.size.y)
                    {
                        now.Add((a, b));
                        foreach (var behaviour in a.gameObject.components.OfType<MonoBehaviour>().ToList())
                        {
                            Send(behaviour, touching.Contains((a, b)) ? "OnTriggerStay2D" : "OnTriggerEnter2D", b);
                        }
                    }
                }
            }
            touching = now;
        }

        /// <summary>
        /// The screen: the active objects as an indented tree, with local x, y, rotation when not 0,
        /// hidden when the SpriteRenderer is off, and a TextMeshPro's text.
        /// </summary>
        public static string Print()
        {
            var text = new StringBuilder();
            foreach (var root in components.OfType<Transform>().Where(root => root.parent == null && root.gameObject.running))
            {
                Print(root, "", text);
            }
            return text.ToString();
        }

        static void Print(Transform transform, string indent, StringBuilder text)
        {
            if (!transform.gameObject.activeSelf)
            {
                return;
            }
            text.Append(indent + transform.gameObject.name + " " + Number(transform.localPosition.x) + " " + Number(transform.localPosition.y));
            if (transform.eulerAngles.z != 0)
            {
                text.Append(" rotation " + Number(transform.eulerAngles.z));
            }
            if (transform.GetComponent<SpriteRenderer>()?.enabled == false)
            {
                text.Append(" hidden");
            }
            var textMeshPro = transform.GetComponent<TMPro.TextMeshPro>();
            text.AppendLine(textMeshPro == null ? "" : " \"" + textMeshPro.text + "\"");
            foreach (var child in transform.children)
            {
                Print(child, indent + "  ", text);
            }
        }

        static string Number(float value) => value.ToString("0.##", CultureInfo.InvariantCulture);
    }
}
