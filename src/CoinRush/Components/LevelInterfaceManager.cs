/*
 * Drives the level's menus and HUDs as a stack of screens. Initialize must run first, since it
 * swaps each prefab field for a hidden instance. InitializeForRun hides popups and, on the first
 * consecutive run, empties the stack; InitializeInRun then pushes LevelHud. Run events and the
 * back button push or pop screens, and only the top one is shown. A flag tracks a separate
 * no-internet popup, which is closed through a static event.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CoinRush.Utilities;
using CoinRush.Extensions;
using HyperCasual.Extensions;
using HyperCasual.PsdkSupport;

namespace CoinRush.Components
{
	public class LevelInterfaceManager : MonoBehaviour
	{
		public GameObject StartRunMenu;
		public GameObject LevelCompletedMenu;
		public GameObject LevelFailedMenu;
		public GameObject LevelHud;
		public GameObject LevelReviveHud;
		public GameObject TutorialHud;
		public GameObject RateUsHud;
		public GameObject PauseHud;
		public GameObject SettingsMenu;
		public GameObject QuitHud;

		/// <summary>
		/// Starts with an empty delegate, so HandleBackButton can invoke it with no listeners
		/// attached.
		/// </summary>
		public static event Action CloseNoInternetHUD = delegate () { };

		/// <summary>
		/// Only the first instance to wake is stored; later ones leave it unchanged.
		/// </summary>
		public static LevelInterfaceManager instance;

		public List<GameObject> activeScreens;
        private GameObject currentScreen;
		private bool tutorialActive = false;
        private bool noInternetHUDActive = false;

		public RunManager Run
		{
			get
			{
				return RunManager.Instance;
			}
		}

		private void Awake()
        {
			if (!instance)
			{
				instance = this;
			}
		}

        public bool ArePopupsOpen()
        {
			// LevelHud counts as an entry once pushed, so this also returns true during normal
			// play.
			return activeScreens.Count > 0 || noInternetHUDActive;
        }

		public void HandleRunCompleted()
		{
			Debug.LogFormat("LevelInterfaceManager::Handling Run Completed");
			PushScreen(LevelCompletedMenu);
		}

		/// <summary>
		/// Hides the previous top screen and the tutorial before showing the new one, so only one
		/// stacked screen is visible.
		/// </summary>
		private void PushScreen(GameObject screenToPush)
        {
			if (currentScreen != null)
			{
				currentScreen.SetActive(false);
            }

			if (tutorialActive)
			{
				TutorialHud.SetActive(false);
			}

			screenToPush.SetActive(true);
			activeScreens.Add(screenToPush);
			currentScreen = screenToPush;
        }

		public void PopScreen()
        {
			// Precondition: at least one screen is stacked, or RemoveAt throws. When the stack
			// empties, currentScreen still points at the screen just hidden.
			activeScreens.RemoveAt(activeScreens.Count - 1);
			currentScreen.SetActive(false);

			if (activeScreens.Count == 0)
            {
				return;
            }

			currentScreen = activeScreens[activeScreens.Count - 1];
			currentScreen.SetActive(true);

		}

		public void HandleRateUs()
		{
			Debug.LogFormat("LevelInterfaceManager::Handling Rate Us");
			PushScreen(RateUsHud);
		}

		public void HandleSettings()
		{
			Debug.LogFormat("LevelInterfaceManager::Handling Settings Menu");
			PushScreen(SettingsMenu);
		}

		public void HandlePause()
		{
			Debug.LogFormat("LevelInterfaceManager::Handling Pause");
			PushScreen(PauseHud);
		}

		public void HandleRunRevive()
		{
			Debug.LogFormat("LevelInterfaceManager::Handling Run Failed");
			PushScreen(LevelReviveHud);
			TutorialHud.SetActiveState(false);
		}

        public void HandleRunFailed()
        {
			Debug.LogFormat("LevelInterfaceManager::Handling Run Failed after revive counter expire");
			PushScreen(LevelFailedMenu);
			TutorialHud.SetActiveState(false);
		}

		public void InitializeForRun()
		{
			Debug.LogFormat("LevelInterfaceManager::Initializing For Run");
			LevelCompletedMenu.SetActiveState(false);
			LevelFailedMenu.SetActiveState(false);
			LevelReviveHud.SetActiveState(false);
			RateUsHud.SetActiveState(false);
			PauseHud.SetActiveState(false);
			SettingsMenu.SetActiveState(false);
			QuitHud.SetActiveState(false);

			//si primera iteracion del juego, que cierre todos los popups
			if (Run.ConsecutiveRuns == 0)
			{
				// Only the first consecutive run resets the stack; later runs keep the entries
				// already pushed.
				if (currentScreen != null)
				{
					currentScreen.SetActive(false);
					currentScreen = null;
				}
				activeScreens.Clear();
				StartRunMenu.SetActive(true);
			}
		}

		public void InitializeInRun()
		{
			Debug.LogFormat("LevelInterfaceManager::Initializing In Run");
			PushScreen(LevelHud);
			StartRunMenu.SetActive(false);
			AttemptTutorial();
		}

		public void Initialize()
		{
			Debug.LogFormat("LevelInterfaceManager::Initializing");
			LevelReviveHud = Load(LevelReviveHud);
			LevelCompletedMenu = Load(LevelCompletedMenu);
			LevelFailedMenu = Load(LevelFailedMenu);
			StartRunMenu = Load(StartRunMenu);
			LevelHud = Load(LevelHud);
			TutorialHud = Load(TutorialHud);
			RateUsHud = Load(RateUsHud);
			PauseHud = Load(PauseHud);
			SettingsMenu = Load(SettingsMenu);
			QuitHud = Load(QuitHud);
		}

		private GameObject Load(GameObject target)
		{
			return GameUtilities.InstantiateEntity.Perform(target).InitializeAll().SetActiveState(false);
		}

		private void AttemptTutorial()
        {
			LevelFunnelManager funnelManager = Run.GetComponent<LevelFunnelManager>();
			// The tutorial shows only on level 0; tutorialActive then makes PushScreen hide it
			// under later screens.
			if(funnelManager.LevelList.CurrentLevel == 0)
            {
				tutorialActive = true;
				TutorialHud.SetActive(true);
            }
		}

		public void HandleQuitScreen()
		{
			PushScreen(QuitHud);
		}

		public void HandleBackButton()
        {
            // With nothing stacked and no no-internet popup, back opens the quit screen instead of
            // closing anything.
            if (!this.ArePopupsOpen())
            {
                this.HandleQuitScreen();
                return;
            }

            //priority one close no internet popup
            if (this.noInternetHUDActive)
            {
                // The flag stays set until NoInternetHudHidden is called.
                CloseNoInternetHUD();
                return;
            }
			//La Quit no puede hacer back por aca
			int activeScreenCount = activeScreens.Count;
			// A single entry is never popped by back, for example LevelHud alone or the quit
			// screen pushed onto an empty stack.
			if (activeScreenCount == 1)
                return;
			//manual back for regular screens
			if (LevelReviveHud.activeSelf) LevelReviveHud.GetComponent<ReviveScreen>().BackClicked();
            // These checks are independent. The matching run action fires for a visible revive,
            // completed or failed screen, and the else branch still pops the top screen unless
            // RateUsHud is visible.
            if (LevelCompletedMenu.activeSelf) RunManager.Instance.StartNextLevel();
            if (LevelFailedMenu.activeSelf) RunManager.Instance.InitializeRetryRun();
            // With RateUsHud visible, it is popped first and then RunManager is told it closed.
            if (RateUsHud.activeSelf)
            {
                instance.PopScreen();
                RunManager.Instance.HandleRateUsClosed();
            }
            else instance.PopScreen();
        }

		public void ShowNoInternetConnectionMessage()
        {
			noInternetHUDActive = true;
			NoInternetHUD.Show();		
        }

		public void NoInternetHudHidden()
        {
			noInternetHUDActive = false;
        }
	}
}
