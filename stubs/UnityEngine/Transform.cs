// Stand-in for the Unity engine: Transform, a local pose (position, rotation, scale) under a parent.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space
    {
        World,
        Self
    }

    public class Transform : Component
    {
        internal Vector3 localPos;
        internal Quaternion localRot = Quaternion.identity;
        internal Vector3 localScl = Vector3.one;
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();

        // Setting the parent keeps the world position, rotation and (as far as it goes) scale.
        public Transform parent
        {
            get => parentT;
            set
            {
                value = IsNull(value) ? null : value;
                if (ReferenceEquals(value, parentT))
                {
                    return;
                }
                for (Transform p = value; p != null; p = p.parentT)
                {
                    if (ReferenceEquals(p, this))
                    {
                        return;    // a transform cannot go below itself
                    }
                }
                Vector3 pos = position;
                Quaternion rot = rotation;
                Vector3 scale = lossyScale;
                parentT?.children.Remove(this);
                parentT = value;
                value?.children.Add(this);
                position = pos;
                rotation = rot;
                localScl = value == null ? scale : Divide(scale, value.lossyScale);
            }
        }

        public Transform root
        {
            get
            {
                Transform t = this;
                while (t.parentT != null)
                {
                    t = t.parentT;
                }
                return t;
            }
        }

        public Vector3 localPosition { get => localPos; set => localPos = value; }
        public Quaternion localRotation { get => localRot; set => localRot = value; }
        public Vector3 localScale { get => localScl; set => localScl = value; }

        public Vector3 position
        {
            get => parentT == null ? localPos : parentT.TransformPoint(localPos);
            set => localPos = parentT == null ? value : parentT.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parentT == null ? localRot : parentT.rotation * localRot;
            set => localRot = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value;
        }

        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 localEulerAngles { get => localRot.eulerAngles; set => localRot = Quaternion.Euler(value); }

        /// <summary>
        /// Multiplies the scales axis by axis and leaves out every rotation along the chain.
        /// Unity's lossyScale also takes the parent rotations into account, so under a rotated,
        /// non-uniformly scaled parent the two give different values. The parent setter and
        /// InverseTransformPoint inherit this difference.
        /// </summary>
        public Vector3 lossyScale => parentT == null ? localScl : Vector3.Mul(parentT.lossyScale, localScl);

        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;

        public Vector3 TransformPoint(Vector3 point)
        {
            Vector3 p = localPos + localRot * Vector3.Mul(localScl, point);
            return parentT == null ? p : parentT.TransformPoint(p);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 p = parentT == null ? point : parentT.InverseTransformPoint(point);
            return Divide(Quaternion.Inverse(localRot) * (p - localPos), localScl);
        }

        public Vector3 TransformDirection(Vector3 direction) => rotation * direction;

        // Along the own axes by default, the world's (Space.World) or another transform's.
        public void Translate(Vector3 translation) => Translate(translation, Space.Self);
        public void Translate(float x, float y, float z) => Translate(new Vector3(x, y, z), Space.Self);
        public void Translate(float x, float y, float z, Space relativeTo) => Translate(new Vector3(x, y, z), relativeTo);
        public void Translate(float x, float y, float z, Transform relativeTo) => Translate(new Vector3(x, y, z), relativeTo);

        public void Translate(Vector3 translation, Space relativeTo)
        {
            position += relativeTo == Space.World ? translation : TransformDirection(translation);
        }

        public void Translate(Vector3 translation, Transform relativeTo)
        {
            position += IsNull(relativeTo) ? translation : relativeTo.TransformDirection(translation);
        }

        public void LookAt(Vector3 worldPosition)
        {
            Vector3 direction = worldPosition - position;
            if (direction.sqrMagnitude > 0f)
            {
                rotation = Quaternion.LookRotation(direction, Vector3.up);
            }
        }

        // The angle is in radians, the axis in local space.
        public void RotateAroundLocal(Vector3 axis, float angle) => localRot *= Quaternion.AngleAxis(angle * Mathf.Rad2Deg, axis);

        private static Vector3 Divide(Vector3 v, Vector3 by) =>
            new Vector3(by.x == 0f ? 0f : v.x / by.x, by.y == 0f ? 0f : v.y / by.y, by.z == 0f ? 0f : v.z / by.z);
    }
}
