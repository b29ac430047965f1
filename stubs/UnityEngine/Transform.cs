// Part of the stand-in for the Unity engine: Transform hierarchy, RectTransform layout math and RectTransformUtility.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform parentT;
        internal List<Transform> children = new List<Transform>();

        public Vector3 localScale { get; set; } = new Vector3(1, 1, 1);
        public Vector3 eulerAngles { get; set; }

        public Transform parent => parentT;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform parent) => SetParent(parent, true);

        // No world space here: local values are kept either way.
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            parentT?.children.Remove(this);
            parentT = parent;
            parent?.children.Add(this);
            Engine.Refresh(go, true);
        }

        public void SetAsLastSibling()
        {
            if (parentT is null) return;
            parentT.children.Remove(this);
            parentT.children.Add(this);
        }

        internal virtual void CopyTo(Transform t)
        {
            t.localScale = localScale;
            t.eulerAngles = eulerAngles;
        }

        // Turns the object's plain Transform into a RectTransform in place (same parent, children, sibling index).
        internal void SwapToRect()
        {
            if (this is RectTransform) return;
            var r = new RectTransform { go = go, parentT = parentT, children = children };
            CopyTo(r);
            go.components[0] = r;
            if (parentT is not null) parentT.children[parentT.children.IndexOf(this)] = r;
            foreach (var child in children) child.parentT = r;
            destroyed = true;
        }
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchoredPosition { get; set; }
        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);

        // offsetMin = anchoredPosition - sizeDelta * pivot; offsetMax = anchoredPosition + sizeDelta * (1 - pivot).
        public Vector2 offsetMin
        {
            get => new Vector2(anchoredPosition.x - sizeDelta.x * pivot.x, anchoredPosition.y - sizeDelta.y * pivot.y);
            set
            {
                var d = value - offsetMin;
                sizeDelta -= d;
                anchoredPosition += new Vector2(d.x * (1 - pivot.x), d.y * (1 - pivot.y));
            }
        }

        public Vector2 offsetMax
        {
            get => new Vector2(anchoredPosition.x + sizeDelta.x * (1 - pivot.x), anchoredPosition.y + sizeDelta.y * (1 - pivot.y));
            set
            {
                var d = value - offsetMax;
                sizeDelta += d;
                anchoredPosition += new Vector2(d.x * pivot.x, d.y * pivot.y);
            }
        }

        // Local rect around the pivot; its size is the parent's size across the anchors plus sizeDelta.
        public Rect rect
        {
            get
            {
                var s = Size();
                return new Rect(-pivot.x * s.x, -pivot.y * s.y, s.x, s.y);
            }
        }

        // A screen point (pixels from the bottom left) in the local space of this rect, around its pivot; no rotation.
        internal Vector2 ScreenToLocal(Vector2 point)
        {
            if (parentT is not RectTransform p) return new Vector2(point.x - pivot.x * Screen.width, point.y - pivot.y * Screen.height);
            var inParent = p.ScreenToLocal(point);
            var pr = p.rect;
            float x = pr.x + pr.width * (anchorMin.x + (anchorMax.x - anchorMin.x) * pivot.x) + anchoredPosition.x;
            float y = pr.y + pr.height * (anchorMin.y + (anchorMax.y - anchorMin.y) * pivot.y) + anchoredPosition.y;
            return new Vector2((inParent.x - x) / localScale.x, (inParent.y - y) / localScale.y);
        }

        // A RectTransform without a RectTransform parent acts as the canvas: it covers the screen.
        Vector2 Size()
        {
            if (parentT is not RectTransform p) return new Vector2(Screen.width, Screen.height);
            var ps = p.Size();
            return new Vector2(ps.x * (anchorMax.x - anchorMin.x) + sizeDelta.x, ps.y * (anchorMax.y - anchorMin.y) + sizeDelta.y);
        }

        internal override void CopyTo(Transform t)
        {
            base.CopyTo(t);
            if (t is not RectTransform r) return;
            r.anchorMin = anchorMin;
            r.anchorMax = anchorMax;
            r.anchoredPosition = anchoredPosition;
            r.sizeDelta = sizeDelta;
            r.pivot = pivot;
        }
    }

    // No cameras here (nothing is drawn): only what a pointer event names.
    public class Camera : Behaviour { }

    public static class RectTransformUtility
    {
        // The canvas covers the screen (as with no camera): each rect placed in its parent by its anchors, pivot and scale.
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = rect.ScreenToLocal(screenPoint);
            return true;
        }
    }
}
