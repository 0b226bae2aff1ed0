/*
 * Handles pause menu buttons. Resume unpauses and pops the screen. Restart and main menu both call
 * RetryFromPause and pop. Settings opens settings through LevelInterfaceManager. OnEnable makes
 * the CanvasGroup interactable each time the menu is shown.
 */
using CoinRush.Components;
using UnityEngine;

public class PauseHud : MonoBehaviour {

	public GameObject settingsMenu;
	private void OnEnable()
	{
		GetComponent<CanvasGroup>().interactable = true;
	}
	public void ResumeClicked()
	{
		RunManager.Instance.PauseGame(false);
		LevelInterfaceManager.instance.PopScreen();
	}
	public void RestartClicked()
	{
		RunManager.Instance.RetryFromPause();
		LevelInterfaceManager.instance.PopScreen();
	}
	public void MainMenuClicked()
	{
		RunManager.Instance.RetryFromPause();
		LevelInterfaceManager.instance.PopScreen();
	} 
	public void SettingsClicked()
	{
		LevelInterfaceManager.instance.HandleSettings();
	}
}
