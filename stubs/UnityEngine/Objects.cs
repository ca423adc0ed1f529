/*
 * Stand-in for the Unity engine's scene objects: Object, GameObject, Component, Transform,
 * Behaviour, MonoBehaviour and the plain components the scripts use. Instantiate copies a
 * GameObject tree and points references inside the copy at the copy's own parts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }

        public static GameObject Instantiate(GameObject original, Transform parent)
        {
            GameObject copy = Copy(original);
            copy.transform.SetParent(parent, false);
            Engine.Wake(copy);
            return copy;
        }

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject copy = Copy(original);
            copy.transform.SetParent(null, false);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            Engine.Wake(copy);
            return copy;
        }

        // Only active objects of the live scene are found, as in Unity.
        public static T FindObjectOfType<T>() where T : Object
        {
            return Engine.Live<T>().FirstOrDefault();
        }

        static GameObject Copy(GameObject original)
        {
            Dictionary<object, object> map = new Dictionary<object, object>();
            List<Component> made = new List<Component>();
            GameObject copy = CopyTree(original, map, made);
            copy.name = original.name + "(Clone)";
            foreach (Component c in made)
            {
                for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        object v = f.GetValue(c);
                        if (v is Object && map.TryGetValue(v, out object mine))
                            f.SetValue(c, mine);
                    }
                }
            }
            return copy;
        }

        static GameObject CopyTree(GameObject src, Dictionary<object, object> map, List<Component> made)
        {
            GameObject go = new GameObject(src.name, false);
            go.tag = src.tag;
            go.activeSelf = src.activeSelf;
            go.transform.localPosition = src.transform.localPosition;
            go.transform.rotation = src.transform.rotation;
            go.transform.localScale = src.transform.localScale;
            map[src] = go;
            map[src.transform] = go.transform;
            foreach (Component c in src.components.Where(c => !(c is Transform)))
            {
                Component k = c.CopyOnto(go);
                map[c] = k;
                made.Add(k);
            }
            foreach (Transform child in src.transform.children)
                CopyTree(child.gameObject, map, made).transform.SetParent(go.transform, false);
            return go;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool inScene;
        public string tag = "Untagged";
        public bool activeSelf { get; internal set; } = true;
        public Transform transform { get; }

        // A new object is a root of the live scene; Engine.Prefab takes one out of it.
        public GameObject(string name) : this(name, true) { }

        internal GameObject(string name, bool root)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            if (root)
                Engine.AddRoot(this);
        }

        public bool activeInHierarchy
        {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        internal bool live
        {
            get
            {
                Transform t = transform;
                while (t.parent != null)
                    t = t.parent;
                return t.gameObject.inScene;
            }
        }

        /// <summary>
        /// This stub only adds the component, while Unity also runs Awake and OnEnable at once when
        /// a MonoBehaviour is added to an active object.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T();
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            activeSelf = value;
            if (value && !was)
                Engine.Wake(this);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        /// <summary>
        /// This stub includes components on inactive objects, while Unity's overload without
        /// includeInactive skips them.
        /// </summary>
        public T[] GetComponentsInChildren<T>()
        {
            List<T> found = new List<T>(gameObject.components.OfType<T>());
            foreach (Transform child in transform.children)
                found.AddRange(child.GetComponentsInChildren<T>());
            return found.ToArray();
        }

        internal Component CopyOnto(GameObject go)
        {
            // MemberwiseClone copies every field, private ones too, and shares lists with the
            // original, while Unity copies only serialized fields and gives the copy its own
            // lists.
            Component c = (Component)MemberwiseClone();
            c.gameObject = go;
            go.components.Add(c);
            c.Copied();
            return c;
        }

        internal virtual void Copied() { }
    }

    // World position is the parent's position plus the local one; rotation and scale take no part.
    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        public Transform parent { get; private set; }
        public Vector3 localPosition;
        public Quaternion rotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Vector3 position
        {
            get { return parent == null ? localPosition : parent.position + localPosition; }
            set { localPosition = parent == null ? value : value - parent.position; }
        }

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index) { return children[index]; }

        /// <summary>
        /// This stub moves the object along its parent's axes, while Unity's default Space.Self
        /// moves it along the object's own rotated axes.
        /// </summary>
        public void Translate(float x, float y, float z)
        {
            localPosition += new Vector3(x, y, z);
        }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 world = position;
            if (parent != null)
                parent.children.Remove(this);
            else
                Engine.RemoveRoot(gameObject);
            parent = p;
            if (p != null)
                p.children.Add(this);
            else
                Engine.AddRoot(gameObject);
            if (worldPositionStays)
                position = world;
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        internal override void Copied()
        {
            awoken = started = false;
        }

        public void StartCoroutine(IEnumerator routine)
        {
            Engine.StartRoutine(this, routine);
        }
    }

    public class Material : Object
    {
        public Color color = Color.white;
    }

    public class Renderer : Component
    {
        public Material material = new Material();

        // Each copied renderer gets its own material.
        internal override void Copied()
        {
            material = new Material { name = material.name, color = material.color };
        }
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
    }

    public class Sprite : Object { }

    public class AudioClip : Object { }

    public class Camera : Behaviour
    {
        public Color backgroundColor;
    }

    // Keeps the state or trigger named last.
    public class Animator : Behaviour
    {
        public string state;

        /// <summary>
        /// This stub ignores layer and normalizedTime, while Unity uses both.
        /// </summary>
        public void Play(string stateName, int layer, float normalizedTime) { state = stateName; }

        public void SetTrigger(string name) { state = name; }
    }

    public class Rigidbody : Component
    {
        public bool useGravity = true;
        public Vector3 velocity;
    }

    // An axis-aligned box of the given size, centred on its object.
    public class Collider : Component
    {
        public Vector3 size = Vector3.one;
    }

    public class AudioSource : Behaviour
    {
        public float pitch = 1f;

        /// <summary>
        /// This stub writes the clip's name to the console instead of playing the clip.
        /// </summary>
        public void PlayOneShot(AudioClip clip)
        {
            Console.WriteLine("Sound: " + clip.name);
        }
    }
}
