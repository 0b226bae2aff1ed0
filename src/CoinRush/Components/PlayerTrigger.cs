/*
 * Logs any collider that enters this trigger and raises Entered without checking which object it
 * was.
 */
using HyperCasual.Extensions;
using UnityEngine;

namespace CoinRush.Components {
	public class PlayerTrigger : MonoBehaviour {

		public event System.EventHandler Entered;

		public void OnTriggerEnter (Collider other) {
			Debug.LogFormat("PlayerTrigger::TriggerEnter::{0}", other.name);
			this.Raise(this.Entered);
		}
	}
}
