using System;
using UnityEngine;

namespace CoinRush.Components
{
    public class GameStateManager : MonoBehaviour
    {
        public static GameStateManager gameStateManager;
        public static event Action ResetEvent;

        private void Awake()
        {
            gameStateManager = this;
        }

        /// <summary>
        /// Ends the game and raises ResetEvent so listeners put it back to its start.
        /// </summary>
        public void EndGame()
        {
            Debug.Log("GameStateManager::Ending Game");
            ResetEvent?.Invoke();
        }
    }
}
