/*
 * Checks that CountDown, started for 1.2 s, calls its tick callback with the time left and then
 * its end callback through the frame loop, ending half a second after the last tick.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Zaltanix.Tests.Unity
{
    [Collection("Engine")]
    public class CountDownTests
    {
        [Fact]
        public void TicksEveryHalfSecondThroughTheFrameLoopThenEnds()
        {
            Engine.Reset();
            var countDown = Engine.CreateSceneObject<CountDown>();
            var ticks = new List<double>();
            float endedAt = -1;
            countDown.Init(TimeSpan.FromSeconds(1.2), t => ticks.Add(t.TotalSeconds), () => endedAt = Time.time);
            countDown.StartCountDown();

            Assert.True(Engine.RunUntil(() => endedAt >= 0, 100));

            // Ticks are rounded to one decimal: three at the full 1.2 s, then 0.7 and 0.2 at
            // half-second steps; the end comes at 1.5 s, half a second after the 0.2 tick, and at
            // most one 1/30 s frame late.
            Assert.Equal(new[] { 1.2, 1.2, 1.2, 0.7, 0.2 }, ticks.ConvertAll(t => Math.Round(t, 1)));
            Assert.InRange(endedAt, 1.5f, 1.5f + 1f / 30f);
        }
    }
}
