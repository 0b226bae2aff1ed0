/*
 * Wraps Object.Instantiate; unlike Utils.SpawnObject, the copy keeps Unity's "(Clone)" name
 * suffix.
 */
using UnityEngine;

namespace CoinRush.Utilities
{
	public static class GameUtilities
	{
		public static class InstantiateEntity
		{
			public static GameObject Perform(GameObject prefab)
			{
				return Object.Instantiate(prefab);
			}
		}
	}
}
