/*
 * Exposes the last awakened instance through Inst, connects joystick input at Start, and on each
 * GameStateManager reset puts the coin and the segment holder back to their starting state.
 * CoinFell ends the game.
 */
using UnityEngine;

namespace CoinRush.Components
{
    public class GM : MonoBehaviour
    {
        public static GM Inst;
        public Transform FollowTarget;

        public Vector3 CoinStartPos = new Vector3(0, 1, 0);

        private void Awake()
        {
            Inst = this;

            // Removed in OnDestroy so the static event stops calling a destroyed instance.
            GameStateManager.ResetEvent += GameStateManager_ResetEvent;
        }

        private void OnDestroy()
        {
            GameStateManager.ResetEvent -= GameStateManager_ResetEvent;
        }

        public void Start()
        {
            //Handle input control!
            Joystick.Instance.Connect();
        }

        private void GameStateManager_ResetEvent()
        {
            Coin.Instance.Reset();
            Coin.Instance.Activate();

            SegmentHolder.Inst.Reset();
        }

        public void CoinFell()
        {
            GameStateManager.gameStateManager.EndGame();
        }
    }
}
