/*
 * Poses a pelvic fin from the spine's finAngle and the up/down phase. It also copies the belly
 * bone's current y offset so the fin moves down with the swelling belly.
 */
using UnityEngine;

namespace AquariumEngine
{
    public class FEBonePelvicFin : FEBoneFin
    {
        public FEBoneBelly bellyBone;
        public float baseXAngle;
        /// <summary>
        /// float.MaxValue means the rest y has not been captured yet. It is taken from the local
        /// position on the first offset change.
        /// </summary>
        private float _orgYPos = float.MaxValue;
        private float _yOffsetPosition = 0;
        public float yOffsetPosition
        {
            get
            {
                return _yOffsetPosition;
            }
            private set
            {
                if (_yOffsetPosition != value)
                {
                    _yOffsetPosition = value;
                    Vector3 pos = myTransform.localPosition;
                    if (_orgYPos == float.MaxValue)
                    {
                        _orgYPos = pos.y;
                    }
                    pos.y = _orgYPos + _yOffsetPosition;
                    myTransform.localPosition = pos;
                }
            }
        }

        public void ApplyAngles(float upDownPhase)
        {
            myTransform.localEulerAngles = new Vector3(baseXAngle - spineParent.finAngle * softness, 0, initialZAngle + upDownPhase * downZDeltaAngle);
            // bellyBone must be assigned. This copies whatever offset the belly last set, so
            // setting the belly phase first keeps the two in step within an update.
            yOffsetPosition = bellyBone.yOffsetPosition;
        }
    }
}
