/*
 * Static helpers for math and scene work: 2D rotation, world-space collider geometry, XZ-plane
 * distances and angles, angle clamping, segment intersection, intercept aiming, cubic
 * interpolation, and recursive layer and static setters. It also caches a DateTime tick count that
 * Updatesystemticks refreshes and GetSystemTicks returns.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine;


namespace CalbeVio
{
    public static class BBHelper
    {
        /// <summary>
        /// A DateTime tick is 100 ns. ticksPerMinute is 600,000,000, which fits in int, and because
        /// static fields initialise in textual order it sees ticksPerSecond already set.
        /// </summary>
        public static int ticksPerSecond = 10000000;
        public static int ticksPerMinute = ticksPerSecond * 60;
        /// <summary>
        /// Stays 0 until Updatesystemticks runs; readers get this cached value, not the live clock.
        /// </summary>
        static long systemTicks = 0;

        /// <summary>
        /// Rotates (x, y), read as an XZ-plane vector, by yAngle degrees; for example, (1, 0) at 90
        /// gives (0, -1).
        /// </summary>
        public static Vector2 RotateAroundY(Vector2 input, float yAngle)
        {
            yAngle *= Mathf.Deg2Rad;
            float sinAngle = Mathf.Sin(yAngle);
            float cosAngle = Mathf.Cos(yAngle);
            return new Vector2(input.x * cosAngle + input.y * sinAngle, input.y * cosAngle - input.x * sinAngle);
        }

        /// <summary>
        /// Computes the world positions of the two end-sphere centres, each height/2 − radius from
        /// center along the axis (0 = x, 1 = y, anything else = z). Height 2 with radius 0.5 gives
        /// ±0.5. The radius stays in local units.
        /// </summary>
        public static CapsuleColliderInfo GetCapusleColliderInfo(CapsuleCollider cc)
        {
            CapsuleColliderInfo ret;
            ret.positionA = cc.center;
            ret.positionB = cc.center;
            ret.radius = cc.radius;
            float offset = cc.height * 0.5f - cc.radius;
            switch (cc.direction)
            {
                case 0: ret.positionA.x += offset; ret.positionB.x -= offset; break;
                case 1: ret.positionA.y += offset; ret.positionB.y -= offset; break;
                default: ret.positionA.z += offset; ret.positionB.z -= offset; break;
            }

            Transform tr = cc.transform;
            ret.positionA = tr.TransformPoint(ret.positionA);
            ret.positionB = tr.TransformPoint(ret.positionB);

            return ret;
        }

        public static SphereColliderInfo GetSphereColliderPInfo(SphereCollider sc)
        {
            SphereColliderInfo ret;
            // Only the centre is transformed; the radius is the collider's local value.
            ret.position = sc.transform.TransformPoint(sc.center);
            ret.radius = sc.radius;
            return ret;
        }

        /// <summary>
        /// True only when the vectors are more than 90 degrees apart; perpendicular vectors give
        /// false.
        /// </summary>
        public static bool FacingEachOther(Vector3 a, Vector3 b)
        {
            return Vector3.Dot(a, b) < 0.0f;
        }

        public static float DistanceXZ(Vector3 a, Vector3 b)
        {
            float dx = a.x - b.x;
            float dz = a.z - b.z;
            return Mathf.Sqrt(dx * dx + dz * dz);
        }

        /// <summary>
        /// x is the elevation above the XZ plane. y is the heading where a vector along -z gives 0
        /// and one along -x gives 90; getAnglesRad returns the same values in radians.
        /// </summary>
        public static void getAngles(Vector3 dirVec, out float x, out float y)
        {
            x = Mathf.Atan2(dirVec.y, Mathf.Sqrt(dirVec.x * dirVec.x + dirVec.z * dirVec.z)) * Mathf.Rad2Deg;
            y = Mathf.Atan2(-dirVec.x, -dirVec.z) * Mathf.Rad2Deg;
        }

        public static void getAnglesRad(Vector3 dirVec, out float x, out float y)
        {
            x = Mathf.Atan2(dirVec.y, Mathf.Sqrt(dirVec.x * dirVec.x + dirVec.z * dirVec.z));
            y = Mathf.Atan2(-dirVec.x, -dirVec.z);
        }

        /// <summary>
        /// For angles below 90 or above 270, the angle and any limit above 180 are shifted into
        /// -180..180 before clamping. For example, angle 350 with limits 300..60 becomes -10 within
        /// -60..60; angles from 90 to 270 are clamped as given.
        /// </summary>
        public static float ClampAngle(float angle, float min, float max)
        {
            if (angle < 90 || angle > 270)
            {
                if (angle > 180) angle -= 360;
                else if (angle < -180) angle += 360;
                if (max > 180) max -= 360;
                if (min > 180) min -= 360;
            }
            angle = Mathf.Clamp(angle, min, max);
            return angle;
        }

        /// <summary>
        /// Casts each value of T. T is unconstrained, so a non-enum type makes Enum.GetValues
        /// throw.
        /// </summary>
        public static IEnumerable<T> GetValues<T>()
        {
            return Enum.GetValues(typeof(T)).Cast<T>();
        }

        public static Vector3 ClampVector3(Vector3 src, Vector3 min, Vector3 max)
        {
            src.x = Mathf.Clamp(src.x, min.x, max.x);
            src.y = Mathf.Clamp(src.y, min.y, max.y);
            src.z = Mathf.Clamp(src.z, min.z, max.z);
            return src;
        }

        /// <summary>
        /// y passes through unchanged.
        /// </summary>
        public static Vector3 ClampVector3XZ(Vector3 src, Vector3 min, Vector3 max)
        {
            src.x = Mathf.Clamp(src.x, min.x, max.x);
            src.z = Mathf.Clamp(src.z, min.z, max.z);
            return src;
        }

        /// <summary>
        /// Each axis uses SmoothDampAngle, which goes the short way around 360. The caller must
        /// keep velocity between calls because it holds the damping state.
        /// </summary>
        public static Vector3 SmoothDampAngles(Vector3 src, Vector3 target, ref Vector3 velocity, float time)
        {
            src.x = Mathf.SmoothDampAngle(src.x, target.x, ref velocity.x, time);
            src.y = Mathf.SmoothDampAngle(src.y, target.y, ref velocity.y, time);
            src.z = Mathf.SmoothDampAngle(src.z, target.z, ref velocity.z, time);

            return src;
        }

        /// <summary>
        /// Inclusive at both ends, whichever of a and b is larger.
        /// </summary>
        public static bool FloatInBetween(float test, float a, float b)
        {
            return ((test >= a && test <= b) || (test <= a && test >= b));
        }

        /// <summary>
        /// Intersects the two segments in the XZ plane with the determinant formula, and parallel
        /// or collinear lines return false. The hit counts only if it lies within both segments' x
        /// and z ranges, and hitPoint.y stays 0. Example: (0,0)–(2,2) against (0,2)–(2,0) gives
        /// denominator -8 and a hit at (1, 1).
        /// </summary>
        public static bool CheckLineIntersection(Vector3 aStart, Vector3 aEnd, Vector3 bStart, Vector3 bEnd, out Vector3 hitPoint)
        {
            hitPoint = Vector3.zero;
            float denominator = ((aStart.x - aEnd.x) * (bStart.z - bEnd.z)) - ((aStart.z - aEnd.z) * (bStart.x - bEnd.x));
            if (denominator == 0.0f) return false;
            else
            {
                hitPoint.x = ((bStart.x - bEnd.x) * (aStart.x * aEnd.z - aStart.z * aEnd.x) - (aStart.x - aEnd.x) * (bStart.x * bEnd.z - bStart.z * bEnd.x)) / denominator;
                hitPoint.z = ((bStart.z - bEnd.z) * (aStart.x * aEnd.z - aStart.z * aEnd.x) - (aStart.z - aEnd.z) * (bStart.x * bEnd.z - bStart.z * bEnd.x)) / denominator;
            }

            return
            (
                FloatInBetween(hitPoint.x, aStart.x, aEnd.x) &&
                FloatInBetween(hitPoint.z, aStart.z, aEnd.z) &&
                FloatInBetween(hitPoint.x, bStart.x, bEnd.x) &&
                FloatInBetween(hitPoint.z, bStart.z, bEnd.z)
            );
        }

        public static float AngleBetweenXZ(Vector3 a, Vector3 b)
        {
            // Unsigned angle from 0 to 180 between the XZ projections.
            return Vector2.Angle(new Vector2(a.x, a.z), new Vector2(b.x, b.z));
        }

        public static float SignedAngleBetweenXZ(Vector3 a, Vector3 b)
        {
            // Atan2 of the 2D cross and dot products gives -180..180; with a along x and b along z
            // the result is +90.
            return Mathf.Atan2(a.x * b.z - a.z * b.x, a.x * b.x + a.z * b.z) * Mathf.Rad2Deg;
        }

        /// <summary>
        /// Squared distance, so comparisons avoid a square root.
        /// </summary>
        public static float QLengthVector3XZ(Vector3 a, Vector3 b)
        {
            float dx = a.x - b.x;
            float dz = a.z - b.z;
            return dx * dx + dz * dz;
        }

        public static float QLengthVector3XZ(Vector3 a)
        {
            return a.x * a.x + a.z * a.z;
        }

        public static float QLengthVector3XY(Vector3 a)
        {
            return a.x * a.x + a.y * a.y;
        }

        public static float LengthVector3XZ(Vector3 a, Vector3 b)
        {
            float dx = a.x - b.x;
            float dz = a.z - b.z;
            return Mathf.Sqrt(dx * dx + dz * dz);
        }

        public static float LengthVector3XZ(Vector3 a)
        {
            return Mathf.Sqrt(a.x * a.x + a.z * a.z);
        }

        /// <summary>
        /// Predicts where a target moving at constant velocity will be when a shot from a fixed
        /// shooter at shotSpeed can reach it. A time of 0 returns the target's current position.
        /// </summary>
        public static Vector3 FirstOrderIntercept(
        Vector3 shooterPosition,
        float shotSpeed,
        Vector3 targetPosition,
        Vector3 targetVelocity)
        {
            Vector3 targetRelativePosition = targetPosition - shooterPosition;
            Vector3 targetRelativeVelocity = targetVelocity;
            float t = FirstOrderInterceptTime(
                        shotSpeed,
                        targetRelativePosition,
                        targetRelativeVelocity);
            return targetPosition + t * (targetRelativeVelocity);
        }

        /// <summary>
        /// Finds the earliest positive t for |P + V t| = s t, which expands to (V·V − s²) t² + 2
        /// (V·P) t + P·P = 0. Example: P = (10,0,0), V = (0,3,0), s = 5 gives roots -2.5 and 2.5,
        /// so t = 2.5, when the target is 12.5 away.
        /// </summary>
        public static float FirstOrderInterceptTime(
            float shotSpeed,
            Vector3 targetRelativePosition,
            Vector3 targetRelativeVelocity)
        {
            float velocitySquared = targetRelativeVelocity.sqrMagnitude;

            // A nearly stationary target returns 0, which means aim at its current position.
            if (velocitySquared < 0.001f)
            {
                return 0f;
            }

            float a = velocitySquared - shotSpeed * shotSpeed;

            // When the target is about as fast as the shot, the quadratic term vanishes and t = −c
            // / b, floored at 0.
            if (Mathf.Abs(a) < 0.001f)
            {
                float t = -targetRelativePosition.sqrMagnitude /
                    (2f * Vector3.Dot(
                        targetRelativeVelocity,
                        targetRelativePosition));
                return Mathf.Max(t, 0f);
            }

            float b = 2f * Vector3.Dot(targetRelativeVelocity,
                targetRelativePosition);
            float c = targetRelativePosition.sqrMagnitude;
            float determinant = b * b - 4f * a * c;

            if (determinant > 0f)
            {
                float t1 = (-b + Mathf.Sqrt(determinant)) / (2f * a);
                float t2 = (-b - Mathf.Sqrt(determinant)) / (2f * a);
                // Picks the smaller positive root; when neither root is positive, it returns 0.
                if (t1 > 0f)
                {
                    if (t2 > 0f)
                        return Mathf.Min(t1, t2);
                    else
                        return t1;
                }
                else
                    return Mathf.Max(t2, 0f);
            }
            else if (determinant < 0f)
                return 0f;
            else
                return Mathf.Max(-b / (2f * a), 0f);
        }

        /// <summary>
        /// Component-wise minimum and maximum, for both the Vector2 and Vector3 overloads.
        /// </summary>
        public static Vector2 Min(Vector2 a, Vector2 b)
        {
            return new Vector2(Math.Min(a.x, b.x), Math.Min(a.y, b.y));
        }
        public static Vector2 Max(Vector2 a, Vector2 b)
        {
            return new Vector2(Math.Max(a.x, b.x), Math.Max(a.y, b.y));
        }
        public static Vector3 Min(Vector3 a, Vector3 b)
        {
            return new Vector3(Math.Min(a.x, b.x), Math.Min(a.y, b.y), Math.Min(a.z, b.z));
        }
        public static Vector3 Max(Vector3 a, Vector3 b)
        {
            return new Vector3(Math.Max(a.x, b.x), Math.Max(a.y, b.y), Math.Max(a.z, b.z));
        }

        /// <summary>
        /// The weights are the reverse of Mathf.Lerp: amount 1 returns from and 0 returns to.
        /// Amount 0.25 from 0 to 10 gives 7.5.
        /// </summary>
        public static float SmoothLerp(float from, float to, float amount)
        {
            return from * amount + to * (1f - amount);
        }

        /// <summary>
        /// A Catmull-Rom cubic that returns y1 at mu 0 and y2 at mu 1; y0 and y3 set the end
        /// tangents, for example (y2 − y0)/2 at y1.
        /// </summary>
        public static float SmoothLerp(float y0, float y1, float y2, float y3, float mu)
        {
            float a, b, c, d;
            float mu2 = mu * mu;

            a = -0.5f * y0 + 1.5f * y1 - 1.5f * y2 + 0.5f * y3;
            b = y0 - 2.5f * y1 + 2f * y2 - 0.5f * y3;
            c = -0.5f * y0 + 0.5f * y2;
            d = y1;

            return a * mu * mu2 + b * mu2 + c * mu + d;
        }

        /// <summary>
        /// Compares each component with Mathf.Approximately; all must match.
        /// </summary>
        public static bool Approximately(Vector3 a, Vector3 b)
        {
            return (Mathf.Approximately(a.x, b.x) && Mathf.Approximately(a.y, b.y) && Mathf.Approximately(a.z, b.z));
        }

        public static bool Approximately(Vector2 a, Vector2 b)
        {
            return Mathf.Approximately(a.x, b.x) && Mathf.Approximately(a.y, b.y);
        }

        public static void Updatesystemticks()
        {
            // Reads the local wall-clock time into the cache once per call.
            systemTicks = DateTime.Now.Ticks;
        }

        public static long GetSystemTicks()
        {
            return systemTicks;
        }

        /// <summary>
        /// Extension method that sets the layer on obj and every descendant, depth first.
        /// </summary>
        public static void SetLayerRecursively(this GameObject obj, int layer)
        {
            obj.layer = layer;
            foreach (Transform trans in obj.transform)
            {
                trans.gameObject.SetLayerRecursively(layer);
            }
        }

        public static void SetStaticRecursively(this GameObject obj, bool shouldBeStatic)
        {
            // Extension method that sets the static flag on obj and every descendant, depth first.
            obj.isStatic = shouldBeStatic;
            foreach (Transform trans in obj.transform)
            {
                trans.gameObject.SetStaticRecursively(shouldBeStatic);
            }
        }
    }
}
