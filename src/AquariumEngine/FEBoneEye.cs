/*
 * Rotates an eye bone. phaseUD drives the x angle and phaseFB the y angle, each scaled by
 * maxEyeAngle when positive and by the negated minEyeAngle when negative; for example, phaseUD
 * -0.5 with minEyeAngle.y 20 gives x = 10.
 */
using UnityEngine;

namespace AquariumEngine
{
    public class FEBoneEye : FEBone
    {
        public Vector2 maxEyeAngle;
        public Vector2 minEyeAngle;
        public void SetEyePosition(float phaseFB, float phaseUD) {
            myTransform.localEulerAngles = 
                new Vector3(
                ((phaseUD < 0) ? -minEyeAngle.y * phaseUD : maxEyeAngle.y * phaseUD),
                ((phaseFB < 0) ? -minEyeAngle.x * phaseFB : maxEyeAngle.x * phaseFB),
                0);
        }
    }
}
