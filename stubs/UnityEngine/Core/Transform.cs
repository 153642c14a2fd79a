// Stand-in for UnityEngine.Transform: a local position/rotation/scale hierarchy with world conversions.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space { World, Self }

    /// <summary>
    /// Sibling-order and batch members of Unity's Transform, such as SetSiblingIndex,
    /// GetSiblingIndex, SetPositionAndRotation and DetachChildren, have no counterpart in this
    /// stub.
    /// </summary>
    public class Transform : Component, IEnumerable
    {
        Vector3 lp, ls = Vector3.one;
        Quaternion lr = Quaternion.identity;
        Transform parentField;
        internal List<Transform> children = new List<Transform>();
        public bool hasChanged { get; set; } = true;

        internal void CopyLocal(Transform o) { lp = o.lp; lr = o.lr; ls = o.ls; }
        internal void TakeOver(Transform old)
        {
            CopyLocal(old);
            parentField = old.parentField;
            if (parentField != null) parentField.children[parentField.children.IndexOf(old)] = this;
            children = old.children;
            old.children = new List<Transform>();
            foreach (var c in children) c.parentField = this;
            old.destroyed = true;
        }
        void Changed() { hasChanged = true; foreach (var c in children) c.Changed(); }

        public Transform parent { get => parentField; set => SetParent(value, true); }
        public Transform root { get { var t = this; while (t.parentField != null) t = t.parentField; return t; } }
        public int childCount => children.Count;
        public Transform GetChild(int index) { return children[index]; }
        public IEnumerator GetEnumerator() { return new List<Transform>(children).GetEnumerator(); }

        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == parentField) return;
            Vector3 wp = position, ws = lossyScale; Quaternion wr = rotation;
            var before = go != null ? World.LiveBehaviours(go) : null;
            parentField?.children.Remove(this);
            parentField = p;
            p?.children.Add(this);
            if (worldPositionStays) { position = wp; rotation = wr; if (p != null) { var s = p.lossyScale; localScale = new Vector3(Div(ws.x, s.x), Div(ws.y, s.y), Div(ws.z, s.z)); } else localScale = ws; }
            Changed();
            if (before != null) World.ActivationChanged(go, before);
        }
        static float Div(float a, float b) { return b == 0 ? 0 : a / b; }

        public Transform Find(string n)
        {
            Transform t = this;
            foreach (var part in n.Split('/'))
            {
                Transform found = null;
                foreach (var c in t.children) if (c.go.name == part) { found = c; break; }
                if (found == null) return null;
                t = found;
            }
            return t;
        }

        public Vector3 localPosition { get => lp; set { lp = value; Changed(); } }
        public Quaternion localRotation { get => lr; set { lr = value; Changed(); } }
        public Vector3 localScale { get => ls; set { ls = value; Changed(); } }
        public Vector3 localEulerAngles { get => lr.eulerAngles; set => localRotation = Quaternion.Euler(value); }

        public Matrix4x4 localToWorldMatrix
        {
            get
            {
                var m = Matrix4x4.TRS(lp, lr, ls);
                return parentField == null ? m : parentField.localToWorldMatrix * m;
            }
        }
        public Matrix4x4 worldToLocalMatrix => localToWorldMatrix.inverse;

        public Vector3 position
        {
            get => parentField == null ? lp : parentField.localToWorldMatrix.MultiplyPoint3x4(lp);
            set => localPosition = parentField == null ? value : parentField.worldToLocalMatrix.MultiplyPoint3x4(value);
        }
        public Quaternion rotation
        {
            get => parentField == null ? lr : parentField.rotation * lr;
            set => localRotation = parentField == null ? value : Quaternion.Inverse(parentField.rotation) * value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 lossyScale
        {
            // lossyScale here multiplies local scales component by component up the parent chain
            // and ignores rotation. Unity derives it from the world matrix, so the two disagree
            // under a rotated parent with non-uniform scale.
            get { if (parentField == null) return ls; var p = parentField.lossyScale; return new Vector3(p.x * ls.x, p.y * ls.y, p.z * ls.z); }
        }

        public Vector3 right { get => rotation * Vector3.right; set => rotation = Quaternion.FromToRotation(Vector3.right, value); }
        public Vector3 up { get => rotation * Vector3.up; set => rotation = Quaternion.FromToRotation(Vector3.up, value); }
        public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }

        public Vector3 TransformPoint(Vector3 p) { return localToWorldMatrix.MultiplyPoint3x4(p); }
        public Vector3 TransformPoint(float x, float y, float z) { return TransformPoint(new Vector3(x, y, z)); }
        public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
        public Vector3 TransformDirection(float x, float y, float z) { return TransformDirection(new Vector3(x, y, z)); }
        public Vector3 InverseTransformPoint(Vector3 p) { return worldToLocalMatrix.MultiplyPoint3x4(p); }
        public Vector3 InverseTransformPoint(float x, float y, float z) { return InverseTransformPoint(new Vector3(x, y, z)); }
        public Vector3 InverseTransformDirection(Vector3 d) { return Quaternion.Inverse(rotation) * d; }

        public void Translate(Vector3 t, Space relativeTo = Space.Self) { position += relativeTo == Space.Self ? TransformDirection(t) : t; }
        public void Rotate(Vector3 eulers, Space relativeTo = Space.Self)
        {
            var q = Quaternion.Euler(eulers);
            if (relativeTo == Space.Self) localRotation = lr * q;
            else rotation = q * rotation;
        }
        public void Rotate(float x, float y, float z, Space relativeTo = Space.Self) { Rotate(new Vector3(x, y, z), relativeTo); }
        public void Rotate(Vector3 axis, float angle, Space relativeTo = Space.Self)
        {
            if (relativeTo == Space.Self) localRotation = lr * Quaternion.AngleAxis(angle, axis);
            else rotation = Quaternion.AngleAxis(angle, axis) * rotation;
        }
        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            var q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }
        public void RotateAround(Vector3 axis, float angle) { Rotate(axis, angle * Mathf.Rad2Deg, Space.World); }
        public void LookAt(Transform target) { LookAt(target.position, Vector3.up); }
        public void LookAt(Transform target, Vector3 worldUp) { LookAt(target.position, worldUp); }
        public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }
        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            var d = worldPosition - position;
            if (d != Vector3.zero) rotation = Quaternion.LookRotation(d, worldUp);
        }
    }
}
