/*
 * Asks ShadowMapGenerator for a 4 pixel shadow map of a three-level hierarchy under an Aquarium.
 * The tests check where its camera is placed and sized over the tank, which layers the objects
 * have during and after the render, the pixels returned, and reuse of the camera on a second call.
 */
using System.Linq;
using AquariumEngine;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class ShadowMapTests : HostTest
    {
        private readonly GameObject[] _objects = new GameObject[3];
        private int[] _layersInRender;
        private Texture2D _map;

        public ShadowMapTests()
        {
            GameObject prefab = new GameObject("ShadowCamera");
            prefab.AddComponent<Camera>();
            // The generator gets its camera from this prefab, registered on a GameManager.
            new GameObject("GameManager").AddComponent<GameManager>().ShadowCameraPrefab = prefab;
            for (int i = 0; i < 3; i++)
            {
                // The three objects start on layers 0, 7 and 14, so a change during rendering and
                // a restore afterwards can both be seen.
                _objects[i] = new GameObject(new[] { "Aquarium", "Fish", "Fin" }[i]) { layer = 7 * i };
                _objects[i].transform.SetParent(i > 0 ? _objects[i - 1].transform : null, false);
            }
            _objects[0].AddComponent<Aquarium>();
        }

        private Camera Render(Vector3 aquaSize)
        {
            // Clearing the map first means a non-null map afterwards proves that this call's
            // callback ran.
            _map = null;
            ShadowMapGenerator.StartComputeShadowMapTex(4, aquaSize, tex =>
            {
                _map = tex;
                // The layers are read inside the callback, so they show the state at render time.
                _layersInRender = _objects.Select(o => o.layer).ToArray();
            });
            // Exactly one camera must sit under the generator's parent object.
            return Assert.Single(ShadowMapGenerator.ParentGO.transform.Cast<Transform>()).GetComponent<Camera>();
        }

        [Fact]
        public void RendersTheAquariumFromAbove()
        {
            Camera camera = Render(new Vector3(40, 12, 20));
            // over the middle of a 40 by 20 tank: half-height 20 / 2, aspect 40 / 20
            Assert.Equal(new Vector3(20, 12, 10), camera.transform.TransformPoint(Vector3.zero));
            Assert.Equal(10f, camera.orthographicSize);
            Assert.Equal(2f, camera.aspect);
            // During the render every object is on layer 11, and afterwards each returns to its
            // own layer.
            Assert.Equal(new[] { 11, 11, 11 }, _layersInRender);
            Assert.Equal(new[] { 0, 7, 14 }, _objects.Select(o => o.layer));
            Assert.Equal((4, 4), (_map.width, _map.height));
            Assert.All(Enumerable.Range(0, 16), i => Assert.Equal(new Color(0, 0, 0, 0), _map.GetPixel(i % 4, i / 4)));
        }

        [Fact]
        public void SecondCallReusesTheCamera()
        {
            Camera first = Render(new Vector3(40, 12, 20));
            // The second call moves the same camera over the middle of a 10 by 40 tank, with
            // half-height 40 / 2 and aspect 10 / 40.
            Assert.Same(first, Render(new Vector3(10, 6, 40)));
            Assert.Equal(new Vector3(5, 6, 20), first.transform.TransformPoint(Vector3.zero));
            Assert.Equal(20f, first.orthographicSize);
            Assert.Equal(0.25f, first.aspect);
            Assert.NotNull(_map);
        }
    }
}
