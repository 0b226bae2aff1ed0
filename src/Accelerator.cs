using CoinRush.Components;
using UnityEngine;


/// <summary>
/// While set on the coin, this ForwardSpeed replaces the coin's own speed on every physics step.
/// </summary>
public class Accelerator : MonoBehaviour
{
	public float ForwardSpeed = 10f;
	
}
