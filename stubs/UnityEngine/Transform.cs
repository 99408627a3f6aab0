// Stand-in for Unity's Transform and RectTransform: the parent/child tree with positions (no rotation maths).
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform parentTransform;
        internal List<Transform> children = new List<Transform>();
        private Vector3 m_LocalPosition;
        private Vector3 m_LocalScale = Vector3.one;
        private Vector3 m_EulerAngles;

        public Transform parent => parentTransform;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
        public bool hasChanged { get; set; } = true;

        public Vector3 localPosition
        {
            get { return m_LocalPosition; }
            set { m_LocalPosition = value; hasChanged = true; }
        }

        public Vector3 position
        {
            // The world position is the sum of local positions up the chain, and parents' rotation
            // and scale are ignored, unlike Unity.
            get { return parentTransform is null ? m_LocalPosition : parentTransform.position + m_LocalPosition; }
            set { localPosition = parentTransform is null ? value : value - parentTransform.position; }
        }

        public Vector3 localScale
        {
            get { return m_LocalScale; }
            set { m_LocalScale = value; hasChanged = true; }
        }

        /// <summary>
        /// Only stores the summed Euler angles, so positions and children never turn, unlike Unity.
        /// </summary>
        public void Rotate(Vector3 eulers)
        {
            m_EulerAngles += eulers;
            hasChanged = true;
        }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            bool was = go.activeInHierarchy;
            Vector3 world = position;
            Scene oldScene = Root().gameObject.scene;
            Attach(parent);
            if (parent is null)
                go.scene = oldScene;
            if (worldPositionStays)
                position = world;
            hasChanged = true;
            Engine.HierarchyChanged(go, was);
        }

        internal void Attach(Transform parent)
        {
            if (!(parentTransform is null))
                parentTransform.children.Remove(this);
            parentTransform = parent;
            if (!(parent is null))
                parent.children.Add(this);
        }

        internal Transform Root() => parentTransform is null ? this : parentTransform.Root();

        internal virtual void CopyFrom(Transform other)
        {
            m_LocalPosition = other.m_LocalPosition;
            m_LocalScale = other.m_LocalScale;
            m_EulerAngles = other.m_EulerAngles;
        }

        internal RectTransform ReplaceWithRect()
        {
            var rect = new RectTransform { go = go, parentTransform = parentTransform, children = children };
            rect.CopyFrom(this);
            if (!(parentTransform is null))
                parentTransform.children[parentTransform.children.IndexOf(this)] = rect;
            foreach (Transform child in children)
                child.parentTransform = rect;
            int index = Engine.Components.IndexOf(this);
            if (index >= 0)
                Engine.Components[index] = rect;
            return rect;
        }
    }

    public class RectTransform : Transform
    {
        public enum Axis { Horizontal, Vertical }

        private Vector2 m_SizeDelta = new Vector2(100, 100);
        private Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
        private Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
        private Vector2 m_Pivot = new Vector2(0.5f, 0.5f);

        // The anchors are taken to sit at the parent's pivot, so the anchored position is the local one.
        public Vector2 anchoredPosition { get { return new Vector2(localPosition.x, localPosition.y); } set { localPosition = new Vector3(value.x, value.y, localPosition.z); } }
        public Vector2 sizeDelta { get { return m_SizeDelta; } set { m_SizeDelta = value; } }
        public Vector2 anchorMin { get { return m_AnchorMin; } set { m_AnchorMin = value; } }
        public Vector2 anchorMax { get { return m_AnchorMax; } set { m_AnchorMax = value; } }
        public Vector2 pivot { get { return m_Pivot; } set { m_Pivot = value; } }

        public Rect rect
        {
            get
            {
                Vector2 size = ParentSize();
                size = new Vector2(m_SizeDelta.x + size.x * (m_AnchorMax.x - m_AnchorMin.x), m_SizeDelta.y + size.y * (m_AnchorMax.y - m_AnchorMin.y));
                return new Rect(-m_Pivot.x * size.x, -m_Pivot.y * size.y, size.x, size.y);
            }
        }

        // Set once code sizes it, so that the player's show prints the height.
        internal bool sized;

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            sized = true;
            Vector2 parentSize = ParentSize();
            if (axis == Axis.Horizontal)
                m_SizeDelta.x = size - parentSize.x * (m_AnchorMax.x - m_AnchorMin.x);
            else
                m_SizeDelta.y = size - parentSize.y * (m_AnchorMax.y - m_AnchorMin.y);
        }

        private Vector2 ParentSize() => parent is RectTransform p ? p.rect.size : Vector2.zero;

        internal override void CopyFrom(Transform other)
        {
            base.CopyFrom(other);
            if (other is RectTransform r)
            {
                m_SizeDelta = r.m_SizeDelta;
                m_AnchorMin = r.m_AnchorMin;
                m_AnchorMax = r.m_AnchorMax;
                m_Pivot = r.m_Pivot;
            }
        }
    }
}
