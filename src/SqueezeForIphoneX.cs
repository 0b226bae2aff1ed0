/*
 * Multiplies the object's local x and y scale by scaleValue on each Squeeze call, so repeated
 * calls compound.
 */
using UnityEngine;

public class SqueezeForIphoneX : MonoBehaviour
{
	public Vector2 scaleValue = Vector2.one;

	public void Squeeze()
	{
		Vector3 scale = transform.localScale;
		scale.x *= scaleValue.x;
		scale.y *= scaleValue.y;
		transform.localScale = scale;
	}
}
