using System.Collections.Generic;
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
        private readonly Dictionary<GameObject, int> _layers = new Dictionary<GameObject, int>();

        void Awake()
        {
            currentAquarium = this;
        }

        /// <summary>
        /// While on, the aquarium's objects are on the layer the shadow camera renders; off puts
        /// each of them back on its own layer.
        /// </summary>
        public void PrepareShadowCreation(bool on)
        {
            if (on)
            {
                _layers.Clear();
                Remember(transform);
                gameObject.SetLayerRecursively(ShadowMapGenerator.layer);
                return;
            }
            foreach (KeyValuePair<GameObject, int> entry in _layers)
            {
                entry.Key.layer = entry.Value;
            }
        }

        private void Remember(Transform t)
        {
            _layers[t.gameObject] = t.gameObject.layer;
            foreach (Transform child in t)
            {
                Remember(child);
            }
        }
    }

    public delegate void TexFinishedHandler(Texture2D tex);
}
