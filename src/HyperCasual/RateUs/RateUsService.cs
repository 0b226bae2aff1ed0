/*
 * Decides when to offer a rating prompt, using the current level from the run manager's
 * LevelFunnelManager and the satisfaction points in RateUsData. On iPhone the PSDK rate prompt is
 * used; elsewhere RunManager shows the in-game popup. RequestRateUs does nothing unless the static
 * ShouldShowRateusPopup is true, and off iPhone it shows the popup at most once per process
 * through DidSeePopup.
 */
using UnityQuickSheet;
using UnityEngine;

using CoinRush.Components;

namespace HyperCasual.RateUs
{
    public class RateUsService : MonoBehaviour
    {
        public static bool ShouldShowRateusPopup;
        public static bool DidSeePopup = false;

		public RateUsData rateUsData;

        public static RateUsService Instance;
        private void Awake()
        {
            if( Instance == null ) Instance = this;
        }

		public bool ReachedSatisfactionPoint(int level)
		{
			// Only the level being played counts, so any other level returns false even if it is a
			// satisfaction point.
			var currentLevel = RunManager.Instance.GetComponent< LevelFunnelManager >().LevelList.CurrentLevel;

			if (level != currentLevel) {
				return false;
			}

			return rateUsData.IsSatisfactionPoint(level);
		}

		public bool WillShowRateUsPopup()
		{
			var currentLevel = RunManager.Instance.GetComponent< LevelFunnelManager >().LevelList.CurrentLevel;
			var reached = ReachedSatisfactionPoint (currentLevel);
			// On iPhone, a satisfaction point is enough. Elsewhere the popup is skipped if already
			// seen, and otherwise the PSDK wrapper decides.
			if (reached) {
				if (Application.platform == RuntimePlatform.IPhonePlayer) {
					return true;
				} 

				if (DidSeePopup) {
					return false;
				} 

				return PsdkSupport.Singleton<PsdkSupport.PSDKWrapper>.Instance.RequestRateUsLargeSatisfactionPoint();
			}

			return false;
		}

        public void RequestRateUs()
        {
            if( ShouldShowRateusPopup )
            {
                if( Application.platform == RuntimePlatform.IPhonePlayer )
                {
                    PsdkSupport.Singleton<PsdkSupport.PSDKWrapper>.Instance.RequestRateUs( false );
                } 
                else 
                {
                    if( DidSeePopup == false )
                    {
                        DidSeePopup = true;
                        RunManager.Instance.ShowRateUs( false );
                    }
                }
            }
        }

        /// <summary>
        /// Ignores both static flags, so an explicit click always shows the prompt.
        /// </summary>
        public void RateUsClicked()
        {
            if( Application.platform == RuntimePlatform.IPhonePlayer )
            {
                PsdkSupport.Singleton<PsdkSupport.PSDKWrapper>.Instance.RequestRateUs(true);
            } 
            else 
            {
                RunManager.Instance.ShowRateUs( true );
            }
        }
    }
}
