using System;
using Random = UnityEngine.Random;

namespace HyperCasual.Core.Data
{
    /// <summary>
    /// A whole-number range; both ends can be drawn.
    /// </summary>
    [Serializable]
    public class RandomInt
    {
        public int Min;
        public int Max;

        public int GetRandom()
        {
            return Random.Range(Min, Max + 1);
        }
    }
}
