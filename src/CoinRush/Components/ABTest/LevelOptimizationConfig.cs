using System;

namespace CoinRush.Components.ABTest
{
    /// <summary>
    /// The first instance survives scene loads. Every Awake sets its own copy to the default list,
    /// so a later copy leaves the surviving instance's list and flag as they are.
    /// </summary>
    public class LevelOptimizationConfig : UnityEngine.MonoBehaviour
    {
        public CoinRush.Data.LevelListData LevelsListDefault;
        public CoinRush.Data.LevelListData LevelsListOptimized;
        public CoinRush.Data.LevelListData LevelsList;
        public static LevelOptimizationConfig instance;

        public class AbTest
        {
            public const string testKey = "Update1_LevelFunnelOptimization";

            public const string control = "Control";
            public const string inactive = "Update1_defaultLevelFunnelA";
            public const string active = "Update1_newLevelFunnelB";
        }

        private bool abTestActive;

        private void Awake()
        {
            if (instance == null)
            {
                instance = this;
                UnityEngine.Object.DontDestroyOnLoad(gameObject);
            }
            //set regular level list avoiding null exception when ABTest will be null
            LevelsList = LevelsListDefault;
        }

        /// <summary>
        /// Only the exact AbTest.active string selects the optimized list. Control, inactive, empty
        /// or unknown results all use the default.
        /// </summary>
        public void HandleResponse(string abTestResult)
        {
            switch (abTestResult)
            {
                case AbTest.active:
                {
                    instance.LevelsList = instance.LevelsListOptimized;
                    instance.abTestActive = true;
                    break;
                }
                default:
                {
                    instance.LevelsList = instance.LevelsListDefault;
                    instance.abTestActive = false;
                    break;
                }
            }
        }

        public bool IsABTestActive()
        {
            return instance.abTestActive;
        }

        /// <summary>
        /// Sets the flag and the list together, so IsABTestActive matches the list in use.
        /// </summary>
        public void SetBTest(bool abTestActive)
        {
            instance.abTestActive = abTestActive;
            if (abTestActive)
            {
                instance.LevelsList = instance.LevelsListOptimized;
            }
            else
            {
                instance.LevelsList = instance.LevelsListDefault;
            }
        }
    }
}
