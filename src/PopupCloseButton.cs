/*
 * Pops the current interface screen through LevelInterfaceManager when the close button is
 * clicked.
 */
using CoinRush.Components;
using UnityEngine;

public class PopupCloseButton : MonoBehaviour {


	public void PopupCloseClicked()
	{
		LevelInterfaceManager.instance.PopScreen();
	}

}
