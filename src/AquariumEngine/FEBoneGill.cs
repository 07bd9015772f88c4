/*
 * Opens a gill by rotating it about local y in proportion to phase; phase 1 gives openAngle, which
 * defaults to 15 degrees.
 */
using UnityEngine;

namespace AquariumEngine
{
    public class FEBoneGill : FEBone
    {
        public float openAngle = 15;
        public void SetOpen(float phase)
        {
            myTransform.localEulerAngles = new Vector3(0, phase * openAngle, 0);
        }
    }
}
