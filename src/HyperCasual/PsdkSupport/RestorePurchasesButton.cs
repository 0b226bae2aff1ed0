/*
 * Button object that hides itself whenever it is enabled and listens for PSDK purchase-restore
 * notifications for as long as it exists. Awake subscribes and OnDestroy unsubscribes, so the
 * static event holds no reference to a destroyed object. Each enable and each restore notification
 * checks whether the noads product is purchased.
 */
using UnityEngine;
using UnityEngine.UI;

namespace HyperCasual.PsdkSupport
{
public class RestorePurchasesButton : MonoBehaviour
{
    private void OnEnable()
    {
        TogglePurchaseButton(false);
        CheckRemoveAds();
    }

    private void Awake()
    {
        PSDKWrapper.NotifyOnBillingPurchaseRestored += PsdkWrapperOnNotifyOnBillingPurchaseRestored;
    }

    private void OnDestroy()
    {
        PSDKWrapper.NotifyOnBillingPurchaseRestored -= PsdkWrapperOnNotifyOnBillingPurchaseRestored;
    }

    private void CheckRemoveAds()
    {
        var wasPurchasedPreviously = Singleton<PSDKWrapper>.Instance.IsPurchased("noads");
    }

    private void TogglePurchaseButton(bool val)
    {
        gameObject.SetActive(val);
    }

    private void RestorePurchases()
    {
        Singleton<PSDKWrapper>.Instance.RequestRestorePurchases(true);
    }

    private void PsdkWrapperOnNotifyOnBillingPurchaseRestored(bool success)
    {
        CheckRemoveAds();
    }
}
}
