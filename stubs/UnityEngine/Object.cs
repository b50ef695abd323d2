// Stand-in for Unity's UnityEngine.Object (the Unity engine can't be had here): names, Instantiate with Unity's copy
// rules, deferred Destroy, DontDestroyOnLoad, FindObjectOfType, and destroyed objects comparing equal to null.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool mDestroyed;
        string mName = string.Empty;

        public virtual string name
        {
            get { return mName; }
            set { mName = value; }
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.mDestroyed;
            bool bNull = ReferenceEquals(b, null) || b.mDestroyed;
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return o != null;
        }

        public override bool Equals(object other)
        {
            return (other == null || other is Object) && this == (Object)other;
        }

        public override int GetHashCode()
        {
            return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        }

        public override string ToString()
        {
            return name + " (" + GetType().Name + ")";
        }

        public static Object Instantiate(Object original)
        {
            GameObject go = original as GameObject;
            if (go == null)
            {
                Component c = original as Component;
                // Unity can also copy other objects such as ScriptableObjects or materials; here
                // anything but a GameObject or component throws.
                if (c == null)
                {
                    throw new ArgumentException("Instantiate: only GameObjects and components can be copied");
                }
                GameObject copy = (GameObject)Instantiate(c.gameObject);
                return copy.GetComponent(c.GetType());
            }
            Engine.sSuspend++;
            GameObject clone;
            try
            {
                Dictionary<Object, Object> map = new Dictionary<Object, Object>();
                clone = CloneHierarchy(go, map);
                clone.name = go.name + "(Clone)";
                // The root copy gets the original's world position but keeps its local rotation
                // and scale, whereas Unity gives the clone the original's world rotation as well.
                clone.transform.mLocalPosition = go.transform.position;
                foreach (KeyValuePair<Object, Object> pair in map)
                {
                    Component from = pair.Key as Component;
                    if (from != null && !(from is Transform))
                    {
                        CopyFields(from, pair.Value, map);
                    }
                }
            }
            finally
            {
                Engine.sSuspend--;
            }
            Engine.Refresh(clone);
            return clone;
        }

        static GameObject CloneHierarchy(GameObject original, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(original.name);
            copy.mActiveSelf = original.mActiveSelf;
            copy.tag = original.tag;
            map[original] = copy;
            map[original.transform] = copy.transform;
            copy.transform.mLocalPosition = original.transform.mLocalPosition;
            copy.transform.mLocalScale = original.transform.mLocalScale;
            copy.transform.mLocalEulerAngles = original.transform.mLocalEulerAngles;
            foreach (Component c in original.mComponents)
            {
                if (c is Transform || c.mDestroyed)
                {
                    continue;
                }
                Component componentCopy = (Component)Activator.CreateInstance(c.GetType(), true);
                componentCopy.mGameObject = copy;
                copy.mComponents.Add(componentCopy);
                map[c] = componentCopy;
            }
            foreach (Transform child in original.transform.mChildren.ToArray())
            {
                GameObject childCopy = CloneHierarchy(child.gameObject, map);
                childCopy.transform.mParent = copy.transform;
                copy.transform.mChildren.Add(childCopy.transform);
            }
            return copy;
        }

        // Unity copies public and [SerializeField] fields of serialisable types, pointing references into the copied hierarchy
        // at the copies; everything else keeps the value a fresh instance has.
        static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != null && t != typeof(Object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false))
                    {
                        continue;
                    }
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false))
                    {
                        continue;
                    }
                    if (!IsSerializable(f.FieldType))
                    {
                        continue;
                    }
                    f.SetValue(to, CopyValue(f.GetValue(from), f.FieldType, map));
                }
            }
        }

        static bool IsSerializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
            {
                return true;
            }
            if (t.IsValueType)
            {
                return t.Namespace == "UnityEngine";
            }
            if (t.IsArray)
            {
                return t.GetArrayRank() == 1 && IsElementSerializable(t.GetElementType());
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return IsElementSerializable(t.GetGenericArguments()[0]);
            }
            return IsSerializableClass(t);
        }

        static bool IsElementSerializable(Type t)
        {
            return !t.IsArray && !(t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) && IsSerializable(t);
        }

        static bool IsSerializableClass(Type t)
        {
            return t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t)
                && (t.Namespace == null || !t.Namespace.StartsWith("System"));
        }

        static object CopyValue(object value, Type type, Dictionary<Object, Object> map)
        {
            // Null stays null here, unlike Unity's serialisation, which turns a null array, list
            // or serialisable class field into an empty instance.
            if (value == null)
            {
                return null;
            }
            Object unityObject = value as Object;
            if (unityObject != null || value is Object)
            {
                Object mapped;
                return (unityObject != null && map.TryGetValue(unityObject, out mapped)) ? mapped : value;
            }
            if (type.IsArray)
            {
                Array source = (Array)value;
                Array copy = Array.CreateInstance(type.GetElementType(), source.Length);
                for (int i = 0; i < source.Length; i++)
                {
                    copy.SetValue(CopyValue(source.GetValue(i), type.GetElementType(), map), i);
                }
                return copy;
            }
            if (value is IList && type.IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value)
                {
                    copy.Add(CopyValue(item, type.GetGenericArguments()[0], map));
                }
                return copy;
            }
            if (IsSerializableClass(type))
            {
                object copy = Activator.CreateInstance(type, true);
                CopyFields(value, copy, map);
                return copy;
            }
            return value;
        }

        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            if (obj == null)
            {
                return;
            }
            Engine.ScheduleDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (obj == null)
            {
                return;
            }
            Engine.DestroyNow(obj);
        }

        public static void DontDestroyOnLoad(Object obj)
        {
            GameObject go = obj as GameObject;
            if (go == null && obj is Component)
            {
                go = ((Component)obj).gameObject;
            }
            if (go != null)
            {
                go.transform.root.gameObject.mDontDestroyOnLoad = true;
            }
        }

        public static Object FindObjectOfType(Type type)
        {
            Object[] found = FindObjectsOfType(type);
            return found.Length > 0 ? found[0] : null;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            List<Object> found = new List<Object>();
            foreach (GameObject go in Engine.sObjects.ToArray())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                // When the type is Object, only GameObjects are returned and their components
                // skipped, unlike Unity, which also returns components and loaded assets.
                if (type.IsAssignableFrom(typeof(GameObject)))
                {
                    found.Add(go);
                    continue;
                }
                foreach (Component c in go.mComponents)
                {
                    if (!c.mDestroyed && type.IsInstanceOfType(c))
                    {
                        found.Add(c);
                    }
                }
            }
            return found.ToArray();
        }
    }
}
