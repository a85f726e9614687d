using UnityEngine;
using Xunit;
using Zaltanix.IdleMarket.Parking;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace IdleMarket.Tests
{
    public class AutomaticDoorTests
    {
        [Fact]
        public void TriggerOpensTheDoorUntilItsOpenDurationHasPassed()
        {
            Engine.Reset();
            var doorObject = new GameObject("ParkingDoor");
            var animator = doorObject.AddComponent<Animator>();
            // With an open duration of 2 s the door is still open after 1.9 s of 0.1 s steps and
            // closed once 2.1 s have passed.
            var door = doorObject.AddComponent<AutomaticDoor>().Set("_animator", animator).Set("_openDuration", 2f);
            Engine.Step(0.5f);

            doorObject.SendMessage("OnTriggerEnter", new GameObject("Car").AddComponent<Collider>());

            Assert.True(door.IsOpen);
            Assert.True(animator.GetBool("IsOpen"));
            Engine.Run(1.9f, 0.1f);
            Assert.True(door.IsOpen);
            Engine.Run(0.2f, 0.1f);
            Assert.False(door.IsOpen);
            Assert.False(animator.GetBool("IsOpen"));
        }
    }
}
