// A plain stand-in for the Unity engine: Transform and RectTransform hierarchy (no rotation or scale in world maths).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Transform : Component
    {
        [NonSerialized] private Transform parentTransform;
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();
        private Vector3 local;
        private Vector3 scale = Vector3.one;
        private Quaternion rotation = Quaternion.identity;

        public Vector3 localPosition { get => local; set => local = value; }
        public Vector3 localScale { get => scale; set => scale = value; }
        public Quaternion localRotation { get => rotation; set => rotation = value; }

        public Vector3 position
        {
            get => parentTransform == null ? local : parentTransform.position + local;
            set => local = parentTransform == null ? value : value - parentTransform.position;
        }

        public Transform parent { get => parentTransform; set => SetParent(value, true); }
        public Transform root => parentTransform == null ? this : parentTransform.root;

        public void SetParent(Transform newParent) => SetParent(newParent, true);

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            Vector3 world = position;
            bool wasActive = gameObject.activeInHierarchy;
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
            if (worldPositionStays)
                position = world;
            if (wasActive != gameObject.activeInHierarchy)
                Engine.SetHierarchyActive(gameObject, !wasActive);
        }

        public void SetAsLastSibling() => MoveSibling(int.MaxValue);
        public void SetAsFirstSibling() => MoveSibling(0);

        private void MoveSibling(int index)
        {
            // A root transform is left in place here; in Unity, sibling moves on a root object
            // reorder it among the scene's root objects.
            if (parentTransform == null)
                return;
            parentTransform.children.Remove(this);
            parentTransform.children.Insert(Math.Min(index, parentTransform.children.Count), this);
        }

        internal IEnumerable<Transform> SelfAndDescendants()
            => new[] { this }.Concat(children.ToArray().SelectMany(c => c.SelfAndDescendants()));
    }

    public class RectTransform : Transform
    {
        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchoredPosition { get; set; }
        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);

        public Vector2 offsetMin
        {
            get => anchoredPosition - Vector2.Scale(sizeDelta, pivot);
            set
            {
                Vector2 offset = value - offsetMin;
                sizeDelta -= offset;
                anchoredPosition += Vector2.Scale(offset, Vector2.one - pivot);
            }
        }

        public Vector2 offsetMax
        {
            get => anchoredPosition + Vector2.Scale(sizeDelta, Vector2.one - pivot);
            set
            {
                Vector2 offset = value - offsetMax;
                sizeDelta += offset;
                anchoredPosition += Vector2.Scale(offset, pivot);
            }
        }

        // The rectangle in screen pixels: a Canvas covers the screen, the rest follow anchors, pivot and size.
        internal Rect ScreenRect
        {
            get
            {
                RectTransform parentRect = parent as RectTransform;
                if (GetComponent<Canvas>() != null || parentRect == null)
                    return new Rect(0f, 0f, Screen.width, Screen.height);
                Rect area = parentRect.ScreenRect;
                Vector2 min = area.position + Vector2.Scale(area.size, anchorMin);
                Vector2 max = area.position + Vector2.Scale(area.size, anchorMax);
                Vector2 size = max - min + sizeDelta;
                Vector2 pivotPoint = min + Vector2.Scale(max - min, pivot) + anchoredPosition;
                return new Rect(pivotPoint - Vector2.Scale(size, pivot), size);
            }
        }

        internal Vector2 PivotPoint
        {
            get
            {
                Rect area = ScreenRect;
                return area.position + Vector2.Scale(area.size, pivot);
            }
        }
    }
}
