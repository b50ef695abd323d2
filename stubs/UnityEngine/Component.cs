// Stand-in for Unity's Component, Behaviour and MonoBehaviour (the Unity engine can't be had here): the component model,
// the old shortcut properties (collider, renderer, camera) and coroutines.
using System;
using System.Collections;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject mGameObject;
        internal bool mAwoken;
        internal bool mEnableCalled;
        internal bool mStarted;

        public GameObject gameObject
        {
            get { return mGameObject; }
        }

        public Transform transform
        {
            get { return mGameObject.transform; }
        }

        public override string name
        {
            get { return mGameObject.name; }
            set { mGameObject.name = value; }
        }

        public string tag
        {
            get { return mGameObject.tag; }
            set { mGameObject.tag = value; }
        }

        public Collider collider
        {
            get { return GetComponent<Collider>(); }
        }

        public Renderer renderer
        {
            get { return GetComponent<Renderer>(); }
        }

        public Camera camera
        {
            get { return GetComponent<Camera>(); }
        }

        public T GetComponent<T>()
        {
            return mGameObject.GetComponent<T>();
        }

        public Component GetComponent(Type type)
        {
            return mGameObject.GetComponent(type);
        }

        public T[] GetComponents<T>()
        {
            return mGameObject.GetComponents<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return mGameObject.GetComponentInChildren<T>();
        }

        public void SendMessage(string methodName)
        {
            mGameObject.SendMessage(methodName);
        }

        public void SendMessage(string methodName, object value)
        {
            mGameObject.SendMessage(methodName, value);
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            mGameObject.SendMessage(methodName, value, options);
        }
    }

    public class Behaviour : Component
    {
        bool mEnabled = true;

        public bool enabled
        {
            get { return mEnabled; }
            set
            {
                if (mEnabled == value)
                {
                    return;
                }
                mEnabled = value;
                Engine.RefreshComponent(this);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>
        /// Only the IEnumerator overload exists here; Unity's MonoBehaviour also starts coroutines
        /// by method name and has StopCoroutine and StopAllCoroutines.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Engine.StartCoroutine(this, routine);
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour mOwner;
        internal System.Collections.Generic.Stack<IEnumerator> mStack = new System.Collections.Generic.Stack<IEnumerator>();
        internal double mResumeTime;
        internal int mResumeFrame;
        internal Coroutine mWaitFor;
        internal bool mDone;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float mSeconds;

        public WaitForSeconds(float seconds)
        {
            mSeconds = seconds;
        }
    }

    /// <summary>
    /// Has no isDone or progress here, and a coroutine that yields one resumes in the next frame,
    /// whereas Unity waits until the operation finishes.
    /// </summary>
    public class AsyncOperation : YieldInstruction
    {
    }
}
