/*
 * Shared settings for the fin bones: tilt range, starting z angle, softness, and the nearest
 * FEBoneSpine, whose finAngle the subclasses read.
 */
using UnityEngine;

namespace AquariumEngine
{
    public class FEBoneFin : FEBone
    {
        public float downZDeltaAngle = 90f;
        public float initialZAngle;
        public float softness = 1f;
        protected FEBoneSpine _spineParent;

        public FEBoneSpine spineParent
        {
            get
            {
                if (_spineParent == null && myTransform.parent != null)
                {
                    // The search begins at the parent, so a spine on the fin's own object is
                    // ignored, and a miss is retried on every read.
                    _spineParent = myTransform.parent.GetComponentInParent<FEBoneSpine>();
                }
                return _spineParent;
            }
        }
    }
}
