// Stands in for the game maker's ad/billing/analytics SDK: the SDK's own access point to its
// components, the same one instance that Singleton<T> gives.
using UnityEngine;

namespace TabTale.Plugins.PSDK
{
    public static class PsdkSingleton<T> where T : MonoBehaviour
    {
        public static T Instance => HyperCasual.PsdkSupport.Singleton<T>.Instance;
    }
}
