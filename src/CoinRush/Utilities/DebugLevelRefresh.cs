/*
 * Debug helper that rebuilds the layout through InitializeForRun and then destroys one end segment
 * object.
 */
using CoinRush.Components;
using UnityEngine;

namespace CoinRush.Utilities
{
public static class DebugLevelRefresh {

	public static void Perform()
	{
		Debug.Log("DebugLevelRefresh::Performing");

		var layout = RunManager.Instance.GetComponent<LevelLayoutManager>();
		// Read before the rebuild. If no end segment existed, the new EndSegment is destroyed;
		// otherwise PreviousEndSegment is.
		var useStart = layout.EndSegment == null;

		layout.InitializeForRun();

		Object.Destroy(useStart ? layout.EndSegment.gameObject : layout.PreviousEndSegment.gameObject);
	}
    
}
}
