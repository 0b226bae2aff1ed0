// Stands in for the game maker's ad/billing/analytics SDK: the wrapper the game talks to. Ads close
// after a frame on screen, the store has nothing paid and nothing to restore, the rating prompt only prints.
using System;
using UnityEngine;
using TabTale.Plugins.PSDK;

namespace HyperCasual.PsdkSupport
{
    public class PSDKWrapper : MonoBehaviour
    {
        private const string RateUsNeverShowKey = "RateUsNeverShow";

        public static bool IsPsdkReady;
        public static bool DebugDisableAds;
        public static event Action<bool> NotifyOnBillingPurchaseRestored;

        public AnalyticsService analyticsService;

        private void Awake()
        {
            analyticsService = new AnalyticsService(this);
            IsPsdkReady = true;
        }

        public AdResult ShowInterstitialPostLevel()
        {
            return ShowInterstitial("PostLevel");
        }

        public AdResult ShowInterstitialRetry()
        {
            return ShowInterstitial("Retry");
        }

        public AdResult ShowInterstitialFail()
        {
            return ShowInterstitial("Fail");
        }

        private AdResult ShowInterstitial(string location)
        {
            if (DebugDisableAds)
            {
                return new AdResult(false, this);
            }
            Debug.Log($"PSDKWrapper::ShowInterstitial::{location}");
            return new AdResult(true, this);
        }

        public bool IsRVReady()
        {
            return !DebugDisableAds && HasInternetConnection();
        }

        public AdResult ShowRV()
        {
            if (!IsRVReady())
            {
                return new AdResult(false, this);
            }
            Debug.Log("PSDKWrapper::ShowRV");
            return new AdResult(true, this);
        }

        public bool HandleBackButton()
        {
            return false;
        }

        public bool HasInternetConnection()
        {
            return Application.internetReachability != NetworkReachability.NotReachable;
        }

        public void RequestRateUs(bool userInitiated)
        {
            Debug.Log($"PSDKWrapper::RequestRateUs::store rating prompt opens (user initiated: {userInitiated})");
        }

        public bool RequestRateUsLargeSatisfactionPoint()
        {
            return PlayerPrefs.GetInt(RateUsNeverShowKey, 0) == 0;
        }

        public void RequestRateUsNeverShow()
        {
            PlayerPrefs.SetInt(RateUsNeverShowKey, 1);
            PlayerPrefs.Save();
        }

        public bool IsPurchased(string productId)
        {
            return false;
        }

        public void RequestRestorePurchases(bool userInitiated)
        {
            NotifyOnBillingPurchaseRestored?.Invoke(false);
        }
    }
}
