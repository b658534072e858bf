// Stand-in for the Unity engine: objects, the hierarchy and the components that the scripts use.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        // Clones the whole hierarchy and points references into it at the copies.
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            // Every instance field except [NonSerialized] ones is copied, private ones included,
            // and the clone is always active. The rotation argument is ignored. Unity copies only
            // serialized fields, keeps the original's active state and applies the rotation.
            var copies = new Dictionary<Object, Object>();
            GameObject clone = original.Copy(null, copies);
            clone.name += "(Clone)";
            clone.SetActive(true);
            clone.transform.position = position;
            foreach (var (from, to) in copies.Where(pair => pair.Key is Component && pair.Key is not Transform))
                for (Type type = from.GetType(); type != typeof(Component); type = type.BaseType)
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                                 .Where(f => !f.IsDefined(typeof(NonSerializedAttribute))))
                    {
                        object value = field.GetValue(from);
                        field.SetValue(to, value is Object o && copies.TryGetValue(o, out var copy) ? copy : value);
                    }
            return clone;
        }

        /// <summary>
        /// Destruction here is immediate and leaves anything but a GameObject alone. A destroyed
        /// object also never compares equal to null. Unity defers destruction to the end of the
        /// frame, destroys components too and makes destroyed objects equal null.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject gameObject)
            {
                gameObject.transform.parent = null;
                Engine.roots.Remove(gameObject);
                gameObject.Kill();
                Engine.EndTouches();
            }
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        internal bool destroyed;
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            Engine.roots.Add(this);
            AddComponent<Transform>();
        }

        public Transform transform => (Transform)components[0];
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            // No OnEnable or OnDisable is called here, unlike Unity.
            activeSelf = value;
            Engine.EndTouches();
        }

        public bool CompareTag(string tag) => this.tag == tag;

        public static GameObject FindWithTag(string tag) => Engine.Objects().FirstOrDefault(o => o.tag == tag && o.activeInHierarchy);

        public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// Inactive children are searched too here, unlike Unity's default.
        /// </summary>
        public T GetComponentInChildren<T>() where T : Component =>
            GetComponent<T>() ?? transform.children.Select(c => c.gameObject.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);

        public T GetComponentInParent<T>() where T : Component => GetComponent<T>() ?? transform.parent?.gameObject.GetComponentInParent<T>();

        // (host)
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        internal GameObject Copy(Transform parent, Dictionary<Object, Object> copies)
        {
            var copy = new GameObject(name) { tag = tag, activeSelf = activeSelf };
            copy.transform.parent = parent;
            copy.transform.localPosition = transform.localPosition;
            copy.transform.localScale = transform.localScale;
            copy.transform.eulerAngles = transform.eulerAngles;
            copies[this] = copy;
            copies[transform] = copy.transform;
            foreach (Component component in components.Skip(1)) copies[component] = copy.AddComponent(component.GetType());
            foreach (Transform child in transform.children) child.gameObject.Copy(copy.transform, copies);
            return copy;
        }

        internal void Kill()
        {
            destroyed = true;
            foreach (Transform child in transform.children) child.gameObject.Kill();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;

        public Transform transform => gameObject.transform;

        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();

        public bool CompareTag(string tag) => gameObject.CompareTag(tag);
    }

    // Position goes through the parents: parent position + parent scale x local position.
    public class Transform : Component
    {
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition, localScale = new Vector3(1, 1, 1), eulerAngles;

        public Transform parent
        {
            get => parentTransform;
            set
            {
                // Setting parent keeps localPosition here, so the world position moves. Unity's
                // parent setter keeps the world position instead.
                if (parentTransform == null) Engine.roots.Remove(gameObject); else parentTransform.children.Remove(this);
                parentTransform = value;
                if (value == null) Engine.roots.Add(gameObject); else value.children.Add(this);
            }
        }

        public Transform root => parent == null ? this : parent.root;

        Vector3 scale => parent == null ? localScale : Times(parent.scale, localScale);

        public Vector3 position
        {
            // The parent's rotation is ignored here, unlike Unity.
            get => parent == null ? localPosition : parent.position + Times(parent.scale, localPosition);
            set => localPosition = parent == null ? value : Over(value - parent.position, parent.scale);
        }

        static Vector3 Times(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        static Vector3 Over(Vector3 a, Vector3 b) => new Vector3(a.x / b.x, a.y / b.y, a.z / b.z);

        /// <summary>
        /// Angles are added and taken mod 360, so they can turn negative, unlike Unity's
        /// eulerAngles, which lie from 0 to 360.
        /// </summary>
        public void Rotate(float x, float y, float z) => eulerAngles = new Vector3((eulerAngles.x + x) % 360, (eulerAngles.y + y) % 360, (eulerAngles.z + z) % 360);

        public void Rotate(Vector3 eulers) => Rotate(eulers.x, eulers.y, eulers.z);
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        public void StartCoroutine(IEnumerator routine) => Engine.Run(this, routine);

        public void Invoke(string methodName, float time) => StartCoroutine(Later(methodName, time));

        IEnumerator Later(string methodName, float time)
        {
            yield return new WaitForSeconds(time);
            Engine.Call(this, methodName);
        }
    }

    // A trigger plays the attack clip, which shows one object (the hit box) for clipLength seconds.
    public class Animator : Behaviour
    {
        public GameObject clip; // (host)
        public float clipLength; // (host)
        [NonSerialized] readonly Dictionary<string, bool> values = new Dictionary<string, bool>();
        [NonSerialized] bool playing;

        public void SetBool(string name, bool value) => values[name] = value;

        public bool GetBool(string name) => values.TryGetValue(name, out bool value) && value;

        public void SetTrigger(string name)
        {
            values[name] = true;
            if (enabled && !playing && clip != null) Engine.Run(this, Play());
        }

        IEnumerator Play()
        {
            playing = true;
            clip.SetActive(true);
            yield return new WaitForSeconds(clipLength);
            clip.SetActive(false);
            playing = false;
        }
    }

    public class Camera : Behaviour
    {
        public static Camera main => GameObject.FindWithTag("MainCamera")?.GetComponent<Camera>();
    }

    public class Canvas : Behaviour { }

    public class Renderer : Behaviour { }

    public class SpriteRenderer : Renderer { }

    // A box of size at its object's position.
    public class Collider2D : Behaviour
    {
        public Vector2 size = new Vector2(1, 1); // (host)
    }

    public class CapsuleCollider2D : Collider2D { }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public bool simulated = true;

        // An impulse on a mass of 1, the one mode the scripts use.
        public void AddForce(Vector2 force, ForceMode2D mode) => velocity = new Vector2(velocity.x + force.x, velocity.y + force.y);
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public float fillAmount = 1;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Engine.pending = sceneName;

        public static Scene GetActiveScene() => new Scene { name = Engine.scene };
    }
}
