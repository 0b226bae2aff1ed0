// Stands in for the game maker's ad/billing/analytics SDK: the game's access point to the SDK
// wrapper, one instance on its own GameObject, made on first use and again after it was destroyed.
using UnityEngine;

namespace HyperCasual.PsdkSupport
{
    public static class Singleton<T> where T : MonoBehaviour
    {
        private static T instance;

        public static T Instance
        {
            get
            {
                if (!instance)
                {
                    instance = new GameObject(typeof(T).Name).AddComponent<T>();
                }
                return instance;
            }
        }
    }
}
