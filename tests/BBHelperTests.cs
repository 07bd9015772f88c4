using CalbeVio;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class BBHelperTests : HostTest
    {
        // A child at (0, 0, 1) of a parent at (1, 2, 3) turned (180, 90, 90) and scaled 2: Z 90, X 180,
        // Y 90 take x to -y, y to z, z to -x, so v of the parent is 2 (-v.z, -v.x, v.y) + (1, 2, 3).
        private static GameObject Child()
        {
            Transform parent = new GameObject("parent").transform;
            parent.localPosition = new Vector3(1, 2, 3);
            parent.localEulerAngles = new Vector3(180, 90, 90);
            parent.localScale = new Vector3(2, 2, 2);
            GameObject child = new GameObject("child");
            child.transform.SetParent(parent, false);
            child.transform.localPosition = new Vector3(0, 0, 1);
            return child;
        }

        private static void Near(float x, float y, float z, Vector3 actual)
        {
            Assert.True((new Vector3(x, y, z) - actual).sqrMagnitude < 1e-7f, actual.ToString());
        }

        // centre (0, 1, 0), ends 3 / 2 - 0.5 = 1 either side along the axis
        [Theory]
        [InlineData(0, -1f, 0f, 5f, -1f, 4f, 5f)]  // (1, 1, 1) and (-1, 1, 1) in the parent
        [InlineData(1, -1f, 2f, 7f, -1f, 2f, 3f)]  // (0, 2, 1) and (0, 0, 1)
        [InlineData(2, -3f, 2f, 5f, 1f, 2f, 5f)]   // (0, 1, 2) and (0, 1, 0)
        public void CollidersAreInWorldSpace(int direction, float ax, float ay, float az, float bx, float by, float bz)
        {
            CapsuleCollider capsule = Child().AddComponent<CapsuleCollider>();
            capsule.center = new Vector3(0, 1, 0);
            capsule.height = 3;
            capsule.direction = direction;
            CapsuleColliderInfo info = BBHelper.GetCapusleColliderInfo(capsule);
            Near(ax, ay, az, info.positionA);
            Near(bx, by, bz, info.positionB);
            SphereCollider sphere = capsule.gameObject.AddComponent<SphereCollider>();
            sphere.center = new Vector3(1, 0, 0);
            Near(-1, 0, 3, BBHelper.GetSphereColliderPInfo(sphere).position);  // (1, 0, 1) in the parent
        }

        // a runs from (0, 0) to (4, 2) in XZ
        [Theory]
        [InlineData(1f, 2f, 3f, 0f, true)]   // z = 3 - x meets z = x / 2 at (2, 1)
        [InlineData(0f, 1f, 4f, 3f, false)]  // parallel
        [InlineData(5f, 2f, 7f, 0f, false)]  // z = 7 - x meets it at x = 14 / 3, past a's end
        public void SegmentsIntersectInXZ(float x0, float z0, float x1, float z1, bool hit)
        {
            Assert.Equal(hit, BBHelper.CheckLineIntersection(new Vector3(0, 5, 0), new Vector3(4, 5, 2),
                new Vector3(x0, 0, z0), new Vector3(x1, 0, z1), out Vector3 point));
            if (hit)
            {
                Near(2, 0, 1, point);
            }
        }

        // shooter at (1, 0, 1), shot speed 5
        [Theory]
        [InlineData(4f, 0f, 4f, 4f, 5f)]         // 3 away: 9 + 16t^2 = 25t^2, t = 1
        [InlineData(11f, -3f, 4f, 6f, 7.66667f)] // 10 away, |v| = 5, linear: t = -100 / (2 * -30) = 5/3
        [InlineData(11f, 0f, 10f, 11f, 1f)]      // 100 + 100t^2 = 25t^2 has no root: t = 0
        public void InterceptsAMovingTarget(float tx, float vx, float vz, float x, float z)
        {
            Near(x, 0, z, BBHelper.FirstOrderIntercept(new Vector3(1, 0, 1), 5, new Vector3(tx, 0, 1), new Vector3(vx, 0, vz)));
        }

        // limits 350..10 wrap past 0 to -10..10; 90 to 270 is clamped as it is
        [Theory]
        [InlineData(340f, 350f, 10f, -10f)]
        [InlineData(100f, 120f, 240f, 120f)]
        public void ClampsAngles(float angle, float min, float max, float expected)
        {
            Assert.Equal(expected, BBHelper.ClampAngle(angle, min, max));
        }

        [Fact]
        public void HierarchySettersReachGrandchildren()
        {
            GameObject grandchild = new GameObject("grandchild");
            grandchild.transform.SetParent(Child().transform, false);
            grandchild.transform.parent.parent.gameObject.SetLayerRecursively(9);
            grandchild.transform.parent.parent.gameObject.SetStaticRecursively(true);
            Assert.True(grandchild.layer == 9 && grandchild.isStatic);
        }

        [Fact]
        public void WorkedExamplesOfTheDocComments()
        {
            Vector2 r = BBHelper.RotateAroundY(new Vector2(1, 0), 90);
            Near(0, -1, 0, new Vector3(r.x, r.y, 0));
            BBHelper.getAngles(new Vector3(0, 0, -1), out float pitch, out float yaw);
            Assert.Equal(0f, yaw, 4);
            BBHelper.getAngles(new Vector3(-1, 0, 0), out pitch, out yaw);
            Assert.Equal(90f, yaw, 4);
            CapsuleColliderInfo info = BBHelper.GetCapusleColliderInfo(new GameObject("c").AddComponent<CapsuleCollider>());
            Near(0, 0.5f, 0, info.positionA);  // height 2, radius 0.5
            Near(0, -0.5f, 0, info.positionB);
        }
    }
}
