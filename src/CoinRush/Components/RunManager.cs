/*
 * Drives the game's run lifecycle as a singleton. It initializes the interface, funnel, layout and
 * camera managers once, then repeatedly sets up runs, waits for the start menu to close, activates
 * the coin and handles the coin finishing or dying. Each stage is announced through events raised
 * in a fixed order, from GameInitializing through RunStarting, then RunCompleted or RunFailed
 * followed by RunFinished. The retry and post-level paths wait on interstitial ads through
 * addState before they continue, and a failed run may offer a revive. It also handles pausing
 * through Time.timeScale and passes the back key between the ad SDK and the interface.
 */
using UnityEngine;
using CoinRush.Enums;
using HyperCasual.Extensions;
using CoinRush.Logging;
using System.Collections;
using CoinRush.Components.ABTest;
using HyperCasual.PsdkSupport;
using System;
using HyperCasual.RateUs;

namespace CoinRush.Components {
	public class RunManager : MonoBehaviour {

		/// <summary>
		/// Assigned in Awake and null until then.
		/// </summary>
		public static RunManager Instance { get; private set; }
		
		public RunType RunType;

		public static event Action CoinRevived = () => { };

		public event System.EventHandler GameInitializing;
		public event System.EventHandler GameInitialized;
		public event System.EventHandler RunInitializing;
		public event System.EventHandler RunInitialized;
		public event System.EventHandler RunStarting;
		public event System.EventHandler RunCompleted;
		public event System.EventHandler RunFailed;
		public event System.EventHandler RunFinished;

		public RunStartType StartType;
		/// <summary>
		/// Counts runs started through InitializeNextRun; retry and revive reset it to 0. The
		/// joystick connect and the full coin reset happen only while it is 0.
		/// </summary>
		public int ConsecutiveRuns;
		
		private bool gamePaused = false;
		private bool rateUsShownFromButton;

		private Vector3 coinStartPos;
		private string lastActiveSegment;

		private AddState addState;

        private LevelInterfaceManager levelInterfaceManager; 

        private void Update()
        {
			CheckBackButtonPressed();
		}

        private void CheckBackButtonPressed() {
            if (Input.GetKeyDown(KeyCode.Escape)) {
				// A true result means the ad SDK consumed the key, so the game ignores it.
				bool propagateBack = Singleton<PSDKWrapper>.Instance.HandleBackButton();
				if(propagateBack) {
					return;
				}
				
				HandleBackPressed();
			}
		}
		
		/// <summary>
		/// Set when a run completes and cleared when the coin enters a segment; while it is set,
		/// Back and app suspension do not pause the game.
		/// </summary>
		private bool pauseBlocked = false;
		
		public bool IsPauseBlocked () {
			return pauseBlocked;
		}

		/// <summary>
		/// From the level HUD, Back only pauses. From the pause HUD it unpauses and then also
		/// passes Back to the interface.
		/// </summary>
		private void HandleBackPressed() {
            if (levelInterfaceManager.StartRunMenu.activeSelf)
            {
				LevelInterfaceManager.instance.HandleBackButton();
            }
            else {
				if(levelInterfaceManager.LevelHud.activeSelf && !pauseBlocked) {
					Debug.Log("BackButtonPressed: IN GAME");
					PauseGame(true);
					return;
				} else if (levelInterfaceManager.PauseHud.activeSelf) {
					PauseGame(false);
				}

				LevelInterfaceManager.instance.HandleBackButton();
			}
		}

		private void HandleGamePauseBackButton() {
			gamePaused = !gamePaused;
			PauseGame(gamePaused);
		}

		/// <summary>
		/// Pausing sets timeScale to 0 and shows the pause interface; unpausing only restores
		/// timeScale 1 and leaves the interface alone.
		/// </summary>
		public void PauseGame (bool shouldPause) {
			gamePaused = shouldPause;
			if(gamePaused) {
				Time.timeScale = 0;
				levelInterfaceManager.HandlePause();
			} else {
				Time.timeScale = 1;
			}
		}

		#region iOS && android pause support

		/// <summary>
		/// Pauses when the app is backgrounded during a run, unless pausing is blocked; resuming
		/// does not unpause.
		/// </summary>
		private void OnApplicationPause(bool pauseStatus)
		{
			if(pauseStatus &&levelInterfaceManager.LevelHud.activeSelf && !pauseBlocked) {
				PauseGame(true);
			}
		}

		#endregion

		/// <summary>
		/// ValidateType throws for the endless run type before Instance is assigned, so in that
		/// case Instance stays null.
		/// </summary>
		public void Awake() {
			LevelProgressDisplay.ReportCurrentProgress += UpdateCurrentLevelProgress;
			Debug.LogFormat("RunManager::Waking Up");
			this.ValidateType();
			this.ConsecutiveRuns = 0;
			RunManager.Instance = this;
		}

		public void Start() {
			Debug.LogFormat("RunManager::Starting");
			this.StartCoroutine(this.InitializeGame());
		}

		public Vector3 GetLastCoinPosition() {
			return this.coinStartPos;
		}

		/// <summary>
		/// A new run restarts the layout at segment 0, while next-level runs keep the current
		/// index.
		/// </summary>
		public void InitializeNewRun() {
			Debug.LogFormat("RunManager::Starting New Run");
			this.StartType = RunStartType.New;
			this.GetComponent<LevelLayoutManager>().SetCurrentSegmentIndex(0);
			this.StartCoroutine(this.InitializeRun());
		}
		
		public void InitializeRetryRun() {
			StartCoroutine(InitializeRetryCoroutine());
		}

		/// <summary>
		/// Time is frozen here, and InitializeRun restores it through PauseGame(false) once the
		/// start menu closes.
		/// </summary>
		public void InitializeReviveRun() {
			Time.timeScale = 0f;
			Debug.LogFormat("RunManager::Retrying Last Run");
			this.ConsecutiveRuns = 0;
			this.StartType = RunStartType.Revive;
			this.StartCoroutine(this.InitializeRun());
		}

		/// <summary>
		/// Waits until the retry interstitial's Done callback fires before rebuilding the run; if
		/// it never fires, the retry never starts.
		/// </summary>
		IEnumerator InitializeRetryCoroutine() {
			addState = AddState.Loading;
			Singleton<PSDKWrapper>.Instance.ShowInterstitialRetry().Done(result => {
				addState = AddState.Shown;
			});

			yield return new WaitUntil(() => addState == AddState.Shown);
			Debug.LogFormat("RunManager::Retrying Last Run");
			this.ConsecutiveRuns = 0;
			this.StartType = RunStartType.Retry;
			this.StartCoroutine(this.InitializeRun());
		}

		public void InitializeNextRun() {
			Debug.LogFormat("RunManager::Starting Next Run");
			this.ConsecutiveRuns++;
			this.StartType = RunStartType.New;
			this.StartCoroutine(this.InitializeRun());
		}

		private IEnumerator InitializeGame() {
			Debug.LogFormat("RunManager::Initializing Game");
			this.Raise(this.GameInitializing);
			yield return null;

            this.levelInterfaceManager = LevelInterfaceManager.instance;

            Coin.Instance.ReachedFinishLine += delegate (object sender, System.EventArgs args) {
				this.StartCoroutine(this.HandleRunCompleted());
			};
			Coin.Instance.Died += delegate (object sender, System.EventArgs args) {
				this.StartCoroutine(this.HandleRunFailed());
			};

            // Managers initialize in this order, and the first run is started before
            // GameInitialized is raised.
            this.levelInterfaceManager.Initialize();
            this.GetComponent<LevelFunnelManager>().Initialize();
            this.GetComponent<LevelLayoutManager>().Initialize();
            this.GetComponent<LevelCamaraManager>().Initialize();
			this.InitializeBackgroundElements();
			this.InitializeNewRun();
			this.Raise(this.GameInitialized);
		}

		/// <summary>
		/// Sets up the run, then waits while the start menu is visible. Only after the menu closes
		/// does it resume time, do the in-run setup, activate the coin and raise RunStarting.
		/// </summary>
		private IEnumerator InitializeRun() {
			Debug.LogFormat("RunManager::Initializing Run");
			this.Raise(this.RunInitializing);
			yield return null;

            this.levelInterfaceManager.InitializeForRun();
            this.GetComponent<LevelFunnelManager>().InitializeForRun();
            this.GetComponent<LevelLayoutManager>().InitializeForRun();

			// Revive starts also invoke the static CoinRevived event before the coin is reset.
			if(StartType == RunStartType.Revive) {
				this.ResetCoinRevive();
			} else {
				this.ResetCoin();
			}

			this.Raise(this.RunInitialized);
			GameObject start_menu = this.levelInterfaceManager.StartRunMenu;
			yield return new WaitWhile(() => start_menu.activeSelf);
			
			PauseGame(false);
			this.levelInterfaceManager.InitializeInRun();
			this.GetComponent<LevelLayoutManager>().InitializeInRun();
			yield return null;

			Coin.Instance.Activate();
			this.ConnectJoystickOnNewRun();
			this.Raise(this.RunStarting);

			// Removed first, so every run leaves a single subscription.
			Coin.Instance.EnteringSegment -= this.HandleEnteringSegment;
			Coin.Instance.EnteringSegment += this.HandleEnteringSegment;
			SendDeltaEvent.MissionStarted(string.Empty);
		}

		/// <summary>
		/// Clears the pause block and records the entered segment's name and start position, which
		/// GetLastCoinPosition later returns.
		/// </summary>
		private void HandleEnteringSegment(object sender, HyperCasual.Data.ValueArgs<Segment> args) {
			pauseBlocked = false;
			Segment seg = args.Target;
			lastActiveSegment = seg.transform.name;
			Debug.Log("++++Last Segment ::" + lastActiveSegment);
			this.coinStartPos = seg.StartPos.position;
		}

		public string GetLastActiveSegment() {
			return lastActiveSegment;
		}

		private void InitializeBackgroundElements() {
			var elements = this.GetComponentsInChildren<RandomizeTransformData>();
			foreach(RandomizeTransformData data in elements) {
				data.Initialize();
			}
		}

		/// <summary>
		/// Connects the joystick only while ConsecutiveRuns is 0.
		/// </summary>
		private void ConnectJoystickOnNewRun () {
			if(this.ConsecutiveRuns == 0) {
				Joystick.Instance.Connect().InputListener_TouchScreen(Vector3.zero);
			}
		}
		
		/// <summary>
		/// After the reset, the coin is moved back to the common start position and its forward
		/// speed is reset only when ConsecutiveRuns is 0.
		/// </summary>
		private void ResetCoin() {
			Coin.Instance.Reset();
			if(this.ConsecutiveRuns != 0) {
				return;
			}

			Vector3 position = this.GetComponent<LevelLayoutManager>().CommonSegments.CoinStartPosition;

			Coin.Instance.ResetForwardSpeed();
			Coin.Instance.ResetTransform(position);
		}

		private void ResetCoinRevive() {
			CoinRevived();
			Coin.Instance.Reset();
			
			if(this.ConsecutiveRuns != 0) {
				return;
			}
			Vector3 position = new Vector3(this.coinStartPos.x, this.coinStartPos.y + 1f, this.coinStartPos.z);
			position = this.GetComponent<LevelLayoutManager>().CommonSegments.CoinStartPosition;

			Coin.Instance.ResetForwardSpeed();
			Coin.Instance.ResetTransform(position);
		}

		public void CoinFell () {
			GameStateManager.gameStateManager.EndGame();
		}

		#region Validation

		private void ValidateType() {
			if(this.RunType == RunType.Endless) {
				throw new System.NotImplementedException("endless mode is not currently supported");
			}
		}

		#endregion

		/// <summary>
		/// After a 1.6 second scaled wait, it disconnects the joystick and raises RunFailed and
		/// then RunFinished. The revive check then either offers a revive or shows the fail
		/// interstitial, and after that the layout handles the failure.
		/// </summary>
		private IEnumerator HandleRunFailed() {
			SendDeltaEvent.MissionFailed();
			Debug.LogFormat("RunManager::Handling Run Failed");
			Debug.Log("+coin fail segment: " + GetComponent<LevelLayoutManager>().CurrentSegmentIndex);
			yield return new WaitForSeconds(1.6f);
			Joystick.Instance.Disconnect();
			this.Raise(this.RunFailed);
			this.Raise(this.RunFinished);

			yield return new WaitForSecondsRealtime(0.1f);
			yield return StartCoroutine(CheckForRevive());

			this.GetComponent<LevelLayoutManager>().HandleRunFailed();
			yield return null;
		}

		/// <summary>
		/// Offers a revive only if this run is not itself a revive, a rewarded video is ready and
		/// more than 30 percent of the level is done; otherwise it shows the fail interstitial.
		/// </summary>
		public IEnumerator CheckForRevive() {
			if(StartType != RunStartType.Revive
				&& Singleton<PSDKWrapper>.Instance.IsRVReady()
				&& CheckLevelCompletedPercentage() > 30) {
					levelInterfaceManager.HandleRunRevive();
			} else {
				SendRunFailed();
			}
			yield return null;
		}

		public void SendRunFailed() {
			Singleton<PSDKWrapper>.Instance.ShowInterstitialFail().Done((bool result) => 
			{
				levelInterfaceManager.HandleRunFailed();
			});
		}

		/// <summary>
		/// Divides the coin's z by the level size, clamps the result to 0..1 and truncates it to a
		/// percent. For example, z 45 on a level of 100 gives 45, and z 120 gives 100.
		/// </summary>
		private int CheckLevelCompletedPercentage()
		{
			var coinPosition = Coin.Instance.transform.position.z;
			var levelLenght = GetComponent<LevelLayoutManager>().LevelSize;
			var levelCompletedPercentage = coinPosition / levelLenght;
			levelCompletedPercentage = levelCompletedPercentage < 0 ? 0 : levelCompletedPercentage > 1 ? 1 : levelCompletedPercentage;
			return (int) (levelCompletedPercentage * 100);
		}

		/// <summary>
		/// Blocks pausing, raises RunCompleted and RunFinished, and waits for the finish sequence.
		/// It then shows the post-level interstitial and waits for it before choosing between the
		/// rate-us prompt and the level-completed screen.
		/// </summary>
		private IEnumerator HandleRunCompleted() {
			pauseBlocked = true;
			SendDeltaEvent.MissionCompleted();
			Debug.LogFormat("RunManager::Handling Run Completed");

			this.Raise(this.RunCompleted);
			this.Raise(this.RunFinished);

			yield return this.GetComponent<LevelFinishManager>().HandleCoin();
			this.GetComponent<LevelFunnelManager>().HandleRunCompleted();


			addState = AddState.Loading;
			Singleton<PSDKWrapper>.Instance.ShowInterstitialPostLevel().Done((bool result) => 
			{
				addState = AddState.Shown;
			});

			yield return new WaitUntil(() => addState == AddState.Shown);

			RateUsService.ShouldShowRateusPopup = RateUsService.Instance.WillShowRateUsPopup();
			if(RateUsService.ShouldShowRateusPopup) {
				// On Android the completed screen is shown along with the rate-us request; on
				// other platforms only the request is made.
				if(Application.platform == RuntimePlatform.Android) {
					ShowLevelCompleted();
					RateUsService.Instance.RequestRateUs();
				} else {
					RateUsService.Instance.RequestRateUs();
				}
			} else {
				ShowLevelCompleted();
			}
			yield return null;
		}

		public void ShowLevelCompleted () {
			levelInterfaceManager.HandleRunCompleted();
		}

		public void ShowRateUs(bool fromButton = false) {
			rateUsShownFromButton = fromButton;
			levelInterfaceManager.HandleRateUs();
		}

		/// <summary>
		/// If rate-us was opened from a button, closing it shows nothing more; otherwise it leads
		/// to the level-completed screen.
		/// </summary>
		public void HandleRateUsClosed () {
			if(this.rateUsShownFromButton) {
				return;
			}
			
			LevelInterfaceManager.instance.HandleRunCompleted();
		}

		public void StartNextLevel() {
			this.StartCoroutine(this.PerformLoad());
		}

		private IEnumerator PerformLoad() {
			yield return this.GetComponent<LevelFinishManager>().ResetEndSegmentLocation();
			this.InitializeNextRun();
		}
		
		public void RetryFromPause() {
			StartCoroutine("ResetLevelAndRetry");
			StopAllCoroutines();
			Coin.Instance.CancelInvoke();
			Coin.Instance.Reset();
			CameraController.Instance.EndShakeCamera();
			this.GetComponent<LevelLayoutManager>().HandleRunFailed();
			InitializeRetryRun();
		}
		
		void OnDestroy() {
			LevelProgressDisplay.ReportCurrentProgress -= UpdateCurrentLevelProgress;
		}
		
		/// <summary>
		/// Holds the last progress value reported through LevelProgressDisplay; the handler is
		/// subscribed in Awake and removed in OnDestroy.
		/// </summary>
		[SerializeField] public float currentLevelProgress = 0;
		private void UpdateCurrentLevelProgress(float currentProgress) {
			currentLevelProgress = currentProgress;
			Debug.Log(currentLevelProgress);
		}
	}
}
