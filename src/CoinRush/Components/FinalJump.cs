/*
 * Records that the coin's body has stopped touching this object and raises PlayerJumped; contact
 * ending with any other body is only logged.
 */
using HyperCasual.Extensions;
using UnityEngine;

namespace CoinRush.Components {
	public class FinalJump : MonoBehaviour {
		
		public event System.EventHandler PlayerJumped;
		public bool PlayerLeftJump;

		public void OnCollisionExit (Collision other) {
			Debug.LogFormat("FinalJump::CollisionExit::{0}", other.rigidbody.name);
			
			if(other.rigidbody != Coin.Instance.Body) {
				return;
			}

			this.PlayerLeftJump = true;
			this.Raise(this.PlayerJumped);
		}
	}
}
