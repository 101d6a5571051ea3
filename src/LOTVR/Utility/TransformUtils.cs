/*
 * Places a point along a target's facing direction and builds yaw-only rotations between two
 * transforms.
 */
using UnityEngine;

namespace LOTVR.Utility
{
    public static class TransformUtils
    {
        public static Vector3 GetPositionFromTarget(Transform target, Vector3 offset)
        {
            Vector3 forward = Vector3.Normalize(target.forward);
            Vector3 offsetVec = forward * offset.z;
            // Only offset.z follows forward; offset.y replaces the vertical part and offset.x is
            // unused.
            offsetVec.y = offset.y;
            return target.position + offsetVec;
        }

        public static Quaternion GetRotationFacingTarget(Transform self, Transform target)
        {
            Vector3 eulerAngles = Quaternion.LookRotation(self.position - target.position).eulerAngles; 
            // Dropping pitch and roll keeps just the yaw.
            eulerAngles.x = eulerAngles.z = 0;
            return Quaternion.Euler(eulerAngles);
        }
    }
}
