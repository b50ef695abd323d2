// Stand-in for Unity's Transform (the Unity engine can't be had here): the hierarchy, local and world position and scale
// (rotation only as Euler angles; it is not applied to positions), Find with "a/b" paths.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Transform : Component, IEnumerable
    {
        internal Transform mParent;
        internal readonly List<Transform> mChildren = new List<Transform>();
        internal Vector3 mLocalPosition = Vector3.zero;
        internal Vector3 mLocalScale = Vector3.one;
        internal Vector3 mLocalEulerAngles = Vector3.zero;

        public Transform parent
        {
            get { return mParent; }
            set { SetParent(value, true); }
        }

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            Vector3 worldPosition = position;
            Vector3 worldScale = lossyScale;
            Vector3 worldAngles = eulerAngles;
            if (mParent != null)
            {
                mParent.mChildren.Remove(this);
            }
            mParent = newParent;
            if (newParent != null)
            {
                newParent.mChildren.Add(this);
            }
            if (worldPositionStays)
            {
                position = worldPosition;
                mLocalScale = Divide(worldScale, ParentScale(), mLocalScale);
                eulerAngles = worldAngles;
            }
            if (newParent != null)
            {
                Engine.SetAsset(gameObject, newParent.gameObject.mIsAsset);
            }
            Engine.Refresh(gameObject);
        }

        public Transform root
        {
            get { return mParent == null ? this : mParent.root; }
        }

        public Vector3 localPosition
        {
            get { return mLocalPosition; }
            set { mLocalPosition = value; }
        }

        public Vector3 localScale
        {
            get { return mLocalScale; }
            set { mLocalScale = value; }
        }

        public Vector3 localEulerAngles
        {
            get { return mLocalEulerAngles; }
            set { mLocalEulerAngles = value; }
        }

        public Vector3 lossyScale
        {
            get { return Vector3.Scale(ParentScale(), mLocalScale); }
        }

        /// <summary>
        /// Parent rotation plays no part here in either direction; Unity also rotates the local
        /// position by it, so the two agree only under unrotated parents.
        /// </summary>
        public Vector3 position
        {
            get { return mParent == null ? mLocalPosition : mParent.position + Vector3.Scale(mParent.lossyScale, mLocalPosition); }
            set { mLocalPosition = mParent == null ? value : Divide(value - mParent.position, mParent.lossyScale, mLocalPosition); }
        }

        /// <summary>
        /// Angles simply add per axis and the setter subtracts; Unity composes the rotations and
        /// reports eulerAngles in 0..360.
        /// </summary>
        public Vector3 eulerAngles
        {
            get { return mParent == null ? mLocalEulerAngles : mParent.eulerAngles + mLocalEulerAngles; }
            set { mLocalEulerAngles = mParent == null ? value : value - mParent.eulerAngles; }
        }

        public int childCount
        {
            get { return mChildren.Count; }
        }

        public Transform GetChild(int index)
        {
            return mChildren[index];
        }

        public Transform Find(string path)
        {
            Transform current = this;
            foreach (string part in path.Split('/'))
            {
                Transform next = null;
                foreach (Transform child in current.mChildren)
                {
                    if (child.name == part)
                    {
                        next = child;
                        break;
                    }
                }
                if (next == null)
                {
                    return null;
                }
                current = next;
            }
            return current;
        }

        public IEnumerator GetEnumerator()
        {
            return mChildren.ToArray().GetEnumerator();
        }

        Vector3 ParentScale()
        {
            return mParent == null ? Vector3.one : mParent.lossyScale;
        }

        // Component-wise a / b; where b is 0 the value can't be recovered and the old one stays.
        static Vector3 Divide(Vector3 a, Vector3 b, Vector3 old)
        {
            return new Vector3(b.x != 0f ? a.x / b.x : old.x, b.y != 0f ? a.y / b.y : old.y, b.z != 0f ? a.z / b.z : old.z);
        }
    }
}
