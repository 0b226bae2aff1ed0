/*
 * Manages the level list for a run. Initialize takes the list currently selected by
 * LevelOptimizationConfig and prepares it. InitializeForRun fetches the generator for the current
 * level, and GenerateLayoutTemplate asks that generator for a sequence of objects. A completed run
 * records progress and moves to the next level, while a failed run only logs.
 */
using System.Collections.Generic;
using CoinRush.Components.ABTest;
using CoinRush.Data;
using CoinRush.Extensions;
using CoinRush.Utilities;
using UnityEngine;

namespace CoinRush.Components
{
    public class LevelFunnelManager : MonoBehaviour
    {
        public LevelListData LevelList;
        public LevelGeneratorData CurrentGenerator;

        public int CurrentLevel => LevelList.CurrentLevel;

        public List<GameObject> GenerateLayoutTemplate()
        {
            return CurrentGenerator.GenerateSequence();
        }

        public void HandleRunCompleted()
        {
            Debug.Log("LevelFunnelManager::Handling Run Completed");

            // Runs before IncrementLevel, so it is called while the list still holds the level
            // just completed.
            LevelList.UpdateHighestReached();
            LevelList.IncrementLevel();
        }

        public void HandleRunFailed()
        {
            Debug.Log("LevelFunnelManager::Handling Run Failed");
        }

        public void InitializeForRun()
        {
            Debug.Log("LevelFunnelManager::Initializing For Run");

            // Needs Initialize to have set LevelList first; GenerateLayoutTemplate uses the
            // generator stored here.
            CurrentGenerator = LevelList.GetCurrentGenerator();
        }

        public void Initialize()
        {
            Debug.Log("LevelFunnelManager::Initializing");

            //The ABtest is initialized in the analytics components which happens before this function.
            //Acquire active level list
            LevelList = LevelOptimizationConfig.instance.LevelsList;
            // The result is stored only in this field; the config's LevelsList field keeps the
            // object it had.
            LevelList = InstantiateData.Perform<LevelListData>(LevelList).Validate().Initialize();
        }
    }
}
