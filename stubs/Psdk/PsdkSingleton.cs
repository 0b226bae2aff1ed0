// Stands in for the game maker's ad/billing/analytics SDK: the SDK's own access point to its
// components, one instance on its own GameObject, made on first use and again after it was destroyed.
using UnityEngine;

namespace TabTale.Plugins.PSDK
{
    public static class PsdkSingleton<T> where T : MonoBehaviour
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
