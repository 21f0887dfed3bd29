// Stand-in for UnityEngine's Transform and RectTransform: Unity is the host and is not rebuilt here.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentValue;
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get { return parentValue; }
        }

        public Transform root
        {
            get { return parentValue == null ? this : parentValue.root; }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        /// <summary>
        /// A root transform always gives 0 here, while Unity gives its index among the scene's root
        /// objects.
        /// </summary>
        public int GetSiblingIndex()
        {
            return parentValue == null ? 0 : parentValue.children.IndexOf(this);
        }

        /// <summary>
        /// Only a direct child with exactly this name is found, unlike Unity, which also follows
        /// slash-separated paths.
        /// </summary>
        public Transform Find(string name)
        {
            return children.FirstOrDefault(c => c.name == name);
        }

        public Transform FindChild(string name)
        {
            return Find(name);
        }

        /// <summary>
        /// Local scales are multiplied axis by axis and rotation is ignored, whereas Unity's
        /// lossyScale takes rotated parents into account.
        /// </summary>
        internal Vector3 lossyScale
        {
            get { return parentValue == null ? localScale : Vector3.Scale(parentValue.lossyScale, localScale); }
        }

        public Vector3 position
        {
            get { return parentValue == null ? localPosition : parentValue.position + parentValue.rotation * Vector3.Scale(parentValue.lossyScale, localPosition); }
            set
            {
                if (parentValue == null)
                    localPosition = value;
                else
                {
                    var scale = parentValue.lossyScale;
                    var local = Quaternion.Inverse(parentValue.rotation) * (value - parentValue.position);
                    localPosition = new Vector3(local.x / scale.x, local.y / scale.y, local.z / scale.z);
                }
            }
        }

        public Quaternion rotation
        {
            get { return parentValue == null ? localRotation : parentValue.rotation * localRotation; }
            set { localRotation = parentValue == null ? value : Quaternion.Inverse(parentValue.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value.x, value.y, value.z); }
        }

        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
        }

        public Vector3 right
        {
            get { return rotation * Vector3.right; }
        }

        public void Rotate(Vector3 eulers)
        {
            localRotation = localRotation * Quaternion.Euler(eulers.x, eulers.y, eulers.z);
        }

        public void SetParent(Transform newParent)
        {
            SetParent(newParent, true);
        }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            var worldPosition = position;
            var worldRotation = rotation;
            var worldScale = lossyScale;
            if (parentValue != null)
                parentValue.children.Remove(this);
            parentValue = newParent;
            if (newParent != null)
                newParent.children.Add(this);
            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
                var scale = newParent == null ? Vector3.one : newParent.lossyScale;
                localScale = new Vector3(worldScale.x / scale.x, worldScale.y / scale.y, worldScale.z / scale.z);
            }
            gameObject.UpdateActive();
        }

        internal void MoveTo(Transform other)
        {
            other.localPosition = localPosition;
            other.localRotation = localRotation;
            other.localScale = localScale;
            other.parentValue = parentValue;
            if (parentValue != null)
                parentValue.children[parentValue.children.IndexOf(this)] = other;
            other.children.AddRange(children);
            foreach (var child in children)
                child.parentValue = other;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchorMin;
        public Vector2 anchorMax;

        /// <summary>
        /// Copies localPosition directly, ignoring anchors and pivot, unlike Unity.
        /// </summary>
        public Vector2 anchoredPosition
        {
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }
    }
}
