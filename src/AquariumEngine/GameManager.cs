using UnityEngine;

namespace AquariumEngine
{
    /// <summary>
    /// The scene's game manager; its fields are set in the inspector.
    /// </summary>
    public class GameManager : MonoBehaviour
    {
        public static GameManager Instance { get; private set; }

        /// <summary>
        /// An object with a Camera that ShadowMapGenerator copies for its renders.
        /// </summary>
        public GameObject ShadowCameraPrefab;

        void Awake()
        {
            Instance = this;
        }
    }
}
