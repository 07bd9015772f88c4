/*
 * Poses a back fin the same way as the anal fin with both signs reversed. The spine's finAngle is
 * added to x, and the up/down phase tilts z the opposite way.
 */
using UnityEngine;

namespace AquariumEngine
{
    public class FEBoneBackFin : FEBoneFin
    {
        public float phaseOffset;
        public float maxInnerAngle;

        public void ApplyAngles(float upDownPhase, float innerPhase)
        {
            Vector3 eulerAngles = myTransform.localEulerAngles;
            eulerAngles.x = Mathf.Sin(innerPhase + phaseOffset) * maxInnerAngle + spineParent.finAngle * softness;
            eulerAngles.z = initialZAngle + upDownPhase * -downZDeltaAngle;
            myTransform.localEulerAngles = eulerAngles;
        }
    }
}
