/*
 * Holds the per-cell terrain data. TModule keeps each quantity as two base corners plus
 * differences, so height, colour and normal at a fractional position come from bilinear
 * interpolation. TModuleCreator only groups two triangles, a rectangle and a type byte.
 */
using UnityEngine;
using KUtility;

using Random = UnityEngine.Random;

namespace AquariumEngine
{
    public class TModuleCreator
    {
        public Triangle t1;
        public Triangle t2;
        public MyRect rect;
        public byte type;
    }

    public class TModule
    {
        private float h_0;
        private float h_1;
        private float hd_0_2;
        private float hd_1_3;

        private Vector3 n_0;
        private Vector3 n_1;
        private Vector3 nd_0_2;
        private Vector3 nd_1_3;

        private float c_0;
        private float c_1;
        private float cd_0_2;
        private float cd_1_3;

        private TModule() { }

        public float maxHeight { get; private set; }

        public byte type { get; private set; }

        /// <summary>
        /// Corners 0 and 2 lie along the pos.y = 0 edge and corners 1 and 3 along pos.y = 1; the
        /// first of each pair is at pos.x = 0.
        /// </summary>
        public static TModule getTModule(float h0, float h1, float h2, float h3,
            Vector3 n0, Vector3 n1, Vector3 n2, Vector3 n3,
            float c0, float c1, float c2, float c3, byte type)
        {
            TModule m = new TModule();

            m.h_0 = h0; m.h_1 = h1; m.hd_0_2 = h2 - m.h_0; m.hd_1_3 = h3 - m.h_1;
            m.n_0 = n0; m.n_1 = n1; m.nd_0_2 = n2 - m.n_0; m.nd_1_3 = n3 - m.n_1;
            // The highest corner, which Terrain uses as an occlusion bound.
            m.maxHeight = Mathf.Max(h0, Mathf.Max(h1, Mathf.Max(h2, h3)));
            m.c_0 = c0; m.c_1 = c1; m.cd_0_2 = c2 - m.c_0; m.cd_1_3 = c3 - m.c_1;
            m.type = type;

            return m;
        }

        /// <summary>
        /// Example: corner heights 0, 1, 2, 3 at pos (0.5, 0.5) give xPos1 = 1 and xPos2 = 2, so
        /// the result is 1.5.
        /// </summary>
        public float getHeight(Vector2 pos)
        {
            float xPos1 = h_0 + pos.x * hd_0_2;
            float xPos2 = h_1 + pos.x * hd_1_3;
            return xPos2 * pos.y + xPos1 * (1 - pos.y);
        }

        public float getColor(Vector2 pos)
        {
            float xPos1 = c_0 + pos.x * cd_0_2;
            float xPos2 = c_1 + pos.x * cd_1_3;
            return xPos2 * pos.y + xPos1 * (1 - pos.y);
        }

        /// <summary>
        /// The normal is blended linearly and not renormalised, so between corners its length can
        /// drop below 1.
        /// </summary>
        public Vector3 getNormal(Vector2 pos)
        {
            Vector3 xPos1 = n_0 + pos.x * nd_0_2;
            Vector3 xPos2 = n_1 + pos.x * nd_1_3;
            return xPos2 * pos.y + xPos1 * (1 - pos.y);
        }
    }
}
