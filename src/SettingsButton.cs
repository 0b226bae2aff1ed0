/*
 * Button handler that hands off to LevelInterfaceManager.HandleSettings.
 */
using CoinRush.Components;
using UnityEngine;

public class SettingsButton : MonoBehaviour {

	public void SettingsButtonClicked()
	{
		LevelInterfaceManager.instance.HandleSettings();
	}
}
