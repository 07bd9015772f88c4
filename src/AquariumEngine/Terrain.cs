/*
 * Answers height, normal, colour and line-of-sight queries over a grid of TModule cells, one per
 * unit square in x and z. Each point query floors world x and z to a cell, clamps it to 0..54 by
 * 0..24, and passes the clamped fraction inside that cell to the module's bilinear interpolation.
 * IsVisible walks cells along a line and compares each cell's highest corner with the line's
 * height.
 */
using UnityEngine;

using Random = UnityEngine.Random;

namespace AquariumEngine
{
    public class Terrain
    {
        public Mesh mesh;
        public TModule[,] modules;

        public Terrain()
        {
        }

        public Vector3 GetNormalAtPosition(Vector3 position)
        {
            int x = Mathf.FloorToInt(position.x);
            int z = Mathf.FloorToInt(position.z);

            // Points outside the grid fall onto edge cells, and their fraction is clamped to 0..1.
            // For example, x = 60.3 reads cell 54 at fraction 1, and x = -2 reads cell 0 at
            // fraction 0.
            x = Mathf.Clamp(x, 0, 54);
            z = Mathf.Clamp(z, 0, 24);

            Vector2 pos;
            pos.x = Mathf.Clamp01(position.x - x);
            pos.y = Mathf.Clamp01(position.z - z);

            return modules[x, z].getNormal(pos);
        }

        public float GetHeightAtPosition(Vector3 position)
        {
            int x = Mathf.FloorToInt(position.x);
            int z = Mathf.FloorToInt(position.z);

            x = Mathf.Clamp(x, 0, 54);
            z = Mathf.Clamp(z, 0, 24);

            Vector2 pos;
            pos.x = Mathf.Clamp01(position.x - x);
            pos.y = Mathf.Clamp01(position.z - z);

            return modules[x, z].getHeight(pos);
        }

        public float GetColorAtPosition(Vector3 position)
        {
            int x = Mathf.FloorToInt(position.x);
            int z = Mathf.FloorToInt(position.z);

            x = Mathf.Clamp(x, 0, 54);
            z = Mathf.Clamp(z, 0, 24);

            Vector2 pos;
            pos.x = Mathf.Clamp01(position.x - x);
            pos.y = Mathf.Clamp01(position.z - z);

            return modules[x, z].getColor(pos);
        }

        public float GetMaxHeightAtPosition(Vector3 position)
        {
            return GetMaxHeightAtPosition(position.x, position.z);
        }

        /// <summary>
        /// Returns the cell's highest corner, not the interpolated height, so occlusion tests use
        /// an upper bound.
        /// </summary>
        public float GetMaxHeightAtPosition(float x, float z)
        {
            int xi = Mathf.FloorToInt(x);
            int zi = Mathf.FloorToInt(z);

            xi = Mathf.Clamp(xi, 0, 54);
            zi = Mathf.Clamp(zi, 0, 24);

            return modules[xi, zi].maxHeight;
        }

        /// <summary>
        /// Steps one cell at a time along the longer axis from the source cell to the target cell,
        /// both included. It returns false as soon as a cell's max height reaches the line height
        /// at that step; when both points share a cell, only that cell is tested, against src.y.
        /// </summary>
        public bool IsVisible(Vector3 src, Vector3 trg)
        {
            int srcX = Mathf.FloorToInt(src.x);
            int srcZ = Mathf.FloorToInt(src.z);

            int trgX = Mathf.FloorToInt(trg.x);
            int trgZ = Mathf.FloorToInt(trg.z);

            int dx = trgX - srcX;
            int dz = trgZ - srcZ;

            if (Mathf.Abs(dx) > Mathf.Abs(dz))
            {
                // In this branch |dx| > |dz|, so |dx| is at least 1 and the divisions are defined;
                // deltaZ and deltaH are the per-step changes in z and height.
                float deltaZ = dz / Mathf.Abs((float)dx);
                float deltaH = (trg.y - src.y) / Mathf.Abs(dx);

                if (dx > 0)
                {
                    for (int i = 0; i <= dx; ++i)
                    {
                        if (GetMaxHeightAtPosition(srcX + i, srcZ + Mathf.RoundToInt(deltaZ * i)) >= src.y + deltaH * i) return false;
                    }
                }
                else
                {
                    // With i counting down to dx, subtracting deltaZ * i and deltaH * i moves z
                    // and height forward by |i| steps.
                    for (int i = 0; i >= dx; --i)
                    {
                        if (GetMaxHeightAtPosition(srcX + i, srcZ - Mathf.RoundToInt(deltaZ * i)) >= src.y - deltaH * i) return false;
                    }
                }
            }
            else
            {
                // Math.Max(1, …) keeps the divisor non-zero when dz = 0, which here means dx = 0
                // too.
                float deltaX = dx / Mathf.Max(1f, Mathf.Abs((float)dz));
                float deltaH = (trg.y - src.y) / Mathf.Max(1, Mathf.Abs(dz));

                if (dz > 0)
                {
                    for (int i = 0; i <= dz; ++i)
                    {
                        if (GetMaxHeightAtPosition(srcX + Mathf.RoundToInt(deltaX * i), srcZ + i) >= src.y + deltaH * i) return false;
                    }
                }
                else
                {
                    for (int i = 0; i >= dz; --i)
                    {
                        // Mirrors the negative-dx loop: with i counting down, subtracting deltaX *
                        // i advances x by |i| steps.
                        if (GetMaxHeightAtPosition(srcX - Mathf.RoundToInt(deltaX * i), srcZ + i) >= src.y - deltaH * i) return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Uses strict bounds inside the 55 by 25 area, shrunk by offset on every side; offset 2
        /// accepts x in (2, 53) and z in (2, 23).
        /// </summary>
        public bool isInsideArea(Vector3 pos, int offset = 0)
        {
            return pos.x > offset && pos.x < 55 - offset && pos.z > offset && pos.z < 25 - offset;
        }
    }

}
