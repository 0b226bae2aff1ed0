using CoinRush.Extensions;
using UnityEngine;

namespace CoinRush.Utilities
{
	/// <summary>
	/// Copies a data asset so it can be changed at run time; the copy keeps the asset's name.
	/// </summary>
	public static class InstantiateData
	{
		public static T Perform<T>(T data)
			where T : ScriptableObject
		{
			return Object.Instantiate(data).SetName(data.name);
		}
	}
}
