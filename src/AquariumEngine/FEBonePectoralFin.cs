/*
 * Sweeps a pectoral fin about local y between minAngle and minAngle + rangeAngle * angleReduce. (1
 * + sin) * 0.5 maps the sine of the shifted phase into 0..1.
 */
using UnityEngine;

namespace AquariumEngine
{
    public class FEBonePectoralFin : FEBoneFin
    {

        public float minAngle;
        public float rangeAngle;
        public float phaseOffset;

        public void ApplyAngles(float phase, float angleReduce = 1)
        {
            float angle = minAngle + (1 + Mathf.Sin(phase - phaseOffset * 2f)) * .5f * rangeAngle * angleReduce;
            myTransform.localEulerAngles = new Vector3(0, angle, 0);
        }
    }
}
