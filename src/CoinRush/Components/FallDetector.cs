using UnityEngine;

namespace CoinRush.Components
{
    public class FallDetector : MonoBehaviour
    {
        public float TimeWithNoGroundMax;
        public float FallTimeMax;
        public float TimeFalling;

		public float TimeWithNoGround { get; private set; }
		public Coin Coin { get; private set; }

		public void Awake()
        {
            Coin = GetComponent<Coin>();
        }

        /// <summary>
        /// Free fall starts in one of two ways: no ground below for longer than
        /// TimeWithNoGroundMax, or, within that window, moving downward for at least FallTimeMax.
        /// </summary>
        public void Update()
		{
			if (!Coin.alive)
				return;

			// Check if coin has lost the ground temporarily
			Ray ray = new Ray(transform.position, Vector3.down);
			// The ray has unlimited length and hits any collider, so any collider below the coin
			// counts as ground.
			bool result = Physics.Raycast(ray, out _);

			if (result)
			{
				// Clear free fall timer
				TimeWithNoGround = 0;
				TimeFalling = 0;
			}
			else
			{   // Increase time without ground
				TimeWithNoGround += Time.deltaTime;

                if (TimeWithNoGround > TimeWithNoGroundMax)
                {
					// Activate free fall
					Coin.SetFreeFalling();
					return;
                }

				// Wait until the coin is falling
				if(Coin.Body.velocity.y >= 0)
                {
					TimeFalling = 0;
					return;
                }

				// Wait until it has fallen during a specific time to activate free fall
				TimeFalling += Time.deltaTime;

				if (TimeFalling < FallTimeMax)
					return;	
				
				// Activate free fall
				Coin.SetFreeFalling();
			}
		}

    }
}
