// Stand-in for the Unity engine: Transform, with position and rotation in the world and under the
// parent. Scale is kept but not passed down.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Keeps each pose relative to the parent and works out world position and rotation by walking
    /// up the parent chain, so moving a parent carries its children. SetParent moves the transform
    /// between child lists and, by default, keeps its world pose.
    /// </summary>
    public class Transform : Component
    {
        private Transform mParent;
        internal readonly List<Transform> mChildren = new List<Transform>();

        public Vector3 localPosition { get; set; } = Vector3.zero;
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        public Vector3 position
        {
            get { return mParent == null ? localPosition : mParent.position + mParent.rotation * localPosition; }
            set { localPosition = mParent == null ? value : Quaternion.Inverse(mParent.rotation) * (value - mParent.position); }
        }

        public Quaternion rotation
        {
            get { return mParent == null ? localRotation : mParent.rotation * localRotation; }
            set { localRotation = mParent == null ? value : Quaternion.Inverse(mParent.rotation) * value; }
        }

        public Vector3 forward { get { return rotation * Vector3.forward; } }
        public Vector3 right { get { return rotation * Vector3.right; } }
        public Vector3 up { get { return rotation * Vector3.up; } }

        public Transform parent
        {
            get { return mParent; }
            set { SetParent(value); }
        }

        public Transform root
        {
            get { return mParent == null ? this : mParent.root; }
        }

        public int childCount { get { return mChildren.Count; } }

        public Transform GetChild(int aIndex)
        {
            return mChildren[aIndex];
        }

        public void SetParent(Transform aParent, bool aWorldPositionStays = true)
        {
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            if (mParent != null) {
                mParent.mChildren.Remove(this);
            }
            mParent = aParent;
            if (aParent != null) {
                aParent.mChildren.Add(this);
            }
            if (aWorldPositionStays) {
                position = worldPosition;
                rotation = worldRotation;
            }
        }

        /// <summary>
        /// A direct child by name, or a path "a/b"; inactive children too.
        /// </summary>
        public Transform Find(string aPath)
        {
            Transform found = this;
            foreach (string part in aPath.Split('/')) {
                found = found.mChildren.Find(child => child.gameObject.name == part);
                if (found == null) {
                    return null;
                }
            }
            return found;
        }

        public Transform FindChild(string aPath)
        {
            return Find(aPath);
        }

        public void LookAt(Vector3 aPoint)
        {
            rotation = Quaternion.LookRotation(aPoint - position);
        }
    }
}
