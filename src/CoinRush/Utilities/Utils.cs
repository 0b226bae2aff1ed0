using UnityEngine;

namespace CoinRush.Utilities
{
	public static class Utils
	{
		/// <summary>
		/// The copy keeps the prefab's name, so a spawned segment can be matched to its template.
		/// </summary>
		public static GameObject SpawnObject(GameObject prefab, Transform parent, bool active)
		{
			GameObject spawned = Object.Instantiate(prefab);
			spawned.name = prefab.name;
			spawned.transform.SetParent(parent, false);
			spawned.SetActive(active);
			return spawned;
		}
	}
}
