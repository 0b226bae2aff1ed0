/*
 * Calls Initialize on each IInitializable found by GetComponentsInChildren on the object, then
 * returns the object for chaining.
 */
using CoinRush.Components;
using UnityEngine;

namespace CoinRush.Extensions
{
  public static class EntityInitializeExtensions
  {
    public static GameObject InitializeAll(this GameObject entity)
    {
      var all = entity.GetComponentsInChildren<IInitializable>();
      foreach (var i in all)
      {
        i.Initialize();
      }

      return entity;
    }
  }
}
