// Stand-in for UnityEngine (Unity engine): Transform and RectTransform (hierarchy and a plain position model, no rotation or layout).
using System.Collections;
using System.Collections.Generic;
using UnityStandIn;

namespace UnityEngine
{
    /// <summary>
    /// World position = parent's world position + localPosition (scale and rotation take no part);
    /// anchoredPosition is localPosition's x and y.
    /// </summary>
    public class Transform : Component, IEnumerable
    {
        [SerializeField] Vector3 m_LocalPosition;
        [SerializeField] Vector3 m_LocalScale = Vector3.one;
        Transform m_Parent;
        internal readonly List<Transform> children = new List<Transform>();

        internal Transform() { }

        public Transform parent => m_Parent;

        public Transform root
        {
            get
            {
                Transform t = this;
                while (t.m_Parent != null) t = t.m_Parent;
                return t;
            }
        }

        public Vector3 localPosition { get => m_LocalPosition; set => m_LocalPosition = value; }
        public Vector3 localScale { get => m_LocalScale; set => m_LocalScale = value; }

        public Vector3 position
        {
            get => m_Parent == null ? m_LocalPosition : m_Parent.position + m_LocalPosition;
            set => m_LocalPosition = m_Parent == null ? value : value - m_Parent.position;
        }

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        /// <summary>A direct child by name ("a/b" goes down one name at a time).</summary>
        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                t = t.children.Find(c => c.name == part);
                if (t == null) return null;
            }
            return t;
        }

        public void SetParent(Transform p) => SetParent(p, true);

        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 world = position;
            bool was = gameObject.activeInHierarchy;
            SetParentRaw(p);
            if (worldPositionStays) position = world;
            Engine.ActiveChanged(gameObject, was);
        }

        /// <summary>Moves in the hierarchy (or to the scene roots) without any messages.</summary>
        internal void SetParentRaw(Transform p)
        {
            if (m_Parent != null) m_Parent.children.Remove(this);
            else Engine.roots.Remove(gameObject);
            m_Parent = p;
            if (p != null) p.children.Add(this);
            else if (gameObject.inScene) Engine.roots.Add(gameObject);
        }

        internal void Detach()
        {
            if (m_Parent != null) m_Parent.children.Remove(this);
            else Engine.roots.Remove(gameObject);
            m_Parent = null;
        }

        public int GetSiblingIndex() => m_Parent != null ? m_Parent.children.IndexOf(this) : Engine.roots.IndexOf(gameObject);

        public void SetSiblingIndex(int index)
        {
            if (m_Parent == null)
            {
                Engine.roots.Remove(gameObject);
                Engine.roots.Insert(System.Math.Clamp(index, 0, Engine.roots.Count), gameObject);
                return;
            }
            m_Parent.children.Remove(this);
            m_Parent.children.Insert(System.Math.Clamp(index, 0, m_Parent.children.Count), this);
        }

        /// <summary>The children as they are now (changes while looping do not disturb the loop).</summary>
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
    }

    public sealed class RectTransform : Transform
    {
        [SerializeField] Vector2 m_SizeDelta = new Vector2(100, 100);

        internal RectTransform() { }

        public Vector2 anchoredPosition
        {
            get => new Vector2(localPosition.x, localPosition.y);
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }

        public Vector2 sizeDelta { get => m_SizeDelta; set => m_SizeDelta = value; }
    }
}
