/*
 * Sets a ScriptableObject's name and returns it as its own type for chaining.
 */
using UnityEngine;

namespace CoinRush.Extensions
{
  public static class ScriptableSetExtensions
  {
    public static T SetName<T>(this T data, string value)
      where T : ScriptableObject
    {
      data.name = value;
      return data;
    }
  }
}
