/*
 * Trigger zone that makes a Coin inside it move at this zone's ForwardSpeed; leaving the zone
 * clears the coin's accelerator.
 */
using CoinRush.Components;
using UnityEngine;


public class Accelerator : MonoBehaviour
{
	public float ForwardSpeed = 10f;
	
	public void OnTriggerEnter(Collider other)
	{
		Coin coin = other.GetComponent<Coin>();
		if (coin != null)
		{
			coin.SetAccelerator(this);
		}
	}

	public void OnTriggerExit(Collider other)
	{
		Coin coin = other.GetComponent<Coin>();
		if (coin != null)
		{
			coin.SetAccelerator();
		}
	}
}
