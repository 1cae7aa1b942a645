// Stand-in for the Unity engine: Transform and RectTransform (hierarchy, local and world space).
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using StandIn;

namespace UnityEngine
{
    public enum Space { World, Self }

    public class Transform : Component, IEnumerable
    {
        internal Vector3 m_LocalPosition;
        internal Quaternion m_LocalRotation = Quaternion.identity;
        internal Vector3 m_LocalScale = Vector3.one;
        internal Transform m_Parent;
        internal readonly List<Transform> children = new List<Transform>();

        internal void CopyFrom(Transform t)
        {
            m_LocalPosition = t.m_LocalPosition; m_LocalRotation = t.m_LocalRotation; m_LocalScale = t.m_LocalScale;
            m_Parent = t.m_Parent; children.AddRange(t.children);
            if (m_Parent != null) m_Parent.children[m_Parent.children.IndexOf(t)] = this;
            foreach (var c in children) c.m_Parent = this;
        }

        public Vector3 localPosition { get => m_LocalPosition; set => m_LocalPosition = value; }
        public Quaternion localRotation { get => m_LocalRotation; set => m_LocalRotation = value.Normalized(); }
        public Vector3 localScale { get => m_LocalScale; set => m_LocalScale = value; }
        public Vector3 localEulerAngles { get => m_LocalRotation.eulerAngles; set => m_LocalRotation = Quaternion.Euler(value); }

        public Vector3 lossyScale => m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale);
        public Quaternion rotation
        {
            get => m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation;
            set => m_LocalRotation = (m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value).Normalized();
        }
        public Vector3 position
        {
            get => m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition);
            set => m_LocalPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value);
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }

        public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }
        public Vector3 right { get => rotation * Vector3.right; set => rotation = Quaternion.FromToRotation(Vector3.right, value); }
        public Vector3 up { get => rotation * Vector3.up; set => rotation = Quaternion.FromToRotation(Vector3.up, value); }

        public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);
        public Vector3 TransformPoint(float x, float y, float z) => TransformPoint(new Vector3(x, y, z));
        public Vector3 TransformDirection(Vector3 d) => rotation * d;
        public Vector3 TransformVector(Vector3 v) => rotation * Vector3.Scale(lossyScale, v);
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            var s = lossyScale;
            var l = Quaternion.Inverse(rotation) * (p - position);
            return new Vector3(s.x == 0 ? 0 : l.x / s.x, s.y == 0 ? 0 : l.y / s.y, s.z == 0 ? 0 : l.z / s.z);
        }
        public Vector3 InverseTransformDirection(Vector3 d) => Quaternion.Inverse(rotation) * d;

        public Transform parent { get => m_Parent; set => SetParent(value, true); }
        public Transform root => m_Parent == null ? this : m_Parent.root;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public int GetSiblingIndex() => m_Parent == null ? 0 : m_Parent.children.IndexOf(this);
        public void SetSiblingIndex(int i) { if (m_Parent == null) return; m_Parent.children.Remove(this); m_Parent.children.Insert(Mathf.Clamp(i, 0, m_Parent.children.Count), this); }
        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);
        public void SetAsFirstSibling() => SetSiblingIndex(0);
        public bool IsChildOf(Transform p) { for (var t = this; t != null; t = t.m_Parent) if (t == p) return true; return false; }
        public void DetachChildren() { foreach (var c in children.ToList()) c.SetParent(null); }
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, m_Parent)) return;
            bool wasActive = go.activeInHierarchy;
            Vector3 pos = position; Quaternion rot = rotation; Vector3 scale = lossyScale;
            m_Parent?.children.Remove(this);
            m_Parent = p;
            p?.children.Add(this);
            if (worldPositionStays)
            {
                position = pos; rotation = rot;
                if (p != null) { var ps = p.lossyScale; m_LocalScale = new Vector3(ps.x == 0 ? 0 : scale.x / ps.x, ps.y == 0 ? 0 : scale.y / ps.y, ps.z == 0 ? 0 : scale.z / ps.z); }
                else m_LocalScale = scale;
            }
            bool nowActive = go.activeInHierarchy;
            if (wasActive != nowActive) Engine.ActivationChanged(go, nowActive);
        }

        public Transform Find(string n)
        {
            Transform cur = this;
            foreach (var part in n.Split('/'))
            {
                cur = cur.children.FirstOrDefault(c => c.name == part);
                if (cur == null) return null;
            }
            return cur;
        }
        public Transform FindChild(string n) => Find(n);

        public void SetPositionAndRotation(Vector3 p, Quaternion r) { position = p; rotation = r; }
        public void Translate(Vector3 t) => Translate(t, Space.Self);
        public void Translate(float x, float y, float z) => Translate(new Vector3(x, y, z), Space.Self);
        public void Translate(float x, float y, float z, Space s) => Translate(new Vector3(x, y, z), s);
        public void Translate(Vector3 t, Space s) { position += s == Space.Self ? TransformDirection(t) : t; }
        public void Translate(Vector3 t, Transform relativeTo) { position += relativeTo ? relativeTo.TransformDirection(t) : t; }
        public void Rotate(Vector3 euler) => Rotate(euler, Space.Self);
        public void Rotate(float x, float y, float z) => Rotate(new Vector3(x, y, z), Space.Self);
        public void Rotate(float x, float y, float z, Space s) => Rotate(new Vector3(x, y, z), s);
        public void Rotate(Vector3 euler, Space s)
        {
            var q = Quaternion.Euler(euler);
            if (s == Space.Self) localRotation = m_LocalRotation * q;
            else rotation = q * rotation;
        }
        public void Rotate(Vector3 axis, float angle) => Rotate(axis, angle, Space.Self);
        public void Rotate(Vector3 axis, float angle, Space s)
        {
            if (s == Space.Self) localRotation = m_LocalRotation * Quaternion.AngleAxis(angle, axis);
            else rotation = Quaternion.AngleAxis(angle, axis) * rotation;
        }
        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            var q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }
        public void LookAt(Transform target) => LookAt(target.position, Vector3.up);
        public void LookAt(Transform target, Vector3 up) => LookAt(target.position, up);
        public void LookAt(Vector3 p) => LookAt(p, Vector3.up);
        public void LookAt(Vector3 p, Vector3 up) { var d = p - position; if (d.sqrMagnitude > 1e-12f) rotation = Quaternion.LookRotation(d, up); }

        internal IEnumerable<Transform> SelfAndDescendants()
        {
            yield return this;
            foreach (var c in children.ToList())
                foreach (var d in c.SelfAndDescendants()) yield return d;
        }
        internal T ChildComponent<T>(bool includeInactive)
        {
            foreach (var t in SelfAndDescendants())
            {
                if (!includeInactive && !t.go.activeInHierarchy && !(t == this)) continue;
                var c = t.go.GetComponent<T>();
                if (c != null) return c;
            }
            return default;
        }
        internal T[] ChildComponents<T>(bool includeInactive)
        {
            var list = new List<T>();
            foreach (var t in SelfAndDescendants())
                if (includeInactive || t.go.activeInHierarchy || t == this)
                    list.AddRange(t.go.GetComponents<T>());
            return list.ToArray();
        }
        internal T ParentComponent<T>()
        {
            for (var t = this; t != null; t = t.m_Parent)
            {
                var c = t.go.GetComponent<T>();
                if (c != null) return c;
            }
            return default;
        }
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float w, float h) { this.x = x; this.y = y; width = w; height = h; }
        public Vector2 size => new Vector2(width, height);
        public Vector2 center => new Vector2(x + width / 2, y + height / 2);
        public float xMin => x; public float yMin => y; public float xMax => x + width; public float yMax => y + height;
        public bool Contains(Vector2 p) => p.x >= x && p.x < x + width && p.y >= y && p.y < y + height;
        public bool Contains(Vector3 p) => Contains((Vector2)p);
    }

    public class RectTransform : Transform
    {
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f), anchorMax = new Vector2(0.5f, 0.5f), pivot = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta = new Vector2(100, 100);
        public Vector2 anchoredPosition { get => localPosition; set => localPosition = new Vector3(value.x, value.y, localPosition.z); }
        /// <summary>
        /// offsetMin and offsetMax are plain fields in this stub that nothing here reads or
        /// updates. In Unity they are properties derived from anchoredPosition, sizeDelta, pivot
        /// and the anchors, and setting them changes those values.
        /// </summary>
        public Vector2 offsetMin, offsetMax;
        /// <summary>
        /// This rect depends only on sizeDelta and pivot, so it matches Unity only while anchorMin
        /// equals anchorMax; when the anchors differ, Unity adds the span taken from the parent's
        /// rect. With the defaults, sizeDelta (100,100) and pivot (0.5,0.5) give x -50, y -50,
        /// width 100, height 100.
        /// </summary>
        public Rect rect => new Rect(-sizeDelta.x * pivot.x, -sizeDelta.y * pivot.y, sizeDelta.x, sizeDelta.y);
        /// <summary>
        /// Writes size straight into sizeDelta. Unity subtracts the parent's anchored span on that
        /// axis first, which gives the same result only when the two anchors on that axis coincide.
        /// </summary>
        public void SetSizeWithCurrentAnchors(Axis axis, float size) { if (axis == Axis.Horizontal) sizeDelta.x = size; else sizeDelta.y = size; }
        public enum Axis { Horizontal, Vertical }
    }
}
