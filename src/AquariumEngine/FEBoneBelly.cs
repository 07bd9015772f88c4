/*
 * Swells the belly along local z and lowers it in y, both scaled by one belly phase. The resulting
 * y offset is readable so other bones, such as the pelvic fins, can follow it.
 */
using UnityEngine;

namespace AquariumEngine
{
    public class FEBoneBelly : FEBone
    {
        public float maxZScale = 1.5f;
        public float maxYDisplace = 0.16666f;
        /// <summary>
        /// float.MaxValue means the rest height has not been recorded yet. The first change of
        /// offset stores the current local y as the base.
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

        public void SetPhase(float bellyPhase)
        {
            // Example with the defaults: phase 0.5 gives a z scale of 1.75 and a y offset of
            // -0.08333.
            myTransform.localScale = new Vector3(1, 1, 1 + bellyPhase * maxZScale);
            yOffsetPosition = -bellyPhase * maxYDisplace;
        }
    }
}
