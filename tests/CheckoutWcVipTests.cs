using System;
using IdleMarket.Example;
using UnityEngine;
using Xunit;
using Zaltanix.IdleMarket.Model;
using Zaltanix.IdleMarket.People;
using Zaltanix.IdleMarket.VIP;
using Status = Zaltanix.IdleMarket.People.PeopleModel.eStatus;

namespace IdleMarket.Tests
{
    /// <summary>
    /// The static configuration is shared by every test, so each instance saves the values it may
    /// change and Dispose puts them back, as xUnit calls Dispose after every test.
    /// </summary>
    public class CheckoutWcVipTests : IDisposable
    {
        /// <summary>
        /// Read when the instance is built, before any test body changes them.
        /// </summary>
        private readonly float _searchEvery = MarketConfigurationStaticModel.searchEvery;
        private readonly float _maxTimeInWaitingWCZone = MarketConfigurationStaticModel.maxTimeInWaitingWCZone;

        public void Dispose()
        {
            MarketConfigurationStaticModel.searchEvery = _searchEvery;
            MarketConfigurationStaticModel.maxTimeInWaitingWCZone = _maxTimeInWaitingWCZone;
        }

        [Fact]
        public void CheckoutQueuesCustomersOneBehindTheOtherAndPlaysThePayFeedback()
        {
            var scene = MarketScene.Build();
            Engine.Step(0.1f);
            var first = Customer(scene);
            var second = Customer(scene);

            scene.People.GoToCheckout(first.GetId());
            scene.People.GoToCheckout(second.GetId());
            Assert.Equal(Status.WAY_TO_CHECKOUT, first.GetModel().status);
            // Either checkout slot may be picked, so both positions are accepted.
            Assert.Contains(first.GetModel().targetPosition, new[] { new Vector3(3, 0, 0), new Vector3(5, 0, 0) });
            Run(() => first.GetModel().status == Status.CHECKOUT && second.GetModel().status == Status.CHECKOUT, 10f);
            Engine.Run(8f); // the shops keep searching the waiting zone meanwhile

            Assert.Equal((Status.CHECKOUT, Status.CHECKOUT), (first.GetModel().status, second.GetModel().status));
            var targets = new[] { first.GetModel().targetPosition, second.GetModel().targetPosition };
            // Queued customers stand 0.9 apart: the one behind waits at z -2.9 behind the one at z
            // -2.
            Assert.Contains(targets, target => target == new Vector3(4, 0, -2));
            Assert.Contains(targets, target => target == new Vector3(4, 0, -2.9f));
            // Each customer has to stand on its own target, not just be heading there.
            Assert.True(first.WorldPosition == targets[0] && second.WorldPosition == targets[1]);
            scene.People.PayInCheckout(first.GetId());
            Assert.Equal(1, Part<ParticleSystem>(first, "PayFx").playCount);
            // The pay sound plays on the AudioSource of the visual's parent, once per payment.
            Assert.Equal(1, first.VisualObject.transform.parent.GetComponent<AudioSource>().playCount);
        }

        [Fact]
        public void WcServesWaitingCustomersInTurnAndOneNobodyServesLeavesSick()
        {
            MarketConfigurationStaticModel.searchEvery = 1000f; // the shops pull nobody from the waiting zone
            var scene = MarketScene.Build();
            Engine.Step(0.1f);
            var first = Customer(scene);
            var second = Customer(scene);

            scene.People.GoToWaitingWCZone(first.GetId());
            scene.People.GoToWaitingWCZone(second.GetId());
            // Only one customer uses the WC at a time, so the second waits while the first is on
            // its way.
            Assert.Equal(Status.WAITING_WC, second.GetModel().status);
            Engine.Step(0.1f);
            Assert.Equal(Status.WAY_TO_WC, first.GetModel().status);
            Run(() => first.WorldPosition == new Vector3(12, 0, 4), 10f);
            // The WC visit lasts between 2.5 and 3.5 s: the first is still inside after 2.5 s and
            // has left, with the second sent in, one second later.
            Engine.Run(2.5f, 0.1f);
            Assert.Equal(Status.WAY_TO_WC, first.GetModel().status);
            Assert.Equal(Status.WAITING_WC, second.GetModel().status);
            Engine.Run(1f, 0.1f);
            Assert.Equal(Status.WAITING, first.GetModel().status);
            Assert.Equal(Status.WAY_TO_WC, second.GetModel().status);

            // With a 1 s limit, a customer still queued for the WC after 1.2 s gives up and leaves
            // sick.
            MarketConfigurationStaticModel.maxTimeInWaitingWCZone = 1f;
            var sick = Customer(scene);
            scene.People.GoToWaitingWCZone(sick.GetId());
            Engine.Run(1.2f, 0.1f);
            Assert.Equal(Status.WAY_TO_PARKING, sick.GetModel().status);
            Assert.Equal(1, Part<ParticleSystem>(sick, "SickFx").playCount);
            Run(() => second.GetModel().status == Status.WAITING, 15f);
            Engine.Step(0.1f);
            // Once it has left sick, the customer is not called in when the WC frees up.
            Assert.NotEqual(Status.WAY_TO_WC, sick.GetModel().status);
        }

        [Fact]
        public void VipWalksItsPathPayingPerPointThenLeavesByTheVipCar()
        {
            MarketConfigurationStaticModel.searchEvery = 1000f; // the shops pull nobody from the waiting zone
            var scene = MarketScene.Build();
            var market = scene.Market.GetModel();
            // A gems chance of 0 makes this VIP pay cash; the second VIP below uses 1 to force
            // gems.
            scene.VIP.gemsChance = 0;
            Engine.Step(0.1f);

            var vip = scene.People.CreateVIPClient();
            var model = vip.GetModel();
            Assert.True(model.isVIP && scene.VIP.IsVIPPerson(model.id) && model.accumulatedCash == 500);
            Assert.NotNull(vip.VisualObject.transform.parent.GetComponent<PeopleVIPView>());
            // Each money point pays a third of the 500 cash, so the final total of 500 means there
            // are three points.
            Walk(vip, scene.Market.GetVIPMoneyPathPoints(), market, 500 / 3.0);
            Assert.Equal(500, market.money, 6);
            // The controller is gone once the VIP has reached its car and left.
            Run(() => scene.People.GetControllerFor(model.id) == null, 15f);
            Assert.False(scene.VIP.IsVIPPerson(model.id));
            Assert.Equal(1, model.car.Model.peopleReturned);

            scene.VIP.gemsChance = 1;
            scene.Market.GetExitTransform().position = model.car.transform.position;
            var gemsVip = scene.People.CreateVIPClient();
            // The second VIP reuses the first VIP's visual object instead of getting a new one.
            Assert.Same(vip.VisualObject, gemsVip.VisualObject);
            Assert.Equal(5, gemsVip.GetModel().rewardVIPGems);
            // A gems VIP pays no cash along its path, so the money stays at 500.
            Walk(gemsVip, scene.Market.GetVIPGemsPathPoints(), market, 0);
            Assert.Equal(500, market.money, 6);
        }

        [Fact]
        public void VipWithNoPathPointsPaysAllAtOnceAndExits()
        {
            MarketConfigurationStaticModel.searchEvery = 1000f; // the shops pull nobody from the waiting zone
            var scene = MarketScene.Build(withVipPaths: false);
            scene.VIP.gemsChance = 0;
            Engine.Step(0.1f);

            var vip = scene.People.CreateVIPClient();
            // With no path points, the whole 500 is paid in one go and the VIP goes straight to
            // EXIT.
            Run(() => vip.GetModel().status != Status.PARKING, 10f);

            Assert.Equal(Status.EXIT, vip.GetModel().status);
            Assert.Equal(500, scene.Market.GetModel().money);
        }

        private static PeopleController Customer(MarketScene scene)
        {
            var person = scene.People.CreateNormalClient();
            person.StartFromTutorial(new Vector3(0, 0, 4));
            return person;
        }

        // Steps until the VIP exits, checking it stood on every point and paid at each.
        private static void Walk(PeopleController vip, Transform[] points, MarketModel market, double perPoint)
        {
            int reached = 0;
            double start = market.money;
            Run(() =>
            {
                // Only the next point is checked, so the points have to be reached in order.
                if (reached < points.Length && vip.WorldPosition == points[reached].position)
                {
                    reached++;
                    // One more frame lets the payment for this point land before the money is
                    // checked.
                    Engine.Step(1 / 30f);
                    // Compared to 6 decimals, because a third of 500 is not exact.
                    Assert.Equal(start + perPoint * reached, market.money, 6);
                }
                return vip.GetModel().status == Status.EXIT;
            }, 30f);
            Assert.Equal(points.Length, reached);
        }

        /// <summary>
        /// Steps at 30 fps until done holds. done is checked before every step, so a condition that
        /// already holds costs no frame; it fails with "timed out" after maxSeconds of game time.
        /// </summary>
        private static void Run(Func<bool> done, float maxSeconds)
        {
            for (float time = 0; !done(); time += 1 / 30f)
            {
                Assert.True(time < maxSeconds, "timed out");
                Engine.Step(1 / 30f);
            }
        }

        /// <summary>
        /// Looks up a child of the visual's parent by its name.
        /// </summary>
        private static T Part<T>(PeopleController person, string name) where T : Component
        {
            var root = person.VisualObject.transform.parent;
            int i = 0;
            while (root.GetChild(i).name != name)
            {
                i++;
            }
            return root.GetChild(i).GetComponent<T>();
        }
    }
}
