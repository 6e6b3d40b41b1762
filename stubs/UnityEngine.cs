// Stand-in for the Unity engine, which no registry serves: only the members that the game's scripts
// call, working for real, and Engine.Step, the frame loop that a host steps in place of the player.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public record struct Vector3(float x, float y, float z);

    public record struct Quaternion(float x, float y, float z, float w)
    {
        public static Quaternion identity => new Quaternion(0f, 0f, 0f, 1f);
    }

    public record struct Color(float r, float g, float b, float a)
    {
        public static Color red => new Color(1f, 0f, 0f, 1f);
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    public class Object
    {
        internal static readonly List<GameObject> s_destroyQueue = new List<GameObject>();
        internal bool m_destroyed;

        // Clones a game object with its children and components.
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            // Only a game object can be cloned here: a component passed as original gives null
            // from the cast and then fails. Unity instead clones the component's whole game object
            // and returns the matching component.
            GameObject clone = (original as GameObject).Clone(null);
            clone.transform.position = position;
            clone.transform.localRotation = rotation;
            return clone as T;
        }

        // Done at the end of the frame; the game's scripts destroy only game objects.
        public static void Destroy(Object obj) { s_destroyQueue.Add((GameObject)obj); }

        // No scene is ever unloaded here.
        public static void DontDestroyOnLoad(Object target) { }

        // As in Unity, a destroyed object equals null.
        public static bool operator ==(Object a, Object b) { return ReferenceEquals(a, b) || (a is null || a.m_destroyed) && (b is null || b.m_destroyed); }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object other) { return base.Equals(other); }
        public override int GetHashCode() { return base.GetHashCode(); }
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> s_scene = new List<GameObject>();
        internal readonly List<Component> m_components = new List<Component>();
        bool m_active = true;

        public string name;
        public Transform transform { get; }
        public GameObject gameObject { get { return this; } }
        public bool activeInHierarchy { get { return m_active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            m_components.Add(transform);
            s_scene.Add(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            m_components.Add(component);
            Wake();
            return component;
        }

        public T GetComponent<T>() { return m_components.OfType<T>().FirstOrDefault(); }

        // Itself first, then its children.
        public T GetComponentInChildren<T>()
        {
            // Inactive objects are searched too, so an inactive prefab still yields its component.
            // Unity's GetComponentInChildren without includeInactive returns only components on
            // active objects.
            T found = GetComponent<T>();
            foreach (Transform child in transform.children)
            {
                if (found == null) found = child.gameObject.GetComponentInChildren<T>();
            }
            return found;
        }

        public void SetActive(bool value)
        {
            m_active = value;
            Wake();
        }

        // Awake runs once on each behaviour, when it first becomes active.
        void Wake()
        {
            if (!activeInHierarchy) return;
            foreach (MonoBehaviour behaviour in m_components.OfType<MonoBehaviour>().Where(b => !b.m_awoken).ToArray())
            {
                behaviour.m_awoken = true;
                behaviour.Send("Awake");
            }
            foreach (Transform child in transform.children) child.gameObject.Wake();
        }

        internal GameObject Clone(Transform parent)
        {
            GameObject clone = new GameObject(name) { m_active = m_active };
            clone.transform.SetParent(parent);
            clone.transform.position = transform.position;
            clone.transform.localRotation = transform.localRotation;
            clone.transform.localScale = transform.localScale;
            foreach (Component component in m_components.Where(c => c != transform))
            {
                Component copy = component.Copy();
                copy.gameObject = clone;
                clone.m_components.Add(copy);
            }
            foreach (Transform child in transform.children) child.gameObject.Clone(clone.transform);
            clone.Wake();
            return clone;
        }

        internal void Remove()
        {
            m_destroyed = true;
            foreach (Component component in m_components) component.m_destroyed = true;
            foreach (Transform child in transform.children) child.gameObject.Remove();
            s_scene.Remove(this);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }

        internal Component Copy()
        {
            // MemberwiseClone copies every field, private ones included, and reference fields such
            // as lists stay shared with the original. Unity's Instantiate copies only serialized
            // fields.
            Component copy = (Component)MemberwiseClone();
            if (copy is MonoBehaviour behaviour) behaviour.m_awoken = behaviour.m_started = false;
            return copy;
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        /// <summary>
        /// Position is kept per transform and does not follow the parent, so moving a canvas leaves
        /// its children's positions as they were. In Unity, a child's world position moves with its
        /// parent.
        /// </summary>
        public Vector3 position;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = new Vector3(1f, 1f, 1f);
        public Transform parent { get; private set; }

        public void SetParent(Transform parent)
        {
            this.parent?.children.Remove(this);
            this.parent = parent;
            parent?.children.Add(this);
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_awoken, m_started;

        // Calls a message such as Update by name, private or public, as Unity does.
        internal void Send(string message)
        {
            GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, null);
        }
    }

    public class AudioSource : Behaviour
    {
        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = true; }
        public void Pause() { isPlaying = false; }
        public void UnPause() { isPlaying = true; }
    }

    // The frame loop: Start before a behaviour's first Update, Update once a frame on each active,
    // enabled behaviour, then the deferred destroys. The host calls Step once a frame.
    public static class Engine
    {
        public static void Step(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            foreach (GameObject gameObject in GameObject.s_scene.ToArray())
            {
                foreach (MonoBehaviour behaviour in gameObject.m_components.OfType<MonoBehaviour>().ToArray())
                {
                    if (!gameObject.activeInHierarchy || !behaviour.enabled) continue;
                    if (!behaviour.m_started)
                    {
                        behaviour.m_started = true;
                        behaviour.Send("Start");
                    }
                    behaviour.Send("Update");
                }
            }
            foreach (GameObject destroyed in Object.s_destroyQueue.ToArray()) destroyed.Remove();
            Object.s_destroyQueue.Clear();
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text;
        public Color color = new Color(1f, 1f, 1f, 1f);
    }
}
