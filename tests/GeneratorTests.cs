/*
 * Exercises the market generators end to end by building a fresh scene, advancing time in fixed
 * 0.1-second frames, and asserting on the generator models, message bus counters, money and
 * statistics. Each test builds its own scene with MarketScene.Build and looks generators up by id
 * through Generator. Time moves only through Engine.Step or Engine.Run, so every check depends on
 * how many frames have run before it. RunUntil is the shared wait: it steps until a condition
 * holds or a frame cap is hit, then fails the test if the condition is still false.
 */
using System;
using System.IO;
using IdleMarket.Example;
using UnityEngine;
using Xunit;
using Zaltanix.IdleMarket.Boosters;
using Zaltanix.IdleMarket.Events;
using Zaltanix.IdleMarket.Generators;
using Zaltanix.IdleMarket.Model;
using Zaltanix.IdleMarket.Saves;
using Zaltanix.Messaging;
using Phase = Zaltanix.IdleMarket.Generators.EmployeeModel.ePhase;
using Status = Zaltanix.IdleMarket.People.PeopleModel.eStatus;

namespace IdleMarket.Tests
{
    public class GeneratorTests
    {
        /// <summary>
        /// Follows carousel riders from ticket purchase through the queue, seat, timed ride and
        /// release, then repeats with the restroom chance forced to 1, and finally checks that the
        /// shooting gallery serves someone once built.
        /// </summary>
        [Fact]
        public void ShopSellsTicketsQueuesSeatsRidesAndSendsRidersOn()
        {
            var scene = MarketScene.Build();
            var market = scene.Market.GetModel();
            GeneratorModel carousel = Generator(scene, "CAROUSEL"), gallery = Generator(scene, "SHOOTING_GALLERY");
            var carouselData = scene.Container.Resolve<MarketGameStaticModel>().GetGenerator("CAROUSEL");
            // wcChance is set on the shared static data, so it affects every later ride; zero
            // keeps the first rider out of WAITING_WC so the wait for WAITING below can succeed.
            carouselData.wcChance = 0;
            int tickets = 0, started = 0, finished = 0;
            var bus = scene.Container.Resolve<IMessageBus>();
            // The counters are captured by the lambdas and must be subscribed before the first
            // frame, or early events would be missed and the comparisons below would be off.
            bus.Subscribe<PeopleBuyTicketEvent>(e => tickets++);
            bus.Subscribe<PeopleBuyProductStartedEvent>(e => started++);
            bus.Subscribe<PeopleBuyProductFinishedEvent>(e => finished++);

            RunUntil(() => carousel.peopleQueue.Count > 0);
            Assert.True(carousel.peopleQueue[0].GetModel().targetPosition == new Vector3(-8, 0, 7));
            // Each ticket shows up in the carousel statistic and adds 10 to money, so for example
            // three tickets must leave money at exactly 30.
            Assert.Equal(tickets, market.statistics["ATTENDEDCUSTOMERS_CAROUSEL"]);
            Assert.Equal(tickets * 10, market.money);

            RunUntil(() => carousel.shopEmployees[0].phase == Phase.PRODUCING);
            // The ride is timed from the first frame seen in PRODUCING; the 3.9–4.2 range allows
            // for the 0.1-second frame granularity around a roughly 4-second ride.
            float rideStart = Time.time;
            var rider = carousel.shopEmployees[0].peopleDispatching[0];
            Assert.Equal("Seat0", rider.VisualObject.transform.parent.name);
            Assert.Equal(1, started);
            // The gallery is levelled on the model first and BuildOrLevelUp then applies it, here
            // in the middle of the carousel ride whose timing is still checked below.
            gallery.level = 1;
            scene.Generators["SHOOTING_GALLERY"].BuildOrLevelUp();
            RunUntil(() => carousel.shopEmployees[0].phase != Phase.PRODUCING);
            Assert.InRange(Time.time - rideStart, 3.9f, 4.2f);
            Assert.True(finished >= 1);
            RunUntil(() => rider.GetModel().status == Status.WAITING);

            carouselData.wcChance = 1;
            RunUntil(() => carousel.shopEmployees[0].phase == Phase.PRODUCING);
            // The rider is read again because this assertion should follow whoever is dispatched
            // in the new ride, not the earlier rider.
            rider = carousel.shopEmployees[0].peopleDispatching[0];
            RunUntil(() => rider.GetModel().status == Status.WAITING_WC);

            RunUntil(() => gallery.shopEmployees[0].phase == Phase.PRODUCING);
            Assert.True(market.statistics["ATTENDEDCUSTOMERS_SHOOTING_GALLERY"] >= 1);
        }

        /// <summary>
        /// With the carousel at level 0 and the food stand at level 1, checks that the served
        /// customer carries nothing while the stand produces and then leaves holding its
        /// production.
        /// </summary>
        [Fact]
        public void NonShopZoneHandsTheServedCustomerOnWithItsProduction()
        {
            var scene = MarketScene.Build();
            Generator(scene, "CAROUSEL").level = 0;
            var foodStand = Generator(scene, "FOOD_STAND");
            foodStand.level = 1;

            RunUntil(() => foodStand.shopEmployees[0].phase == Phase.PRODUCING);
            var customer = foodStand.shopEmployees[0].peopleDispatching[0];
            Assert.Equal(0, customer.GetValue());
            // Waiting for any positive value and then asserting exactly 5 pins the handed-over
            // amount, not just that something was handed over.
            RunUntil(() => customer.GetValue() > 0);

            Assert.Equal(5, customer.GetValue());
            Assert.Equal(Status.WAY_TO_PARKING, customer.GetModel().status);
        }

        /// <summary>
        /// Levels the carousel step by step, checking the bonus each level gives, then builds a
        /// second scene and checks that the multiplier, employee count and active product object
        /// are restored.
        /// </summary>
        [Fact]
        public void LevelUpBonusesApplyAndSaveAndInitRebuildsThem()
        {
            var scene = MarketScene.Build();
            var carousel = Generator(scene, "CAROUSEL");
            var controller = scene.Generators["CAROUSEL"];
            string file = SaveSystem.FilePath;
            // Deleting the save file and stepping once starts this scene without progress saved by
            // an earlier run.
            File.Delete(file);
            Engine.Step(0.1f);

            carousel.level = 2;
            controller.BuildOrLevelUp();
            Assert.Equal(40, carousel.GetCurrentProduction());
            carousel.level = 3;
            controller.BuildOrLevelUp();
            Assert.Equal(1, carousel.ProductIndex);
            // Level 3 switches to product index 1 and divides the ride duration by 1.5, so a
            // 4-second ride becomes about 2.667 seconds, compared to three decimals.
            Assert.Equal(4 / 1.5f, controller.GetRideDuration(), 3);
            carousel.level = 4;
            controller.BuildOrLevelUp();
            Assert.Equal(2, carousel.TotalEmployees);

            // Ten tutorial clients give enough demand for the second employee, added at level 4,
            // to start producing before the second scene is built.
            for (int i = 0; i < 10; i++)
            {
                scene.People.CreateNormalClient().StartFromTutorial(new Vector3(0, 0, 4));
            }
            RunUntil(() => carousel.shopEmployees[1].phase == Phase.PRODUCING);

            var reloaded = MarketScene.Build();
            File.Delete(file);
            // The product objects are placed into the reloaded view's private _products field
            // before its first step; after that step only the one for ProductIndex 1 is expected
            // active.
            var products = new[] { new GameObject("Product0"), new GameObject("Product1") };
            reloaded.Generators["CAROUSEL"].View.Set("_products", products);
            Engine.Step(0.1f);
            // The model is looked up again because the old reference belongs to the first scene.
            carousel = Generator(reloaded, "CAROUSEL");
            Assert.Equal(2, carousel.productionMultiplier);
            Assert.Equal(2, carousel.TotalEmployees);
            Assert.Equal((false, true), (products[0].activeSelf, products[1].activeSelf));
        }

        /// <summary>
        /// Checks that StartBoost ends the current ride at once and keeps the generator boosted for
        /// the given seconds, and that boosters reach shops and, once flagged, checkouts.
        /// </summary>
        [Fact]
        public void BoostEndsTheRideAndCountsDownAndBoostersSetBoostTime()
        {
            var scene = MarketScene.Build();
            GeneratorModel carousel = Generator(scene, "CAROUSEL"), foodStand = Generator(scene, "FOOD_STAND");
            var controller = scene.Generators["CAROUSEL"];
            // The effect starts inactive so its activeSelf after StartBoost shows that the boost
            // turned it on.
            var boostFx = new GameObject("BoostFx");
            boostFx.SetActive(false);
            controller.View.Set("_boostFx", boostFx);
            int finished = 0;
            scene.Container.Resolve<IMessageBus>().Subscribe<PeopleBuyProductFinishedEvent>(e => finished++);

            RunUntil(() => carousel.shopEmployees[0].phase == Phase.PRODUCING);
            controller.StartBoost(3f);
            // No frame is stepped after StartBoost, so the employee is already back in
            // WAITING_TO_SEARCH and the finished event has fired during the call itself.
            Assert.Equal(Phase.WAITING_TO_SEARCH, carousel.shopEmployees[0].phase);
            Assert.Equal(1, finished);
            Assert.True(boostFx.activeSelf);
            // 2.8 seconds of frames leave the 3-second boost running; 0.3 more brings the total to
            // 3.1, so it has ended and the effect is hidden.
            Engine.Run(2.8f, 0.1f);
            Assert.True(carousel.IsBoosted);
            Engine.Run(0.3f, 0.1f);
            Assert.False(carousel.IsBoosted);
            Assert.False(boostFx.activeSelf);

            var boosters = scene.Container.Resolve<BoostersSystem>();
            boosters.ActivateBooster(BoosterType.Shops, 5f);
            Engine.Step(0.1f);
            // One 0.1-second step after a 5-second booster leaves about 4.9 seconds, with slack
            // for frame timing.
            Assert.InRange(carousel.boostRemainingTime, 4.7f, 4.9f);
            Assert.False(foodStand.IsBoosted);
            // The Shops booster left the food stand unboosted; after isCheckout is set on its
            // static data, the Checkouts booster does reach it.
            scene.Container.Resolve<MarketGameStaticModel>().GetGenerator("FOOD_STAND").isCheckout = true;
            boosters.ActivateBooster(BoosterType.Checkouts, 5f);
            Engine.Step(0.1f);
            Assert.InRange(foodStand.boostRemainingTime, 4.7f, 4.9f);
        }

        /// <summary>
        /// List.Find returns null for an unknown id, which would fail later in the caller as a null
        /// reference.
        /// </summary>
        private static GeneratorModel Generator(MarketScene scene, string id)
        {
            return scene.Market.GetModel().generators.Find(generator => generator.id == id);
        }

        /// <summary>
        /// Always steps at least one frame, even when done is already true, and stops after 1200
        /// frames, which is 120 simulated seconds; the final assert turns a condition that was
        /// never met into a failure instead of a hang.
        /// </summary>
        private static void RunUntil(Func<bool> done)
        {
            int frame = 0;
            do
            {
                Engine.Step(0.1f);
            }
            while (!done() && ++frame < 1200);
            Assert.True(done());
        }
    }
}
