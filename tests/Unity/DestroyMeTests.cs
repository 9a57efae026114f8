/*
 * Checks that destroyMe removes its GameObject once deathtimer seconds of scaled time have passed,
 * so with timeScale at 0 the object stays.
 */
using UnityEngine;
using Xunit;

namespace Zaltanix.Tests.Unity
{
    [Collection("Engine")]
    public class DestroyMeTests
    {
        [Fact]
        public void RemovesItsObjectAfterDeathtimerOfScaledTimeOnly()
        {
            Engine.Reset();
            var me = Engine.CreateSceneObject<destroyMe>();
            me.deathtimer = 1f;

            Time.timeScale = 0f;
            Engine.Run(60);
            Assert.True(me.gameObject != null);

            Time.timeScale = 1f;
            // At 1/30 s a frame, 29 frames fall short of the 1 s timer and two more pass it.
            Engine.Run(29);
            Assert.True(me.gameObject != null);
            Engine.Run(2);
            Assert.True(me == null);
            Assert.Null(GameObject.Find("destroyMe"));
        }
    }
}
