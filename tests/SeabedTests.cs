using AquariumEngine;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class SeabedTests : HostTest
    {
        // Corner (x, z) has height (x + 1)(z + 1) times k, normal (x, 1, z) and colour z.
        private static Terrain Seabed(float k)
        {
            Terrain seabed = new Terrain { modules = new TModule[55, 25] };
            for (int x = 0; x < 55; x++)
            {
                for (int z = 0; z < 25; z++)
                {
                    seabed.modules[x, z] = TModule.getTModule(k * (x + 1) * (z + 1), k * (x + 1) * (z + 2),
                        k * (x + 2) * (z + 1), k * (x + 2) * (z + 2), new Vector3(x, 1, z), new Vector3(x, 1, z + 1),
                        new Vector3(x + 1, 1, z), new Vector3(x + 1, 1, z + 1), z, z + 1, z, z + 1, 0);
                }
            }
            return seabed;
        }

        // (x, z) is sampled at (cx, cz) of the grid: normal (cx, 1, cz), colour cz
        [Theory]
        [InlineData(3.25f, 4.5f, 3.25f, 4.5f, 23.375f, 30f)]  // cell (3, 4): 4.25 * 5.5; top 5 * 6
        [InlineData(10f, 20f, 10f, 20f, 231f, 264f)]          // a corner: 11 * 21; top 12 * 22
        [InlineData(60.3f, 30f, 55f, 25f, 1456f, 1456f)]      // clamped to cell (54, 24): 56 * 26
        [InlineData(-3f, 7.5f, 0f, 7.5f, 8.5f, 18f)]          // clamped to cell (0, 7): 1 * 8.5; top 2 * 9
        public void SamplesTheSeabedClampedAtItsEdges(float x, float z, float cx, float cz, float height, float top)
        {
            Terrain seabed = Seabed(1);
            Vector3 p = new Vector3(x, 0, z);
            Assert.Equal(height, seabed.GetHeightAtPosition(p), 4);
            Assert.Equal(top, seabed.GetMaxHeightAtPosition(p));
            Assert.Equal(cz, seabed.GetColorAtPosition(p), 4);
            Vector3 n = seabed.GetNormalAtPosition(p);
            Assert.Equal(cx, n.x, 4);
            Assert.Equal(cz, n.z, 4);
        }

        // Flat seabed but cell (20, 12), whose top corner is 2. Each ray takes 8 steps along its
        // major axis and 4 along the other, so step 2 is that cell, at y0 + (y1 - y0) / 4:
        // 1.5 rising from 0.5 to 4.5 (blocked), 3 rising from 1 to 9 (clear).
        [Theory]
        [InlineData(18.5f, 11.5f, 26.5f, 15.5f)]  // +x
        [InlineData(22.5f, 13.5f, 14.5f, 9.5f)]   // -x
        [InlineData(19.5f, 10.5f, 23.5f, 18.5f)]  // +z
        [InlineData(21.5f, 14.5f, 17.5f, 6.5f)]   // -z
        public void SightIsBlockedWhereACellReachesTheRay(float sx, float sz, float tx, float tz)
        {
            Terrain seabed = Seabed(0);
            Vector3 n = new Vector3(0, 1, 0);
            seabed.modules[20, 12] = TModule.getTModule(0, 0, 0, 2, n, n, n, n, 0, 0, 0, 0, 0);
            Assert.False(seabed.IsVisible(new Vector3(sx, 0.5f, sz), new Vector3(tx, 4.5f, tz)));
            Assert.True(seabed.IsVisible(new Vector3(sx, 1, sz), new Vector3(tx, 9, tz)));
        }

        // offset 3 leaves x in (3, 52) and z in (3, 22), bounds excluded
        [Theory]
        [InlineData(3.5f, 21.5f, true)]
        [InlineData(3f, 12f, false)]
        [InlineData(52f, 12f, false)]
        [InlineData(27f, 3f, false)]
        [InlineData(27f, 22f, false)]
        public void AreaIsTheGridShrunkByTheOffset(float x, float z, bool inside)
        {
            Assert.Equal(inside, new Terrain().isInsideArea(new Vector3(x, 0, z), 3));
        }
    }
}
