/*
 * Drives MoveTween through its private target, to and duration fields. It checks that the target
 * moves and turns toward the to transform over duration seconds, comes back, and stays where it is
 * when the object is disabled.
 */
using System.Reflection;
using UnityEngine;
using Xunit;
using Zaltanix.ZombieWar.Utils;

namespace Zaltanix.Tests.Outside
{
    [Collection("Engine")]
    public class MoveTweenTests
    {
        /// <summary>
        /// Reads a private instance field by reflection; if no field has that name, GetField
        /// returns null and the call throws.
        /// </summary>
        private static T Field<T>(object o, string name) =>
            (T)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);

        [Fact]
        public void MovesToAndBackWithTheFramesAndStopsWhereItIsWhenDisabled()
        {
            Engine.Reset();
            var mover = Engine.CreateSceneObject<MoveTween>();
            var target = Field<Transform>(mover, "target");
            Field<Transform>(mover, "to").position = new Vector3(10, 0, 0);
            Field<Transform>(mover, "to").rotation = Quaternion.Euler(0, 90, 0);
            typeof(MoveTween).GetField("duration", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(mover, 1f);
            // Disabling and re-enabling the object makes the tween start over with the duration
            // and destination set above.
            mover.gameObject.SetActive(false);
            mover.gameObject.SetActive(true);

            for (int i = 0; i < 10; i++) Engine.Step(0.05f);
            // After 0.5 s of a 1 s duration the target is halfway: x is 5 of 10 and yaw is 45 of
            // 90.
            Assert.Equal(5f, target.position.x, 3);
            Assert.Equal(45f, target.eulerAngles.y, 1);

            for (int i = 0; i < 15; i++) Engine.Step(0.05f);
            // At 1.25 s it has reached 10 and is a quarter of the way back: 10 − 2.5 = 7.5.
            Assert.Equal(7.5f, target.position.x, 3);

            mover.gameObject.SetActive(false);
            Engine.Run(10);
            Assert.Equal(7.5f, target.position.x, 3);
        }
    }
}
