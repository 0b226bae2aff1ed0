/*
 * Position setters for a Transform: one replaces only the local z, the other sets the world
 * position.
 */
using UnityEngine;

namespace HyperCasual.Extensions
{
    public static class TransformExtensions
    {
        public static void SetLocalPositionZ(this Transform transform, float z)
        {
            // localPosition returns a copy, so z is changed on the copy and written back, keeping
            // x and y.
            Vector3 position = transform.localPosition;
            position.z = z;
            transform.localPosition = position;
        }

        public static void SetGlobalPosition(this Transform transform, Vector3 position)
        {
            transform.position = position;
        }
    }
}
