/*
 * Builds a small fish skeleton from bone components, drives each bone with phase values and checks
 * the resulting local angles, scale and position. A second test checks how the eye picks between
 * its minimum and maximum limits depending on the sign of each phase.
 */
using AquariumEngine;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class FishSkeletonTests : HostTest
    {
        private const float Pi = (float)System.Math.PI;

        /// <summary>
        /// Makes a named object under the parent's transform, or at the root when the parent is
        /// null, and adds the bone component. The false argument keeps local values as set, so each
        /// test can give local positions directly.
        /// </summary>
        private static T Bone<T>(Component parent, string name) where T : Component
        {
            GameObject bone = new GameObject(name);
            bone.transform.SetParent(parent ? parent.transform : null, false);
            return bone.AddComponent<T>();
        }

        private static void Near(float x, float y, float z, Vector3 actual)
        {
            // A squared distance under 1e-6 allows about 0.001 of error on each vector.
            Assert.True((new Vector3(x, y, z) - actual).sqrMagnitude < 1e-6f, actual.ToString());
        }

        [Fact]
        public void PosesAFishBuiltAsAPrefab()
        {
            FEBoneSpine spine = Bone<FEBoneSpine>(null, "spine");
            spine.finAngle = 10;
            // The tail has no bone component. The test expects the anal fin's parent to be null,
            // while the pelvic fin's parent is its direct parent, the belly.
            Transform tail = new GameObject("tail").transform;
            tail.SetParent(spine.transform, false);
            FEBoneAnalFin anal = Bone<FEBoneAnalFin>(tail, "anal");
            anal.phaseOffset = Pi / 2;
            anal.maxInnerAngle = 30;
            anal.initialZAngle = 5;
            FEBoneBackFin back = Bone<FEBoneBackFin>(spine, "back");
            back.maxInnerAngle = 20;
            back.softness = 0.5f;
            FEBonePectoralFin pectoral = Bone<FEBonePectoralFin>(spine, "pectoral");
            pectoral.minAngle = 10;
            pectoral.rangeAngle = 40;
            pectoral.phaseOffset = Pi / 4;
            FEBoneBelly belly = Bone<FEBoneBelly>(spine, "belly");
            belly.maxYDisplace = 0.2f;
            belly.transform.localPosition = new Vector3(0, -0.3f, 0);
            FEBonePelvicFin pelvic = Bone<FEBonePelvicFin>(belly, "pelvic");
            pelvic.bellyBone = belly;
            pelvic.baseXAngle = 30;
            pelvic.transform.localPosition = new Vector3(0, -0.5f, 0);
            FEBoneGill gill = Bone<FEBoneGill>(spine, "gill");
            FEBoneLowerJar jaw = Bone<FEBoneLowerJar>(spine, "jaw");
            jaw.openAngle = 20;

            // Each bone is posed by its own call. The belly is set before the pelvic fin, whose
            // expected position follows the belly's displacement.
            anal.ApplyAngles(0.5f, 0);
            back.ApplyAngles(-0.5f, Pi / 2);
            pectoral.ApplyAngles(Pi, 0.5f);
            belly.SetPhase(0.5f);
            pelvic.ApplyAngles(0.5f);
            gill.SetOpen(0.5f);
            jaw.SetOpen(0.5f);

            Assert.Same(belly, pelvic.parent);
            Assert.Null(anal.parent);
            Near(20, 0, 50, anal.transform.localEulerAngles);     // sin(pi/2) 30 - 10; 5 + 0.5 * 90
            Near(25, 0, 45, back.transform.localEulerAngles);     // 20 + 10 * 0.5; -0.5 * -90
            Near(0, 30, 0, pectoral.transform.localEulerAngles);  // 10 + (1 + sin(pi - pi/2)) / 2 * 40 * 0.5
            Near(20, 0, 45, pelvic.transform.localEulerAngles);   // 30 - 10; 0.5 * 90
            Near(1, 1, 1.75f, belly.transform.localScale);        // 1 + 0.5 * 1.5
            Near(0, -0.4f, 0, belly.transform.localPosition);     // -0.3 - 0.5 * 0.2
            // The pelvic fin moves by the belly's own offset of -0.1 from its base position of
            // -0.5.
            Near(0, -0.6f, 0, pelvic.transform.localPosition);
            Near(0, 7.5f, 0, gill.transform.localEulerAngles);    // 0.5 * 15
            // A jaw openAngle of 20 opened halfway gives 10 around Z.
            Near(0, 0, 10, jaw.transform.localEulerAngles);

            // At phase 0 both bones return to their base positions, so displacement is computed
            // from the stored base each time rather than added to the current position.
            belly.SetPhase(0);
            pelvic.ApplyAngles(0);
            Near(0, -0.3f, 0, belly.transform.localPosition);
            Near(0, -0.5f, 0, pelvic.transform.localPosition);
        }

        [Theory]
        [InlineData(-0.5f, 0.5f, 10f, 20f)]  // up: max.y 20 * 0.5; back: -min.x 40 * -0.5
        [InlineData(0.5f, -0.5f, 5f, 15f)]   // down: -min.y 10 * -0.5; forward: max.x 30 * 0.5
        public void EyeTakesMinForNegativeAndMaxForPositivePhase(float fb, float ud, float x, float y)
        {
            // The up/down phase sets the X angle from the y limits, and the forward/back phase
            // sets the Y angle from the x limits. A negative phase multiplies the negated minimum,
            // so -40 times -0.5 gives 20.
            FEBoneEye eye = Bone<FEBoneEye>(null, "eye");
            eye.maxEyeAngle = new Vector2(30, 20);
            eye.minEyeAngle = new Vector2(40, 10);
            eye.SetEyePosition(fb, ud);
            Near(x, y, 0, eye.transform.localEulerAngles);
        }
    }
}
