/*
 * Checks ColorSchemeMap.GetScheme with a fixed random seed: levels 0 and 1 return the two forced
 * schemes in order, then each run of four levels (2 to 5, 6 to 9, 10 to 13) returns all four
 * available schemes, none twice.
 */
using System.Collections.Generic;
using System.Linq;
using CoinRush.Data;
using UnityEngine;
using Xunit;

public class ColorSchemeTests
{
    [Fact]
    public void ForcedSchemesComeFirstThenEachAvailableSchemeOnceBeforeAnyRepeats()
    {
        UnityEngine.Random.InitState(7);
        var available = Enumerable.Range(0, 4).Select(i => ScriptableObject.CreateInstance<ColorSchemeData>()).ToList();
        var forced = new List<ColorSchemeData> { ScriptableObject.CreateInstance<ColorSchemeData>(), available[2] };
        var map = ScriptableObject.CreateInstance<ColorSchemeMap>();
        map.AvailableSchemes = available;
        map.LevelForcedSchemes = forced;

        Assert.Same(forced[0], map.GetScheme(0));
        Assert.Same(forced[1], map.GetScheme(1));
        for (int round = 0; round < 3; round++)
        {
            var cycle = Enumerable.Range(2 + round * 4, 4).Select(map.GetScheme).ToList();
            Assert.Equal(available.ToHashSet(), cycle.ToHashSet());
        }
    }
}
