// Stand-in for the Unity engine's object model (not the engine): named GameObjects in a
// parent/child tree with their components, as the project's code uses them.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Keeps every live GameObject in one list and each one's components, its Transform first, in
    /// another. Destroy removes children, then components, then marks the object destroyed so that
    /// == null holds for it. Activation and AddComponent call PlayerLoop to send Awake, Invoke only
    /// queues a call for PlayerLoop.RunFrame, and StartCoroutine runs a coroutine's first step at
    /// once, leaving later steps to RunFrame.
    /// </summary>
    public class Object
    {
        string mName;
        internal bool destroyed;

        public virtual string name { get { return mName; } set { mName = value; } }

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = (object)x == null || x.destroyed;
            bool yNull = (object)y == null || y.destroyed;
            if (xNull || yNull) return xNull && yNull;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) { return !(x == y); }

        public static implicit operator bool(Object o) { return !(o == null); }

        public override bool Equals(object other) { return this == other as Object; }

        public override int GetHashCode() { return base.GetHashCode(); }

        public static void DestroyImmediate(Object obj)
        {
            if (obj == null) return;
            GameObject go = obj as GameObject;
            if (go != null) go.Destroy();
            else ((Component)obj).Destroy();
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? ((Component)target).gameObject;
            go.transform.root.gameObject.keepOnLoad = true;
        }
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        internal bool keepOnLoad;
        bool active = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            transform.Attach(this);
            components.Add(transform);
            all.Add(this);
        }

        public Transform transform { get; private set; }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy
        {
            get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            active = value;
            // Activation only ever sends Awake, whereas Unity would also send OnEnable here and
            // OnDisable when deactivating.
            if (activeInHierarchy) PlayerLoop.Awaken(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.Attach(this);
            components.Add(component);
            if (activeInHierarchy) PlayerLoop.Awaken(this);
            return component;
        }

        public T GetComponent<T>() where T : class
        {
            foreach (Component c in components)
            {
                T t = c as T;
                if (t != null && !c.destroyed) return t;
            }
            return null;
        }

        /// <summary>The first active object of that name, as Unity finds it.</summary>
        public static GameObject Find(string name)
        {
            foreach (GameObject go in all.ToArray())
            {
                if (go.name == name && go.activeInHierarchy) return go;
            }
            return null;
        }

        internal void Destroy()
        {
            if (destroyed) return;
            foreach (Transform child in transform.children.ToArray()) child.gameObject.Destroy();
            foreach (Component c in components.ToArray()) c.Destroy();
            destroyed = true;
            transform.parent = null;
            all.Remove(this);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; private set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        internal void Attach(GameObject go) { gameObject = go; }

        public T GetComponent<T>() where T : class { return gameObject.GetComponent<T>(); }

        internal virtual void Destroy()
        {
            if (destroyed) return;
            MonoBehaviour behaviour = this as MonoBehaviour;
            if (behaviour != null && behaviour.awoken) PlayerLoop.Send(behaviour, "OnDestroy");
            destroyed = true;
            gameObject.components.Remove(this);
        }
    }

    /// <summary>Translation only: position is the parents' local positions added up.</summary>
    public class Transform : Component
    {
        Transform mParent;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition;

        public Transform parent
        {
            get { return mParent; }
            set
            {
                if (mParent != null) mParent.children.Remove(this);
                // The local position is kept, so the world position shifts with the new parent,
                // whereas Unity's parent setter keeps the world position.
                mParent = value;
                if (value != null) value.children.Add(this);
            }
        }

        public Transform root { get { return mParent == null ? this : mParent.root; } }
        public int childCount { get { return children.Count; } }

        public Vector3 position
        {
            get { return mParent == null ? localPosition : mParent.position + localPosition; }
            set { localPosition = mParent == null ? value : value - mParent.position; }
        }

        public Transform GetChild(int index) { return children[index]; }

        public Vector3 InverseTransformPoint(Vector3 point) { return point - position; }

        /// <summary>Finds a descendant by a path of names such as "Panel/MessageBox".</summary>
        public Transform FindChild(string path)
        {
            Transform current = this;
            foreach (string part in path.Split('/'))
            {
                current = current.children.Find(c => c.gameObject.name == part);
                if (current == null) return null;
            }
            return current;
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken;
        internal bool started;

        public Coroutine StartCoroutine(System.Collections.IEnumerator routine)
        {
            return PlayerLoop.StartCoroutine(this, routine, null);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            return PlayerLoop.StartCoroutine(this, (System.Collections.IEnumerator)PlayerLoop.Send(this, methodName), methodName);
        }

        public void StopCoroutine(System.Collections.IEnumerator routine)
        {
            PlayerLoop.StopCoroutines(c => c.owner == this && ReferenceEquals(c.routine, routine));
        }

        public void StopCoroutine(string methodName)
        {
            PlayerLoop.StopCoroutines(c => c.owner == this && c.methodName == methodName);
        }

        public void Invoke(string methodName, float time)
        {
            PlayerLoop.invokes.Add(new PlayerLoop.Invocation { owner = this, methodName = methodName, time = Time.time + time });
        }

        public static void print(object message) { Debug.Log(message); }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal System.Collections.IEnumerator routine;
        internal string methodName;
        internal Coroutine waitingFor;
        internal int resumeFrame;
        internal bool done;
        internal bool failed;
    }

    /// <summary>
    /// PlayerLoop treats a yielded WaitForEndOfFrame like any other value and resumes the coroutine
    /// in the next frame, whereas Unity resumes it at the end of the current frame.
    /// </summary>
    public sealed class WaitForEndOfFrame
    {
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float timeScale = 1f;
    }
}
