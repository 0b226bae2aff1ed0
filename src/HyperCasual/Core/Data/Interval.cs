/*
 * A serializable float range drawn with Unity's Random.Range, which for floats can return Min or
 * Max themselves.
 */
using System;
using Random = UnityEngine.Random;

namespace HyperCasual.Core.Data
{
    [Serializable]
    public class Interval
    {
        public float Min, Max;

        public Interval(float min, float max)
        {
            Min = min;
            Max = max;
        }

        public float GetRandom()
        {
            return Random.Range(Min, Max);
        }
    }
}
