/*
 * An ObjectPool deactivates an object on Free and hands the same object back, active, on the next
 * Provide. A FixedArray used as a card library and hand shifts later items forward when removing
 * with compaction, and leaves an empty slot otherwise.
 */
using UnityEngine;
using Xunit;
using Zaltanix.Core.Game.Utils.Pools;
using Zaltanix.ZombiesWar.Utils.Data;

[Collection("Engine")]
public class PoolTests
{
    [Fact]
    public void AFreedObjectIsHiddenAndProvidedAgain()
    {
        Engine.Reset();
        var pool = Engine.CreateSceneObject<ObjectPool>("Pool");

        var first = pool.Provide();
        pool.Free(first);
        Assert.False(first.activeSelf);

        Assert.Same(first, pool.Provide());
        Assert.True(first.activeSelf);
        Assert.NotSame(first, pool.Provide());
    }

    [Fact]
    public void FixedArrayCompactsOnDrawAndRefillsTheGapLeftInHand()
    {
        var library = new FixedArray<string>(3, false) { "a", "b", "c" };
        var hand = new FixedArray<string>(3, false);

        hand.Add(library[0]);
        // Removing with true shifts the rest forward, so the next draw again reads index 0.
        library.Remove(0, true);
        hand.Add(library[0]);
        library.Remove(0, true);
        Assert.Equal("c", library[0]);
        Assert.Equal(1, library.Count);

        // Removing with false leaves slot 0 empty while "b" stays at 1, so slot 0 becomes the
        // first free index.
        hand.Remove(hand.IndexOf("a"), false);
        Assert.Equal(0, hand.FindAvailableIndex());
        Assert.Equal("b", hand[1]);
        Assert.Equal(-1, hand.IndexOf("a"));
    }
}
