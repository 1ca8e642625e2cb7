// Stand-in for Unity's object model (UnityEngine): Object, GameObject, Component, Transform, Behaviour, MonoBehaviour.
// Written from Unity's documented behaviour, with only the members the scripts and a host call.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        static bool Alive(Object o) => o is not null && !o.destroyed;

        /// <summary>A destroyed object equals null and is false, as in Unity.</summary>
        public static implicit operator bool(Object o) => Alive(o);
        public static bool operator ==(Object a, Object b) => Alive(a) ? ReferenceEquals(a, b) : !Alive(b);
        public static bool operator !=(Object a, Object b) => !(a == b);

        public static T FindObjectOfType<T>() where T : Object =>
            GameObject.all.Where(go => go.activeInHierarchy).SelectMany(go => go.components).OfType<T>().FirstOrDefault();

        /// <summary>Copies the object and its components; the copy wakes at once when active.</summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var copy = new GameObject(original.name + "(Clone)") { tag = original.tag };
            copy.SetActive(false);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            copy.transform.localScale = original.transform.localScale;
            // Children of the original are not copied in this stub, unlike Unity, which clones the
            // whole hierarchy below the object.
            foreach (var component in original.components.Where(c => c is not Transform))
            {
                // MemberwiseClone copies every field, private and non-serialized ones too, and the
                // copy shares reference-type values with the original; Unity copies only
                // serialized fields, and references into the cloned hierarchy point into the copy.
                var clone = (Component)component.MemberwiseClone();
                clone.gameObject = copy;
                if (clone is Behaviour b) b.awoken = b.started = false;
                copy.components.Add(clone);
            }
            copy.SetActive(original.activeSelf);
            return copy;
        }

        /// <summary>Sends OnDisable and OnDestroy, then removes the object (with its children) from the scene.</summary>
        public static void Destroy(Object obj)
        {
            // The object is destroyed at once in this stub, unlike Unity, which removes it only at
            // the end of the current frame.
            if (!Alive(obj)) return;
            if (obj is GameObject go)
            {
                foreach (var child in go.transform.children.ToArray()) Destroy(child.gameObject);
                foreach (var component in go.components.ToArray()) Destroy(component);
                go.transform.SetParent(null);
                GameObject.all.Remove(go);
            }
            else if (obj is Component component)
            {
                if (component is Behaviour b)
                {
                    if (b.enabled && b.gameObject.activeInHierarchy) Host.Send(b, "OnDisable");
                    if (b.awoken) Host.Send(b, "OnDestroy");
                }
                component.gameObject.components.Remove(component);
            }
            obj.destroyed = true;
        }
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> all = new();
        internal readonly List<Component> components = new();
        bool active = true;

        public readonly Transform transform;
        public string tag = "Untagged";

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            all.Add(this);
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && !destroyed && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>Adds a component with its serialized fields filled as a scene load fills them; on an active object it wakes at once.</summary>
        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            Host.Deserialize(component);
            components.Add(component);
            if (activeInHierarchy && component is Behaviour b) b.HierarchyChanged(true);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public bool TryGetComponent<T>(out T component)
        {
            component = GetComponent<T>();
            return component != null;
        }

        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            active = value;
            if (was != activeInHierarchy) HierarchyChanged(!was);
        }

        internal void HierarchyChanged(bool on)
        {
            foreach (var b in components.OfType<Behaviour>().ToArray()) b.HierarchyChanged(on);
            foreach (var child in transform.children.ToArray())
                if (child.gameObject.activeSelf) child.gameObject.HierarchyChanged(on);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public bool TryGetComponent<T>(out T component) => gameObject.TryGetComponent(out component);
    }

    public class Transform : Component
    {
        internal Transform parent;
        internal readonly List<Transform> children = new();

        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Vector3 position
        {
            get => parent is null ? localPosition : parent.TransformPoint(localPosition);
            set => localPosition = parent is null ? value : parent.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parent is null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent is null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        internal Vector3 lossyScale => parent is null ? localScale : Vector3.Scale(parent.lossyScale, localScale);

        public Vector3 forward => rotation * Vector3.forward;

        internal Vector3 TransformPoint(Vector3 point) => position + rotation * Vector3.Scale(lossyScale, point);

        Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 local = Quaternion.Inverse(rotation) * (point - position), scale = lossyScale;
            return new(local.x / scale.x, local.y / scale.y, local.z / scale.z);
        }

        public Vector3 TransformDirection(Vector3 direction) => rotation * direction;

        /// <summary>Keeps the world position and rotation; the new parent's active state applies.</summary>
        public void SetParent(Transform newParent)
        {
            bool was = gameObject.activeInHierarchy;
            Vector3 p = position;
            Quaternion r = rotation;
            parent?.children.Remove(this);
            parent = newParent;
            parent?.children.Add(this);
            position = p;
            rotation = r;
            if (was != gameObject.activeInHierarchy) gameObject.HierarchyChanged(!was);
        }

        public void LookAt(Vector3 worldPosition, Vector3 worldUp) => rotation = Quaternion.LookRotation(worldPosition - position, worldUp);
        public void LookAt(Vector3 worldPosition) => LookAt(worldPosition, Vector3.up);

        /// <summary>Turns about an axis of the object's own space.</summary>
        public void Rotate(Vector3 axis, float angle) => localRotation = localRotation * Quaternion.AngleAxis(angle, axis);
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;
        internal bool awoken, started;

        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (gameObject.activeInHierarchy) Host.Send(this, value ? "OnEnable" : "OnDisable");
            }
        }

        internal void HierarchyChanged(bool on)
        {
            if (on && !awoken)
            {
                awoken = true;
                Host.Send(this, "Awake");
            }
            if (enabled && !destroyed) Host.Send(this, on ? "OnEnable" : "OnDisable");
        }
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>Runs the routine to its first yield at once, then on from the frame loop.</summary>
        public Coroutine StartCoroutine(IEnumerator routine) => Host.StartCoroutine(this, routine);

        public void StopCoroutine(Coroutine routine) => routine.stopped = true;

        /// <summary>Calls the method by name once time seconds have passed.</summary>
        public void Invoke(string methodName, float time) => Host.invokes.Add((this, methodName, Time.time + time));
    }

    public sealed class Coroutine
    {
        internal IEnumerator routine;
        internal MonoBehaviour owner;
        internal float resumeAt;
        internal int frame;
        internal bool stopped;
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }
}
