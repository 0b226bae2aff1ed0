/*
 * Checks three parts of level generation: picking a weighted package for a roll, picking the
 * generator whose level band covers a level, and drawing segment sequences from the packages. The
 * constructor clears the scene and seeds Unity's random with a fixed value, so every draw repeats
 * from run to run. Pool builds a segment list of named GameObjects, and Generator wraps one or
 * more pools in equally weighted packages with a count range.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CoinRush.Data;
using CoinRush.Extensions;
using HyperCasual.Core.Data;
using UnityEngine;
using Xunit;

public class LevelGenerationTests
{
    public LevelGenerationTests()
    {
        Engine.ClearScene();
        // This class does not derive from SceneTest, so it does its own reset. The seed of 7 fixes
        // the sequences drawn below.
        UnityEngine.Random.InitState(7);
    }

    [Fact]
    public void GetPackageAddsWeightsUpAndWarnsPastTheTotal()
    {
        var first = new LevelSegmentListData { Weight = 30 };
        var second = new LevelSegmentListData { Weight = 70 };
        var packages = new List<LevelSegmentListData> { first, second };
        // The over-total warning is written to Console.Out, so output is captured here and
        // restored in the finally block; without that restore, later tests would keep writing into
        // this buffer.
        var console = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        try
        {
            // Weights add up, with each upper bound inclusive: rolls 0 to 30 land in the first
            // package and 31 to 100 in the second.
            Assert.Same(first, packages.GetPackage(0));
            Assert.Same(first, packages.GetPackage(30));
            Assert.Same(second, packages.GetPackage(31));
            Assert.Same(second, packages.GetPackage(100));
            Assert.DoesNotContain("Warning", log.ToString());
            // A roll of 101, past the total of 100, still returns the last package but logs the
            // warning.
            Assert.Same(second, packages.GetPackage(101));
            Assert.Contains("Warning: Given roll [101] exceeds list weights", log.ToString());
        }
        finally
        {
            Console.SetOut(console);
        }
    }

    [Fact]
    public void GetGeneratorTakesTheFirstBandReachingTheLevelAndTheLastPastTheEnd()
    {
        var list = ScriptableObject.CreateInstance<LevelListData>();
        list.Levels = new List<LevelGeneratorData>
        {
            new LevelGeneratorData { LevelEnd = 2 },
            new LevelGeneratorData { LevelEnd = 5 }
        };
        // Each band ends at its LevelEnd, inclusive: levels 0 to 2 use the first generator and 3
        // to 5 the second. Level 9 is past every end and falls back to the last generator.
        Assert.Same(list.Levels[0], list.GetGenerator(0));
        Assert.Same(list.Levels[0], list.GetGenerator(2));
        Assert.Same(list.Levels[1], list.GetGenerator(3));
        Assert.Same(list.Levels[1], list.GetGenerator(5));
        Assert.Same(list.Levels[1], list.GetGenerator(9));
    }

    [Fact]
    public void SequenceLengthIsDrawnFromSegmentCount()
    {
        var generator = Generator(2, 4, Pool("Pool", 10));
        // With the fixed seed, 30 draws are enough to hit every count. The asserts show Min and
        // Max are both inclusive.
        var counts = Enumerable.Range(0, 30).Select(i => generator.GenerateSequence().Count).ToList();
        Assert.All(counts, count => Assert.InRange(count, 2, 4));
        Assert.Equal(new[] { 2, 3, 4 }, counts.Distinct().OrderBy(count => count));
    }

    [Fact]
    public void SegmentsOfThePreviousSequenceAreAvoidedUntilNoneElseRemains()
    {
        // Ten segments with three per sequence leave enough spare segments that no sequence needs
        // to repeat one from the sequence just before it.
        var generator = Generator(3, 3, Pool("Pool", 10));
        var previous = generator.GenerateSequence();
        for (int i = 0; i < 30; i++)
        {
            var sequence = generator.GenerateSequence();
            Assert.Empty(sequence.Intersect(previous));
            previous = sequence;
        }
        // A pool of three with three per sequence has nothing else to offer, so the same segments
        // come back. The order may differ, so both sides are sorted by name.
        var exhausted = Generator(3, 3, Pool("Exhausted", 3));
        var first = exhausted.GenerateSequence();
        Assert.Equal(first.OrderBy(segment => segment.name), exhausted.GenerateSequence().OrderBy(segment => segment.name));
    }

    [Fact]
    public void AnEmptiedPackageIsRefilledAndTheAssetsStayUntouched()
    {
        var small = Pool("Small", 2);
        var large = Pool("Large", 3);
        var segments = small.Segments.Concat(large.Segments).ToList();
        // Seven segments are needed from only five, so a package must be refilled after it is
        // emptied. The two packages get weight 50 each.
        var generator = Generator(7, 7, small, large);
        for (int i = 0; i < 3; i++)
        {
            var sequence = generator.GenerateSequence();
            Assert.Equal(7, sequence.Count);
            Assert.All(sequence, segment => Assert.Contains(segment, segments));
        }
        // Drawing must not change the assets: each package keeps its target, and each pool keeps
        // its segments in their original order.
        Assert.Same(small, generator.Packages[0].Target);
        Assert.Same(large, generator.Packages[1].Target);
        Assert.Equal(segments.Take(2), small.Segments);
        Assert.Equal(segments.Skip(2), large.Segments);
    }

    private static SegmentListData Pool(string name, int size)
    {
        var pool = ScriptableObject.CreateInstance<SegmentListData>();
        pool.name = name;
        // The index suffix gives each segment a unique name, which the exhausted-pool check sorts
        // by.
        pool.Segments = Enumerable.Range(0, size).Select(i => new GameObject(name + i)).ToList();
        return pool;
    }

    private static LevelGeneratorData Generator(int min, int max, params SegmentListData[] pools)
    {
        // Weights use integer division, so three pools would get 33 each, 99 in total.
        return new LevelGeneratorData
        {
            SegmentCount = new RandomInt { Min = min, Max = max },
            Packages = pools.Select(pool => new LevelSegmentListData { Weight = 100 / pools.Length, Target = pool }).ToList()
        };
    }
}
