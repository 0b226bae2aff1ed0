/*
 * Spawns an active copy of HitParticles at the coin's position whenever the sibling Coin raises
 * CollidedWithObstacle.
 */
using UnityEngine;
using HyperCasual.Data;
using HyperCasual.Extensions;
using CoinRush.Utilities;

namespace CoinRush.Components
{
	public class CoinParticles : MonoBehaviour
	{
		public GameObject HitParticles;

		public void Awake()
		{
			// The template stays hidden; only spawned copies are shown.
			HitParticles.SetActive(false);
			GetComponent<Coin>().CollidedWithObstacle += HandleObstacleCollision;
		}

		private void HandleObstacleCollision(object sender, ValueArgs<GameObject> args)
		{
			var particles = GameUtilities.InstantiateEntity.Perform(HitParticles).SetActiveState(true);
			particles.transform.position = transform.position;
		}
	}
}
