/*
 * Swaps ChangeTarget's material to show the coin's state. Touching an object tagged Floor shows
 * HappyMaterial, and leaving one shows StressedMaterial. The sibling Coin's Died event also shows
 * StressedMaterial.
 */
using System;
using UnityEngine;

namespace CoinRush.Components
{
    public class CoinFace : MonoBehaviour
    {
        public Material HappyMaterial;
        public Material StressedMaterial;
        public Renderer ChangeTarget;

		public Coin Coin { get; private set; }
		public Rigidbody Body { get; private set; }

		public void OnCollisionExit(Collision data)
		{
			Collider hit = data.collider;

			if (!hit.CompareTag("Floor"))
				return;

			this.SetStressed();
        }

		public void OnCollisionEnter(Collision data)
		{
			Collider hit = data.collider;

			if (!hit.CompareTag("Floor"))
				return;

			this.SetHappy();
		}

		public void Awake()
        {
			Body = GetComponent<Rigidbody>();
			Coin = GetComponent<Coin>();
			// Requires a Coin on the same object, or this line throws; the handler is never
			// removed here.
			Coin.Died += (object sender, EventArgs args) =>
			{
				this.SetStressed();
			};
		}

        public void SetHappy()
        {
            ChangeTarget.sharedMaterial = HappyMaterial;
        }

        public void SetStressed()
        {
			ChangeTarget.sharedMaterial = StressedMaterial;
        }
    }
}
