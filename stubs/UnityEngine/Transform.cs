// Stand-in for the game engine's Transform: a hierarchy of local position, rotation and scale whose world
// values follow the parent chain. Written from the game's calls.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value, true); }
        }

        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

        public Transform Find(string childName)
        {
            // Only a direct child whose name matches exactly is found here; Unity's Find also
            // takes a path such as "Arm/Hand" and walks down the hierarchy.
            return children.Find(c => c.name == childName);
        }

        public Vector3 position
        {
            get { return parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition); }
            set { localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
            set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 localEulerAngles
        {
            get { return localRotation.eulerAngles; }
            set { localRotation = Quaternion.Euler(value); }
        }

        public Vector3 lossyScale => parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale);

        public Vector3 forward => rotation * Vector3.forward;

        public Vector3 TransformPoint(Vector3 point)
        {
            var p = localPosition + localRotation * Vector3.Scale(localScale, point);
            return parentTransform == null ? p : parentTransform.TransformPoint(p);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            var p = parentTransform == null ? point : parentTransform.InverseTransformPoint(point);
            p = Quaternion.Inverse(localRotation) * (p - localPosition);
            return new Vector3(Divide(p.x, localScale.x), Divide(p.y, localScale.y), Divide(p.z, localScale.z));
        }

        private static float Divide(float value, float by) => by == 0f ? 0f : value / by;

        public void SetParent(Transform newParent)
        {
            SetParent(newParent, true);
        }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            bool wasActive = gameObject.activeInHierarchy;
            var worldPosition = position;
            var worldRotation = rotation;
            var worldScale = lossyScale;
            Reparent(newParent);
            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
                var parentScale = newParent == null ? Vector3.one : newParent.lossyScale;
                localScale = new Vector3(Divide(worldScale.x, parentScale.x), Divide(worldScale.y, parentScale.y), Divide(worldScale.z, parentScale.z));
            }
            if (wasActive != gameObject.activeInHierarchy)
            {
                Engine.ActivationChanged(gameObject, !wasActive);
            }
        }

        internal void Reparent(Transform newParent)
        {
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
        }
    }
}
