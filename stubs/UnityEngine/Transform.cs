// Stand-in for the Unity engine's Transform and RectTransform (hierarchy, position, rotation, scale, rect layout), written for this project.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform parentInternal;
        internal readonly List<Transform> children = new List<Transform>();
        private Vector3 localPositionValue = Vector3.zero;
        private Quaternion localRotation = Quaternion.identity;
        private Vector3 localScaleValue = Vector3.one;

        protected Transform() { }

        // ---- hierarchy ----

        public Transform parent
        {
            get { CheckAlive(); return parentInternal; }
            set { SetParent(value, true); }
        }

        public Transform root
        {
            get { Transform t = this; while (t.parentInternal != null) t = t.parentInternal; return t; }
        }

        public int childCount => children.Count;

        public Transform GetChild(int index)
        {
            if (index < 0 || index >= children.Count) throw new UnityException("Transform child out of bounds");
            return children[index];
        }

        public void SetParent(Transform p) => SetParent(p, true);

        public void SetParent(Transform p, bool worldPositionStays)
        {
            CheckAlive();
            if (p == this) throw new ArgumentException("A transform cannot be its own parent");
            if (p != null && p.IsChildOf(this)) throw new ArgumentException("Cannot parent a transform under its own child");
            if (p == parentInternal) return;
            Vector3 worldPos = position;
            Quaternion worldRot = rotation;
            Vector3 worldScale = lossyScale;
            List<GameObject> before = Lifecycle.ActiveSubtree(gameObject);
            if (parentInternal != null) parentInternal.children.Remove(this);
            parentInternal = p;
            if (p != null) p.children.Add(this);
            if (worldPositionStays)
            {
                rotation = worldRot;
                Vector3 ps = p != null ? p.lossyScale : Vector3.one;
                localScaleValue = new Vector3(Div(worldScale.x, ps.x), Div(worldScale.y, ps.y), Div(worldScale.z, ps.z));
                position = worldPos;
            }
            Lifecycle.ActivationChanged(before, gameObject);
        }

        private static float Div(float a, float b) => b == 0f ? 0f : a / b;

        public void DetachChildren()
        {
            foreach (Transform c in children.ToArray()) c.SetParent(null, true);
        }

        public bool IsChildOf(Transform p)
        {
            for (Transform t = this; t != null; t = t.parentInternal)
            {
                if (t == p) return true;
            }
            return false;
        }

        public Transform Find(string n)
        {
            Transform current = this;
            foreach (string part in n.Split('/'))
            {
                Transform next = null;
                foreach (Transform c in current.children)
                {
                    if (!c.isDestroyed && c.gameObject.RawName == part) { next = c; break; }
                }
                if (next == null) return null;
                current = next;
            }
            return current;
        }

        public int GetSiblingIndex() => parentInternal == null ? Registry.RootIndex(gameObject) : parentInternal.children.IndexOf(this);

        public void SetSiblingIndex(int index)
        {
            // A root object keeps its place here, while Unity's SetSiblingIndex also reorders the
            // root objects of the scene.
            if (parentInternal == null) return;
            List<Transform> list = parentInternal.children;
            list.Remove(this);
            list.Insert(Math.Max(0, Math.Min(index, list.Count)), this);
        }

        public void SetAsFirstSibling() => SetSiblingIndex(0);
        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

        /// <summary>
        /// Enumerates a copy of the child list taken at the call, so children added or removed
        /// during the loop do not change what is visited, unlike Unity's enumerator, which reads
        /// the live child list by index.
        /// </summary>
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

        // ---- local state ----

        public Vector3 localPosition { get { return localPositionValue; } set { localPositionValue = value; } }
        public Vector3 localScale { get { return localScaleValue; } set { localScaleValue = value; } }

        // ---- world state ----

        public Vector3 position
        {
            get { return parentInternal == null ? localPositionValue : parentInternal.TransformPoint(localPositionValue); }
            set { localPositionValue = parentInternal == null ? value : parentInternal.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentInternal == null ? localRotation : parentInternal.rotation * localRotation; }
            set { localRotation = parentInternal == null ? value : Quaternion.Inverse(parentInternal.rotation) * value; }
        }

        public Vector3 lossyScale
        {
            // Multiplies the scales component by component and ignores every parent's rotation,
            // whereas Unity derives lossyScale from the full world matrix, so the two differ under
            // a rotated, non-uniformly scaled parent.
            get { return parentInternal == null ? localScaleValue : Vector3.Scale(parentInternal.lossyScale, localScaleValue); }
        }

        public Vector3 right { get { return rotation * Vector3.right; } set { rotation = Quaternion.FromToRotation(Vector3.right, value); } }

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 local = localRotation * Vector3.Scale(localScaleValue, p) + localPositionValue;
            return parentInternal == null ? local : parentInternal.TransformPoint(local);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 inParent = parentInternal == null ? p : parentInternal.InverseTransformPoint(p);
            Vector3 v = Quaternion.Inverse(localRotation) * (inParent - localPositionValue);
            return new Vector3(Div(v.x, localScaleValue.x), Div(v.y, localScaleValue.y), Div(v.z, localScaleValue.z));
        }

        // Turns about the axis given in the object's own space.
        public void Rotate(Vector3 axis, float angle) => localRotation = localRotation * Quaternion.AngleAxis(angle, axis);

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }

        // The old two-argument form: turns about the axis through the world origin.
        public void RotateAround(Vector3 axis, float angle) => RotateAround(Vector3.zero, axis, angle);

        // AddComponent<RectTransform> on a GameObject swaps its Transform for a RectTransform, keeping hierarchy and local state.
        internal static RectTransform ReplaceWithRectTransform(GameObject go)
        {
            Transform old = go.transformValue;
            RectTransform rt = (RectTransform)Lifecycle.CreateComponent(typeof(RectTransform), go);
            rt.localPositionValue = old.localPositionValue;
            rt.localRotation = old.localRotation;
            rt.localScaleValue = old.localScaleValue;
            rt.parentInternal = old.parentInternal;
            if (old.parentInternal != null)
            {
                int i = old.parentInternal.children.IndexOf(old);
                old.parentInternal.children[i] = rt;
            }
            foreach (Transform c in old.children)
            {
                c.parentInternal = rt;
                rt.children.Add(c);
            }
            int ci = go.components.IndexOf(old);
            go.components[ci] = rt;
            go.transformValue = rt;
            old.isDestroyed = true;
            return rt;
        }

        internal void CopyLocalFrom(Transform other)
        {
            localPositionValue = other.localPositionValue;
            localRotation = other.localRotation;
            localScaleValue = other.localScaleValue;
        }
    }

    public sealed class RectTransform : Transform
    {
        private Vector2 anchorMinValue = new Vector2(0.5f, 0.5f);
        private Vector2 anchorMaxValue = new Vector2(0.5f, 0.5f);
        private Vector2 pivotValue = new Vector2(0.5f, 0.5f);
        private Vector2 sizeDeltaValue = new Vector2(100f, 100f);

        private RectTransform() { }

        public Vector2 anchorMin { get { return anchorMinValue; } set { Vector2 a = anchoredPosition; anchorMinValue = value; anchoredPosition = a; } }
        public Vector2 anchorMax { get { return anchorMaxValue; } set { Vector2 a = anchoredPosition; anchorMaxValue = value; anchoredPosition = a; } }
        public Vector2 pivot { get { return pivotValue; } set { pivotValue = value; } }
        public Vector2 sizeDelta { get { return sizeDeltaValue; } set { sizeDeltaValue = value; } }

        private Rect ParentRect => parentInternal is RectTransform p ? p.rect : new Rect(0f, 0f, 0f, 0f);

        // The point in the parent's space the anchors and pivot refer to.
        private Vector2 AnchorReference
        {
            get
            {
                Rect pr = ParentRect;
                float ax = anchorMinValue.x + (anchorMaxValue.x - anchorMinValue.x) * pivotValue.x;
                float ay = anchorMinValue.y + (anchorMaxValue.y - anchorMinValue.y) * pivotValue.y;
                return new Vector2(pr.x + pr.width * ax, pr.y + pr.height * ay);
            }
        }

        public Vector2 anchoredPosition
        {
            get { Vector3 lp = localPosition; return new Vector2(lp.x, lp.y) - AnchorReference; }
            set { Vector2 r = AnchorReference; localPosition = new Vector3(value.x + r.x, value.y + r.y, localPosition.z); }
        }

        public Rect rect
        {
            get
            {
                Rect pr = ParentRect;
                float w = sizeDeltaValue.x + (anchorMaxValue.x - anchorMinValue.x) * pr.width;
                float h = sizeDeltaValue.y + (anchorMaxValue.y - anchorMinValue.y) * pr.height;
                return new Rect(-pivotValue.x * w, -pivotValue.y * h, w, h);
            }
        }

        public Vector2 offsetMin
        {
            get { Vector2 a = anchoredPosition; return new Vector2(a.x - sizeDeltaValue.x * pivotValue.x, a.y - sizeDeltaValue.y * pivotValue.y); }
            set
            {
                Vector2 offset = value - offsetMin;
                sizeDeltaValue -= offset;
                anchoredPosition += new Vector2(offset.x * (1f - pivotValue.x), offset.y * (1f - pivotValue.y));
            }
        }

        public Vector2 offsetMax
        {
            get { Vector2 a = anchoredPosition; return new Vector2(a.x + sizeDeltaValue.x * (1f - pivotValue.x), a.y + sizeDeltaValue.y * (1f - pivotValue.y)); }
            set
            {
                Vector2 offset = value - offsetMax;
                sizeDeltaValue += offset;
                anchoredPosition += new Vector2(offset.x * pivotValue.x, offset.y * pivotValue.y);
            }
        }

        internal void CopyRectFrom(RectTransform other)
        {
            anchorMinValue = other.anchorMinValue;
            anchorMaxValue = other.anchorMaxValue;
            pivotValue = other.pivotValue;
            sizeDeltaValue = other.sizeDeltaValue;
        }
    }

    public static class RectTransformUtility
    {
        // Screen point to the rectangle's local space; with no camera the canvas is screen-space overlay (world = screen).
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            // With a camera this stub takes ScreenToWorldPoint at depth zero, while Unity casts a
            // ray from the camera and intersects it with the rectangle's plane.
            Vector3 world = cam != null ? cam.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, 0f)) : new Vector3(screenPoint.x, screenPoint.y, 0f);
            Vector3 local = rect.InverseTransformPoint(world);
            localPoint = new Vector2(local.x, local.y);
            // This stub always returns true, while Unity returns false when the camera's ray does
            // not meet the rectangle's plane.
            return true;
        }

        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out Vector2 local);
            Rect r = rect.rect;
            return local.x >= r.xMin && local.x <= r.xMax && local.y >= r.yMin && local.y <= r.yMax;
        }
    }
}
