using UnityEngine;

namespace CalbeVio
{
    /// <summary>
    /// The two end-sphere centres of a capsule in world space, and its radius.
    /// </summary>
    public struct CapsuleColliderInfo
    {
        public Vector3 positionA;
        public Vector3 positionB;
        public float radius;
    }

    public struct SphereColliderInfo
    {
        public Vector3 position;
        public float radius;
    }
}
