// Stand-in for Unity's engine (UnityEngine), which can't be had here: the members that the game's
// scripts call, run as Unity runs them. Host.cs holds the host's part.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// A destroyed object equals null and is false, as in Unity; its own C# fields still read.
    /// </summary>
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

        public static implicit operator bool(Object o) { return !IsNull(o); }

        public static bool operator ==(Object a, Object b)
        {
            return IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public override bool Equals(object o) { return base.Equals(o); }

        public override int GetHashCode() { return base.GetHashCode(); }

        internal static GameObject Owner(Object o) { return o as GameObject ?? ((Component)o).gameObject; }

        public static Object Instantiate(Object original)
        {
            Transform root = Owner(original).transform;
            return Instantiate(original, root.position, root.rotation);
        }

        /// <summary>
        /// Copies the whole GameObject with its children, components and field values; references
        /// inside the copy point into the copy. The copy's Awake and OnEnable run at once.
        /// </summary>
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            List<GameObject> originals = Owner(original).transform.Hierarchy();
            var copies = new Dictionary<Object, Object>();
            foreach (GameObject go in originals)
            {
                copies[go] = (Object)go.MemberwiseClone();
                foreach (Component c in go.components)
                {
                    copies[c] = (Object)c.MemberwiseClone();
                }
            }
            foreach (Object copy in copies.Values)
            {
                for (Type t = copy.GetType(); t != typeof(Object); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        f.SetValue(copy, Remap(f.GetValue(copy), copies));
                    }
                }
            }
            GameObject clone = (GameObject)copies[originals[0]];
            clone.name += "(Clone)";
            clone.transform.parent = null;
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            List<GameObject> cloned = originals.Select(go => (GameObject)copies[go]).ToList();
            Host.objects.AddRange(cloned);
            foreach (GameObject go in cloned)
            {
                if (go.activeInHierarchy)
                {
                    Host.Enable(go);
                }
            }
            return copies[original];
        }

        static object Remap(object value, Dictionary<Object, Object> copies)
        {
            Object copy;
            if (value is Object && copies.TryGetValue((Object)value, out copy))
            {
                return copy;
            }
            IList list = value as IList;
            if (list == null)
            {
                return value;
            }
            IList result = value is Array ? (IList)((Array)value).Clone() : (IList)Activator.CreateInstance(value.GetType(), value);
            for (int i = 0; i < result.Count; i++)
            {
                result[i] = Remap(result[i], copies);
            }
            return result;
        }

        /// <summary>Destroys a GameObject with its children, at once or after t seconds.</summary>
        public static void Destroy(Object obj, float t = 0f)
        {
            if (t > 0f)
            {
                Host.After(t, null, delegate { Destroy(obj); });
                return;
            }
            // Only a GameObject can be destroyed here, and a component throws; Unity removes just
            // that component.
            GameObject target = (GameObject)obj;
            if (target.destroyed)
            {
                return;
            }
            // Destruction takes effect at once here; Unity destroys at the end of the frame.
            target.SetActive(false);
            foreach (GameObject go in target.transform.Hierarchy())
            {
                go.destroyed = true;
                go.components.ForEach(c => c.destroyed = true);
                Host.objects.Remove(go);
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            Owner(target).keep = true;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Host.objects.Where(go => go.activeInHierarchy).SelectMany(go => go.components).OfType<T>().ToArray();
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return FindObjectsOfType<T>().FirstOrDefault();
        }
    }

    public sealed class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool keep;
        /// <summary>
        /// Any string is accepted here; Unity throws when a tag is not defined in the project.
        /// </summary>
        public string tag = "Untagged";

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            this.activeSelf = true;
            this.transform = this.AddComponent<Transform>();
            Host.objects.Add(this);
        }

        public Transform transform { get; private set; }

        public bool activeSelf { get; private set; }

        public bool activeInHierarchy
        {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        /// <summary>Calls OnEnable or OnDisable on every object whose state in the hierarchy changes.</summary>
        public void SetActive(bool value)
        {
            if (activeSelf == value)
            {
                return;
            }
            List<GameObject> tree = transform.Hierarchy();
            bool[] was = tree.Select(go => go.activeInHierarchy).ToArray();
            activeSelf = value;
            if (Host.loading || !Host.objects.Contains(this))
            {
                return;
            }
            for (int i = 0; i < tree.Count; i++)
            {
                if (was[i] && !tree[i].activeInHierarchy)
                {
                    Host.Disable(tree[i]);
                }
                else if (!was[i] && tree[i].activeInHierarchy)
                {
                    Host.Enable(tree[i]);
                }
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        /// <summary>
        /// Adds the [RequireComponent] types first and gives every null public List field an empty
        /// list, as Unity's serializer does. At play time the new behaviour's Awake runs at once.
        /// </summary>
        Component AddComponent(Type type)
        {
            foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (!components.Any(required.type.IsInstanceOfType))
                {
                    AddComponent(required.type);
                }
            }
            Component component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>) && f.GetValue(component) == null)
                {
                    f.SetValue(component, Activator.CreateInstance(f.FieldType));
                }
            }
            components.Add(component);
            if (!Host.loading && Host.objects.Contains(this) && activeInHierarchy)
            {
                Host.Enable(this);
            }
            return component;
        }

        public T GetComponent<T>() where T : Component
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public void SendMessage(string methodName, object value = null)
        {
            foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToList())
            {
                Host.Send(behaviour, methodName, value);
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform { get { return gameObject.transform; } }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public string tag { get { return gameObject.tag; } }

        public Collider collider { get { return GetComponent<Collider>(); } }

        public T GetComponent<T>() where T : Component
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, onEnableCalled, started;

        /// <summary>Calls the named method, private ones too, after time seconds.</summary>
        public void Invoke(string methodName, float time)
        {
            Host.After(time, this, delegate { Host.Send(this, methodName, null); });
        }
    }

    /// <summary>Children move with their parent; rotation is only kept.</summary>
    public class Transform : Component
    {
        Vector3 localPosition;
        Transform parentTransform;
        List<Transform> children = new List<Transform>();
        public Quaternion rotation = Quaternion.identity;

        public Vector3 position
        {
            get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
            set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
        }

        /// <summary>Setting the parent keeps the world position, as in Unity.</summary>
        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                Vector3 world = position;
                if (parentTransform != null)
                {
                    parentTransform.children.Remove(this);
                }
                parentTransform = value;
                if (value != null)
                {
                    value.children.Add(this);
                }
                position = world;
            }
        }

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index) { return children[index]; }

        internal List<GameObject> Hierarchy()
        {
            var all = new List<GameObject> { gameObject };
            foreach (Transform child in children)
            {
                all.AddRange(child.Hierarchy());
            }
            return all;
        }
    }

    public class Collider : Component
    {
        /// <summary>
        /// A settable field here; in Unity bounds is read-only and computed by the physics engine.
        /// </summary>
        public Bounds bounds;
    }

    public class MeshCollider : Collider { }

    public class ParticleSystem : Component
    {
        public float duration;

        public bool isPlaying { get; private set; }

        /// <summary>
        /// isPlaying stays true from here on; in Unity it turns false once a non-looping system
        /// finishes.
        /// </summary>
        public void Play(bool withChildren) { isPlaying = true; }
    }

    public class AudioClip : Object
    {
        public float length;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float pitch = 1f;

        public bool isPlaying { get; private set; }

        /// <summary>
        /// isPlaying stays true here; in Unity it turns false when the clip ends.
        /// </summary>
        public void Play() { isPlaying = true; }
    }

    public class TextMesh : Component
    {
        public string text;
    }
}
