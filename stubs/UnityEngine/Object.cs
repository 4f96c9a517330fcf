// Stand-in for the Unity engine's object model (Object, GameObject, Component, Behaviour, MonoBehaviour,
// Transform): plain objects in an in-memory scene; no rendering/physics engine.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        string mName;
        internal bool destroyed;

        public virtual string name { get { return mName; } set { mName = value; } }

        public static void Destroy(Object obj)
        {
            if (obj != null) Engine.toDestroy.Add(obj);
        }

        public static void DontDestroyOnLoad(Object obj)
        {
            // Marks the top root of the hierarchy even when a child is passed, unlike Unity, which
            // keeps only root objects across loads and warns for a child.
            GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
            if (go == null) return;
            Transform t = go.transform;
            while (t.parent != null) t = t.parent;
            t.gameObject.keepOnLoad = true;
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            GameObject go = Engine.Build(original);
            go.name = original.name + "(Clone)";
            go.transform.localPosition = position;
            go.transform.localRotation = rotation;
            Engine.Activate(go);
            return go;
        }

        public static Object Instantiate(Object original)
        {
            GameObject go = Engine.Build(original);
            go.name = original.name + "(Clone)";
            Engine.Activate(go);
            return go;
        }

        // A destroyed object compares equal to null, as in Unity.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return o != null; }
        public override bool Equals(object o) { return ReferenceEquals(this, o); }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool sceneRoot, keepOnLoad;
        internal Func<GameObject> build;
        bool mActive = true;

        public Transform transform { get; private set; }
        public GameObject gameObject { get { return this; } }

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            transform.gameObject = this;
            components.Add(transform);
        }

        // A prefab: never in the scene; Instantiate and NGUITools.AddChild call build for a fresh hierarchy.
        public static GameObject Prefab(string name, Func<GameObject> build)
        {
            GameObject go = new GameObject(name);
            go.build = build;
            return go;
        }

        public bool activeSelf { get { return mActive; } }

        public bool activeInHierarchy
        {
            get
            {
                if (destroyed || !mActive) return false;
                Transform p = transform.parent;
                return p is null ? sceneRoot : p.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (mActive == value) return;
            mActive = value;
            Engine.Sync(this);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        internal Component AddComponent(Type type)
        {
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(rc.type) is null) AddComponent(rc.type);
            Component c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour mb) Engine.SyncOne(mb);
            return c;
        }

        Component GetComponent(Type type)
        {
            foreach (Component c in components) if (type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components) if (c is T t) return t;
            return default(T);
        }

        // Active objects in the scene only.
        public static GameObject Find(string name)
        {
            // Compares the whole name only; Unity's GameObject.Find also reads a name containing
            // '/' as a path through the hierarchy.
            foreach (Transform t in Engine.Active<Transform>()) if (t.gameObject.name == name) return t.gameObject;
            return null;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
    }

    public class Behaviour : Component
    {
        bool mEnabled = true;

        public bool enabled
        {
            get { return mEnabled; }
            set
            {
                if (mEnabled == value) return;
                mEnabled = value;
                if (this is MonoBehaviour mb) Engine.SyncOne(mb);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, live;

        public Camera camera { get { return GetComponent<Camera>(); } }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (destroyed || !gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine { owner = this, routine = routine };
            Engine.coroutines.Add(c);
            Engine.Advance(c);
            return c;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null) Engine.Stop(routine);
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Engine.invokes.Add(new Engine.Invocation { owner = this, method = methodName, next = Time.time + time, repeat = repeatRate });
        }

        public void CancelInvoke(string methodName)
        {
            Engine.invokes.RemoveAll(i => i.owner == this && i.method == methodName);
        }
    }

    public class Transform : Component
    {
        Transform mParent;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        /// <summary>
        /// Adds the parent's position only, ignoring its rotation and scale, whereas Unity's
        /// position applies the parent's full transform.
        /// </summary>
        public Vector3 position
        {
            get { return mParent is null ? localPosition : mParent.position + localPosition; }
            set { localPosition = mParent is null ? value : value - mParent.position; }
        }

        public Quaternion rotation
        {
            get { return mParent is null ? localRotation : mParent.rotation * localRotation; }
            set { localRotation = mParent is null ? value : Quaternion.Inverse(mParent.rotation) * value; }
        }

        // Reparenting keeps the local values. An object put under one in the scene joins the scene.
        public Transform parent { get { return mParent; } set { SetParent(value); } }

        /// <summary>
        /// Unity's SetParent and parent setter keep the world position by default; this stub keeps
        /// the local values instead, so the world position moves with the new parent.
        /// </summary>
        public void SetParent(Transform newParent)
        {
            GameObject go = gameObject;
            bool inScene = Root().sceneRoot;
            for (Transform p = newParent; !(p is null); p = p.mParent)
                if (ReferenceEquals(p, this)) throw new InvalidOperationException("Cannot parent a transform under itself.");
            Detach();
            mParent = newParent;
            if (newParent is null)
            {
                go.sceneRoot = inScene;
                if (inScene) Engine.roots.Add(go);
            }
            else newParent.children.Add(this);
            Engine.Sync(go);
        }

        internal void Detach()
        {
            if (!(mParent is null)) mParent.children.Remove(this);
            else if (gameObject.sceneRoot) Engine.roots.Remove(gameObject);
            mParent = null;
            gameObject.sceneRoot = false;
        }

        GameObject Root()
        {
            Transform t = this;
            while (!(t.mParent is null)) t = t.mParent;
            return t.gameObject;
        }

        public Transform GetChild(int index) { return children[index]; }
        public int childCount { get { return children.Count; } }
        public void Rotate(Vector3 eulerAngles) { localRotation = localRotation * Quaternion.Euler(eulerAngles); }
        public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }
    }
}
