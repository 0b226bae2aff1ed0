/*
 * SetActiveState returns its object so calls can chain; SetLayer looks the layer up by name.
 */
using UnityEngine;

namespace HyperCasual.Extensions
{
    public static class GameObjectExtensions
    {
        public static GameObject SetActiveState(this GameObject entity, bool active)
        {
            entity.SetActive(active);
            return entity;
        }

        public static void SetLayer(this GameObject entity, string layerName)
        {
            // NameToLayer gives -1 for a layer name that is not defined.
            entity.layer = LayerMask.NameToLayer(layerName);
        }
    }
}
