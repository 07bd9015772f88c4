using UnityEngine;

namespace CalbeVio.Singleton
{
    /// <summary>
    /// The one component of type T in the scene. Instance finds it or creates it on an object of
    /// its own that is kept across scene loads; HasInstance only checks.
    /// </summary>
    public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T _instance;

        public static T Instance
        {
            get
            {
                if (!HasInstance)
                {
                    GameObject singleton = new GameObject(typeof(T).Name);
                    DontDestroyOnLoad(singleton);
                    _instance = singleton.AddComponent<T>();
                }
                return _instance;
            }
        }

        public static bool HasInstance
        {
            get
            {
                if (!_instance)
                {
                    _instance = FindObjectOfType<T>();
                }
                return _instance;
            }
        }
    }
}
