/*
 * Adds a random offset to the local position, Euler rotation and scale. Each axis is drawn from an
 * interval running from minus to plus its range value. Initialize returns this, so the call can be
 * chained.
 */
using UnityEngine;
using HyperCasual.Core.Data;

namespace CoinRush.Components
{
    public class RandomizeTransformData : MonoBehaviour
    {
        public Vector3 PositionRange;
        public Vector3 RotationRange;
        public Vector3 ScaleRange;

        //This is used to materialize the prefab variation via AB tests.
        public RandomizeTransformData Initialize()
        {
            Debug.LogFormat("RandomizeTransformData::Initializing::{0}", name);

            // Offsets are added to the current values, so each call of Initialize shifts the
            // transform again from where the previous call left it.
            transform.localPosition += GenerateRandom(PositionRange);
            transform.localEulerAngles += GenerateRandom(RotationRange);
            transform.localScale += GenerateRandom(ScaleRange);

            return this;
        }

        Vector3 GenerateRandom(Vector3 range)
        {
            return new Vector3(GenerateRandom(range.x),
                              GenerateRandom(range.y),
                              GenerateRandom(range.z));
        }
        
        float GenerateRandom(float range)
        {
            return new Interval(-range, range).GetRandom();
        }
    }
}
