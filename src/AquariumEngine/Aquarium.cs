using UnityEngine;
using CalbeVio;

namespace AquariumEngine
{
    /// <summary>
    /// The tank whose objects are below this one; the last one woken is the current aquarium.
    /// </summary>
    public class Aquarium : MonoBehaviour
    {
        public static Aquarium currentAquarium;
        private int _layer;

        void Awake()
        {
            currentAquarium = this;
        }

        /// <summary>
        /// While on, the aquarium's objects are on the layer the shadow camera renders; off puts
        /// them back on the aquarium's own layer.
        /// </summary>
        public void PrepareShadowCreation(bool on)
        {
            if (on)
            {
                _layer = gameObject.layer;
            }
            gameObject.SetLayerRecursively(on ? ShadowMapGenerator.layer : _layer);
        }
    }

    public delegate void TexFinishedHandler(Texture2D tex);
}
