/*
 * Rate-us popup screen: Start records when it was offered, and each button forwards the player's
 * choice to the PSDK wrapper. Close then pops the screen and tells RunManager the popup closed.
 * Back acts as Later while the popup is visible.
 */
using UnityEngine;
using HyperCasual.RateUs;
using CoinRush.Components;

namespace HyperCasual.PsdkSupport
{
public class RateUsHud : MonoBehaviour {
    private bool rateUsShownFromButton;
    private PSDKWrapper psdk;

    public void Start()
    {
        psdk = Singleton<PSDKWrapper>.Instance;
        HCPlayerPrefs.SetDateTime( "RateUsOfferedTime", System.DateTime.Now );
    }
    
    /// <summary>
    /// Returns true only when the popup is active in the hierarchy, in which case the back press is
    /// consumed as Later.
    /// </summary>
    public bool ProcessBackButton()
    {
        // Do not handle this when it's not visible yet
        if ( false == gameObject.activeInHierarchy )
        {
            return false;
        }
		
		LaterButtonClicked();
		
		return true;
	}
	
    public void RateButtonClicked()
    {
        psdk.RequestRateUs(true);
        Close();
	}
	
	public void LaterButtonClicked()
	{
        Close();	
	}
	
    public void NeverButtonClicked()
    {
        psdk.RequestRateUsNeverShow();
        Close();
	}
    public void Close()
    {
        LevelInterfaceManager.instance.PopScreen();
        RunManager.Instance.HandleRateUsClosed();
    }

    public void SetRateUsOrigin( bool fromButton )
    {
        rateUsShownFromButton = fromButton;
    }
    // Application lifecycle
    void OnDisable()
    {

    }
}
}
