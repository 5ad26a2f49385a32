// Stand-in of the Unity engine's objects (not Unity): game objects, components, prefabs and Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        private string objectName;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }
        public static bool operator ==(Object a, Object b) { return ReferenceEquals(a, b) || (!a && !b); }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return ReferenceEquals(this, o); }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name; }

        /// <summary>Clones the original's object with its children and components into the scene.</summary>
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            GameObject source = original is Component ? ((Component)original).gameObject : (GameObject)original;
            var map = new Dictionary<Object, Object>();
            GameObject copy = source.CloneTree(null, map);
            foreach (var pair in map)
                if (pair.Key is Component) Serializer.Copy((Component)pair.Key, (Component)pair.Value, map);
            copy.name = source.name + "(Clone)";
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            foreach (GameObject o in copy.Tree()) foreach (Component c in o.components.ToList()) Host.Arrive(c);
            return map[original];
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            var found = Host.ActiveComponents().Where(type.IsInstanceOfType).ToList();
            System.Array result = System.Array.CreateInstance(type, found.Count);
            for (int i = 0; i < found.Count; i++) result.SetValue(found[i], i);
            return (Object[])result;
        }
    }

    public class GameObject : Object
    {
        public bool active = true;
        internal bool inScene;
        internal readonly List<Component> components = new List<Component>();
        public Transform transform { get; private set; }

        public GameObject(string name) : this(name, true) { }

        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            this.inScene = inScene;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            if (inScene) Host.scene.Add(this);
        }

        public bool activeInHierarchy { get { return active && (!transform.parent || transform.parent.gameObject.activeInHierarchy); } }

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            Serializer.Defaults(c);
            if (inScene) Host.Arrive(c);
            return c;
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component GetComponent(string type) { return components.FirstOrDefault(c => c.GetType().Name == type); }
        public Component GetComponent(Type type) { return components.FirstOrDefault(type.IsInstanceOfType); }
        public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }

        public Component[] GetComponentsInChildren(Type type)
        {
            return Tree().SelectMany(o => o.components).Where(type.IsInstanceOfType).ToArray();
        }

        /// <summary>
        /// Only whole names are compared, so a path such as "a/b" finds nothing here; Unity's
        /// GameObject.Find walks the hierarchy when the name contains '/'.
        /// </summary>
        public static GameObject Find(string name)
        {
            return Host.scene.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
        }

        /// <summary>Calls the method on the object's scripts; an IEnumerator result runs as a coroutine.</summary>
        public void SendMessage(string methodName, object value)
        {
            Host.Send(this, methodName, value);
        }

        internal IEnumerable<GameObject> Tree()
        {
            yield return this;
            foreach (Transform child in transform.children.ToList())
                foreach (GameObject o in child.gameObject.Tree()) yield return o;
        }

        internal GameObject CloneTree(Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(name, true);
            map[this] = copy;
            map[transform] = copy.transform;
            copy.transform.parent = parent;
            foreach (Component c in components.Where(c => !(c is Transform)))
            {
                var clone = (Component)Activator.CreateInstance(c.GetType());
                clone.gameObject = copy;
                copy.components.Add(clone);
                map[c] = clone;
            }
            foreach (Transform child in transform.children) child.gameObject.CloneTree(copy.transform, map);
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public bool active { get { return gameObject.active; } set { gameObject.active = value; } }
        public GUIText guiText { get { return GetComponent<GUIText>(); } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }
        public Animation animation { get { return GetComponent<Animation>(); } }
        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
        public Component GetComponent(string type) { return gameObject.GetComponent(type); }
        public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
        public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
        public Component[] GetComponentsInChildren(Type type) { return gameObject.GetComponentsInChildren(type); }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var c = new Coroutine { routine = routine, owner = this };
            Host.coroutines.Add(c);
            c.Advance();
            return c;
        }
    }

    public class Transform : Component, IEnumerable
    {
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        private Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Transform parent
        {
            get { return parentTransform; }
            // Only the child lists change, and localPosition and localRotation stay as they were,
            // so the world position and rotation follow the new parent; Unity's parent setter
            // keeps the world position and rotation instead.
            set
            {
                if (parentTransform) parentTransform.children.Remove(this);
                parentTransform = value;
                if (value) value.children.Add(this);
            }
        }

        public Transform root { get { return parent ? parent.root : this; } }

        public Vector3 position
        {
            get { return parent ? parent.position + parent.rotation * localPosition : localPosition; }
            set { localPosition = parent ? Quaternion.Inverse(parent.rotation) * (value - parent.position) : value; }
        }

        public Quaternion rotation
        {
            get { return parent ? parent.rotation * localRotation : localRotation; }
            set { localRotation = parent ? Quaternion.Inverse(parent.rotation) * value : value; }
        }

        public Vector3 forward { get { return rotation * Vector3.forward; } }
        /// <summary>
        /// Only direct children are searched, by exact name; Unity's Transform.Find also takes a
        /// path of names separated by '/'.
        /// </summary>
        public Transform Find(string name) { return children.FirstOrDefault(c => c.name == name); }
        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }
    }

    public class Camera : Behaviour
    {
        public float near = 0.3f;

        /// <summary>
        /// The first enabled camera among the active components is returned, whatever its tag;
        /// Unity's Camera.main returns only an enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main
        {
            get { return Host.ActiveComponents().OfType<Camera>().FirstOrDefault(c => c.enabled); }
        }
    }

    public class Material
    {
        public Color color = Color.white;
    }

    public class GUIText : Behaviour
    {
        public string text;
        public Material material = new Material();
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material = new Material();
    }

    public class TextMesh : Component
    {
        public string text;
    }

    public class AudioSource : Behaviour
    {
        public string clip;
        public float volume = 1;

        /// <summary>
        /// Writes a console line instead of playing sound, and clip is a string here where Unity
        /// uses an AudioClip.
        /// </summary>
        public void Play()
        {
            Console.WriteLine("[audio] " + name + " plays " + clip + " at volume " + volume.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }
    }

    public static class AudioListener
    {
        public static bool pause;
    }

    public class Animation : Behaviour
    {
        /// <summary>
        /// Always returns true after writing a console line, whereas Unity's Animation.Play returns
        /// false when the named animation cannot be played.
        /// </summary>
        public bool Play(string animation)
        {
            Console.WriteLine("[animation] " + name + " plays " + animation);
            return true;
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
    }

    public class Collider : Component { }

    public struct ContactPoint
    {
        public Vector3 normal;
    }

    public class Collision
    {
        public Vector3 relativeVelocity;
        public ContactPoint[] contacts = new ContactPoint[0];
    }

    public class Font : Object { }

    /// <summary>Unity's serialization: null public strings become "" and null public arrays empty arrays.</summary>
    internal static class Serializer
    {
        static IEnumerable<FieldInfo> Fields(Component c) { return c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance); }

        internal static void Defaults(Component c)
        {
            foreach (FieldInfo f in Fields(c))
            {
                if (f.GetValue(c) != null) continue;
                if (f.FieldType == typeof(string)) f.SetValue(c, "");
                else if (f.FieldType.IsArray) f.SetValue(c, System.Array.CreateInstance(f.FieldType.GetElementType(), 0));
            }
        }

        internal static void Copy(Component from, Component to, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in Fields(from)) f.SetValue(to, Remap(f.GetValue(from), map));
            Defaults(to);
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            Object copy;
            if (value is Object && map.TryGetValue((Object)value, out copy)) return copy;
            if (value is Material) return new Material { color = ((Material)value).color };
            var array = value as System.Array;
            if (array == null || !typeof(Object).IsAssignableFrom(array.GetType().GetElementType())) return value;
            var result = (System.Array)array.Clone();
            for (int i = 0; i < array.Length; i++) result.SetValue(Remap(array.GetValue(i), map), i);
            return result;
        }
    }
}
