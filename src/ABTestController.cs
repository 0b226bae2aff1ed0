/*
 * Hooks the A/B test service up at startup when the PSDK wrapper singleton exists. Any received
 * configuration whose test key matches the level optimization test is passed to
 * LevelOptimizationConfig. The service is only initialized when an ABTestData asset is assigned.
 */
using CoinRush.Components.ABTest;
using HyperCasual;
using HyperCasual.PsdkSupport;
using UnityEngine;
using UnityQuickSheet;

public class ABTestController : MonoBehaviour
{
	public ABTestData abTestData;
	public static ABTestController instance;
    private bool waitingForABTest = false;

    private void Awake()
    {
	    // Only the first instance to wake becomes the static instance; later ones leave it
	    // unchanged.
	    if (instance == null) instance = this;
    }

    private void Start()
    {
	    ABTestInitialize();
    }

    private void OnRecieveABTestConfiguration( ABTestData testData, string result )
    {
	    waitingForABTest = false; 
	    if( null != testData && testData.test_key == LevelOptimizationConfig.AbTest.testKey )
	    {
		    LevelOptimizationConfig.instance.HandleResponse( result );
	    }
    }
    
    public void ABTestInitialize()
    {
	    if (Singleton< PSDKWrapper >.Instance != null)
	    {
		    HyperCasualCore.Logging.Log.Debug("===== AB TEST");
		    AbTestService.OnRecievedConfiguration += OnRecieveABTestConfiguration;
		    if( null != abTestData )
		    {
			    HyperCasualCore.Logging.Log.Debug("===== AB TEST PRE-INIT");
			    waitingForABTest = true;
			    AbTestService.Initialize( this, abTestData );
		    }
	    }
    }
}
