/*
 * Rotates the bone about local z by openAngle times phase, replacing any other local rotation it
 * had.
 */
using UnityEngine;

namespace AquariumEngine
{
    public class FEBoneLowerJar : FEBone
    {
        public float openAngle;
        public void SetOpen(float phase)
        {
            myTransform.localEulerAngles = new Vector3(0, 0, openAngle * phase);
        }
    }
}
