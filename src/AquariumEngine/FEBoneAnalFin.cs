/*
 * Poses an anal fin. The x angle swings with the sine of the inner phase and is pulled back by the
 * nearest spine's finAngle times softness, and the z angle tilts from initialZAngle by the up/down
 * phase.
 */
using UnityEngine;

namespace AquariumEngine
{
    public class FEBoneAnalFin : FEBoneFin
    {
        public float phaseOffset;
        public float maxInnerAngle;

        public void ApplyAngles(float upDownPhase, float innerPhase)
        {
            Vector3 eulerAngles = myTransform.localEulerAngles;
            eulerAngles.x = Mathf.Sin(innerPhase + phaseOffset) * maxInnerAngle - spineParent.finAngle * softness;
            eulerAngles.z = initialZAngle + upDownPhase * downZDeltaAngle;
            myTransform.localEulerAngles = eulerAngles;
        }
    }
}
