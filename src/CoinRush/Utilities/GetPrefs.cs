/*
 * Reads an int from PlayerPrefs, or defaultValue when the key is absent.
 */
using UnityEngine;

namespace CoinRush.Utilities
{
	public static class GetPrefs
	{
		public static int Int(string key, int defaultValue)
		{
			return PlayerPrefs.GetInt(key, defaultValue);
		}
	}
}
