// Stand-in for Unity's GameObject (the Unity engine can't be had here): components, activation with Unity's lifecycle
// (Awake, OnEnable, OnDisable), SendMessage as Unity does it, and Find over the active objects of the scene.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum SendMessageOptions
    {
        RequireReceiver,
        DontRequireReceiver
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> mComponents = new List<Component>();
        internal bool mActiveSelf = true;
        internal bool mIsAsset;
        internal bool mDontDestroyOnLoad;
        readonly Transform mTransform;

        /// <summary>
        /// Any string is accepted here, unlike Unity, where setting a tag that is not defined in
        /// the project throws.
        /// </summary>
        public string tag = "Untagged";

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            mTransform = new Transform();
            mTransform.mGameObject = this;
            mComponents.Add(mTransform);
            Engine.sObjects.Add(this);
        }

        public Transform transform
        {
            get { return mTransform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return mActiveSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (mDestroyed || mIsAsset || !mActiveSelf)
                {
                    return false;
                }
                return mTransform.mParent == null || mTransform.mParent.gameObject.activeInHierarchy;
            }
        }

        // The old shortcut: reads as activeInHierarchy, writes as SetActive.
        public bool active
        {
            get { return activeInHierarchy; }
            set { SetActive(value); }
        }

        public void SetActive(bool value)
        {
            if (mActiveSelf == value)
            {
                return;
            }
            mActiveSelf = value;
            Engine.Refresh(this);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(required.m_Type0) == null)
                {
                    AddComponent(required.m_Type0);
                }
            }
            Component c = (Component)Activator.CreateInstance(type, true);
            c.mGameObject = this;
            mComponents.Add(c);
            Engine.RefreshComponent(c);
            return c;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in mComponents)
            {
                if (!c.mDestroyed && type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> found = new List<T>();
            foreach (Component c in mComponents)
            {
                if (!c.mDestroyed && c is T)
                {
                    found.Add((T)(object)c);
                }
            }
            return found.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            T[] found = GetComponentsInChildren<T>(false);
            return found.Length > 0 ? found[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> found = new List<T>();
            CollectInChildren(this, includeInactive, found);
            return found.ToArray();
        }

        static void CollectInChildren<T>(GameObject go, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !go.activeInHierarchy && !go.mIsAsset)
            {
                return;
            }
            found.AddRange(go.GetComponents<T>());
            foreach (Transform child in go.mTransform.mChildren)
            {
                CollectInChildren(child.gameObject, includeInactive, found);
            }
        }

        public void SendMessage(string methodName)
        {
            SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, object value)
        {
            SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        }

        // Calls the method on every component of an active object, whatever its visibility, also when it is declared on a
        // base class; a method without a parameter is called even when a value is sent.
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!activeInHierarchy)
            {
                return;
            }
            bool received = false;
            foreach (Component c in mComponents.ToArray())
            {
                if (c.mDestroyed)
                {
                    continue;
                }
                if (Engine.InvokeMessage(c, methodName, value))
                {
                    received = true;
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver! (" + name + ")");
            }
        }

        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                bool fromRoot = name.StartsWith("/");
                string[] parts = name.TrimStart('/').Split(new char[] { '/' }, 2);
                foreach (GameObject first in Engine.sObjects.ToArray())
                {
                    if ((!fromRoot || first.transform.mParent == null) && first.name == parts[0] && first.activeInHierarchy)
                    {
                        Transform found = first.transform.Find(parts[1]);
                        if (found != null && found.gameObject.activeInHierarchy)
                        {
                            return found.gameObject;
                        }
                    }
                }
                return null;
            }
            foreach (GameObject go in Engine.sObjects.ToArray())
            {
                if (go.name == name && go.activeInHierarchy)
                {
                    return go;
                }
            }
            return null;
        }
    }
}
