/*
 * Runs a six-second revive countdown popup that marks itself as the active popup while enabled. It
 * shows the time as text and a radial fill, reveals Retry once under four seconds remain, and ends
 * the run through RunManager when time runs out. Revive plays a rewarded video and either starts a
 * revive run or ends the run, depending on the result. Once Revive or Retry is clicked, the
 * countdown stops.
 */
using UnityQuickSheet;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using CoinRush.Components;

namespace CoinRush.Components{ 
	public class ReviveScreen : MonoBehaviour
	{
		public static bool IsActivePopup = false;

		public TextMeshProUGUI counter;
		public GameObject reviveButton;
		public GameObject retryButton;
		public Image fill;

		bool timeout = false;
		bool reviveClicked = false;
		bool retryClicked = false;
		/// <summary>
		/// Seconds left, reset to 6 each time the popup is enabled.
		/// </summary>
		float t = 6f;

		protected void OnEnable()
		{
			IsActivePopup = true;
			reviveClicked = false;
			retryClicked = false;
			CheckForReviveOption();
		}

		void CheckForReviveOption()
		{
			t = 6;
			timeout = false;

			counter.gameObject.SetActive( true );
			reviveButton.gameObject.SetActive( true );
			retryButton.gameObject.SetActive( false );
		}

		void OnDisable()
		{
			IsActivePopup = false;
		}

		void Update()
		{

            if (retryClicked || reviveClicked)
            {
                return;
            }
            

			t -= Time.deltaTime;

			if ( t > 0.0f ) { 
				// Truncates the time, so 5.9 shows 5 and the last second shows 0.
				counter.text = ((int)t).ToString();
			    fill.fillAmount =(t / 6);
                retryButton.SetActive(t < 4.0f);
			} else if ( t < 0.0f && !timeout && !reviveClicked) {
				Timeout();
			    timeout = true;
			} 
		}

		void Timeout()
		{
			RunManager.Instance.SendRunFailed();
		}

        public void ClickedRevive()
        {
            // Refused once the countdown has run out.
            if(t <= 0)
            {
                return;
            }

            if (reviveClicked) return;

            reviveClicked = true;
            // The callback runs when the video finishes: success starts the revive run, and
            // failure ends the run like a timeout.
            HyperCasual.PsdkSupport.Singleton<HyperCasual.PsdkSupport.PSDKWrapper>.Instance.ShowRV().Done((success) =>
            {
                if(success)
                {
                    RunManager.Instance.InitializeReviveRun();
                }
                else
                {
                    Timeout();
                }
            }); 
        }

        public void ClickedRetry()
        {
            if(t < 4.0f && !retryClicked && !reviveClicked)
            {
                retryClicked = true;
                Timeout();
            }
        }

        /// <summary>
        /// Back skips Retry's four-second wait and ends the run at once, unless the run already
        /// ended, Retry was clicked or the revive ad started.
        /// </summary>
        public void BackClicked()
        {
            if (timeout || retryClicked || reviveClicked) return;
            retryClicked = true;
            Timeout();
        }
    }
}
