/*
 * Tests customer spawning and visits: clients appear at the bus stop on the configured interval,
 * come in by bus or from a parked car, ride the carousel, leave, and have their view objects
 * reused. Clients with nothing to ride leave, angry only after the waiting limit. Each test builds
 * a scene and advances time with engine steps; RunUntil steps at 30 frames per second under a time
 * limit. View and Fx reach a person's view object through the parent of its visual object.
 */
using System;
using System.Collections.Generic;
using IdleMarket.Example;
using UnityEngine;
using Xunit;
using Zaltanix.IdleMarket.Model;
using Zaltanix.IdleMarket.People;
using Zaltanix.UnitWalk;
using static Zaltanix.IdleMarket.People.PeopleModel;

namespace IdleMarket.Tests
{
    public class StartAndVisitTests
    {
        [Fact]
        public void StartSpawnsACustomerFromTheBusStopEveryIntervalAndTheMarketRuns()
        {
            var scene = MarketScene.Build();
            var interval = scene.Container.Resolve<MarketGameStaticModel>().configuration.clientSpawnInterval;
            var busStop = scene.Container.Resolve<UnitWalkSystem>().busStop.position;
            // With a model of id 0 already in the people list, the first spawned client is looked
            // up under id 1.
            scene.Market.GetModel().people.Add(new PeopleModel { id = 0 });

            // The first client appears on the first step at the bus stop; the second must not
            // exist just before one interval has passed and must exist just after.
            Engine.Step(0.01f);
            var first = scene.People.GetControllerFor(1);
            Assert.True(Vector3.Distance(busStop, first.WorldPosition) < 0.1f);
            Engine.Run(interval - 0.1f);
            Assert.Null(scene.People.GetControllerFor(2));
            Engine.Run(0.2f);
            Assert.NotNull(scene.People.GetControllerFor(2));

            Engine.Run(60f);
            // After 60 more seconds a client with id 60 / interval + 1 must exist; with a 5-second
            // interval, for example, that is id 13.
            Assert.NotNull(scene.People.GetControllerFor((int)(60f / interval) + 1));
            Assert.True(scene.Market.GetStatistic("ATTENDEDCUSTOMERS_CAROUSEL") > 0);
            Assert.True(scene.Market.GetModel().money > 0);
        }

        [Fact]
        public void CustomersFromTheBusAndACarRideTheShopLeaveAndTheirViewsGoBackToThePool()
        {
            var scene = MarketScene.Build();
            var data = scene.Container.Resolve<MarketGameStaticModel>();
            // A 1000-second spawn interval keeps new bus clients from arriving during the test,
            // and wcChance 0 keeps riders out of the restroom branch.
            data.configuration.clientSpawnInterval = 1000f;
            data.GetGenerator("CAROUSEL").wcChance = 0;
            var walk = scene.Container.Resolve<UnitWalkSystem>();
            Engine.Step(0.01f);
            var fromCar = scene.People.CreateNormalClient();
            fromCar.StartFromCar(0, scene.Car);
            Assert.True(fromCar.WorldPosition == walk.parkingSlots[0].position);
            var people = new[] { scene.People.GetControllerFor(0), fromCar };
            var views = Array.ConvertAll(people, person => View(person));
            var seen = Array.ConvertAll(people, person => new HashSet<eStatus>());
            var carousel = scene.Generators["CAROUSEL"];
            // The carousel object is inactive until both people reach WAITING, so neither can be
            // served first; RefreshVisuals is called after it is reactivated.
            carousel.gameObject.SetActive(false);
            RunUntil(() => Array.TrueForAll(people, person => person.GetModel().status == eStatus.WAITING), 20f);
            carousel.gameObject.SetActive(true);
            carousel.RefreshVisuals();

            // Each frame records every person's status; the wait ends when the people system no
            // longer returns a controller for either id.
            RunUntil(() =>
            {
                for (int i = 0; i < people.Length; i++)
                {
                    seen[i].Add(people[i].GetModel().status);
                }
                return Array.TrueForAll(people, person => scene.People.GetControllerFor(person.GetId()) == null);
            }, 120f);

            for (int i = 0; i < people.Length; i++)
            {
                // The first set is the superset, so each person must have passed through buying
                // tickets, heading to parking and exit.
                Assert.Subset(seen[i], new HashSet<eStatus> { eStatus.BUYING_TICKETS, eStatus.WAY_TO_PARKING, eStatus.EXIT });
                Assert.True(people[i].HasVisited(1));
                Assert.False(views[i].activeSelf);
            }
            // The bus client ends out of the map, while the car client ends at its parking slot
            // and the car counts one person returned.
            Assert.True(people[0].WorldPosition == walk.outOfMap.position);
            Assert.True(fromCar.WorldPosition == walk.parkingSlots[0].position);
            Assert.Equal(1, scene.Car.Model.peopleReturned);
            // Two new clients get distinct views that are among the released ones and are active
            // again, so released views are reused.
            var again = new[] { View(scene.People.CreateNormalClient()), View(scene.People.CreateNormalClient()) };
            Assert.NotEqual(again[0], again[1]);
            Assert.All(again, view => Assert.Contains(view, views));
            Assert.All(again, view => Assert.True(view.activeSelf));
        }

        [Fact]
        public void CustomersWhoRideNothingLeaveAngryAfterTheMaxWaitOrStraightAwayWithNoZoneBuilt()
        {
            // maxTimeInWaitingZone is static, so it is saved, lowered to 2 seconds, and restored
            // in finally, so that other tests see the original value even if an assertion fails.
            float maxWait = MarketConfigurationStaticModel.maxTimeInWaitingZone;
            try
            {
                MarketConfigurationStaticModel.maxTimeInWaitingZone = 2f;
                var scene = MarketScene.Build();
                scene.Container.Resolve<MarketGameStaticModel>().configuration.clientSpawnInterval = 1000f;
                Engine.Step(0.01f);
                // With the carousel inactive, the client has nothing to ride and can only wait.
                scene.Generators["CAROUSEL"].gameObject.SetActive(false);
                var point = new Vector3(1, 0, 3);
                var angry = scene.People.CreateNormalClient();
                angry.StartFromTutorial(point);
                Assert.True(angry.WorldPosition == point);
                Assert.Equal(eStatus.WAITING, angry.GetModel().status);

                // Just under 2 seconds the client is still waiting with no angry effect played;
                // just over 2 seconds it heads to parking and the effect has played once.
                Engine.Run(1.9f);
                Assert.Equal(eStatus.WAITING, angry.GetModel().status);
                Assert.Equal(0, Fx(angry, "AngryFx").playCount);
                Engine.Run(0.2f);
                Assert.Equal(eStatus.WAY_TO_PARKING, angry.GetModel().status);
                Assert.Equal(1, Fx(angry, "AngryFx").playCount);

                // With every generator at level 0, a new client goes straight to WAY_TO_PARKING
                // when started, without waiting.
                scene.Market.GetModel().generators.ForEach(generator => generator.level = 0);
                var leaving = scene.People.CreateNormalClient();
                leaving.StartFromTutorial(point);
                Assert.Equal(eStatus.WAY_TO_PARKING, leaving.GetModel().status);
                bool exited = false;
                RunUntil(() =>
                {
                    // EXIT is recorded during the loop because the controller is gone by the time
                    // the loop ends, so the status could not be read afterwards.
                    exited |= leaving.GetModel().status == eStatus.EXIT;
                    return scene.People.GetControllerFor(leaving.GetId()) == null;
                }, 30f);
                Assert.True(exited);
                Assert.Equal(0, Fx(leaving, "AngryFx").playCount);
            }
            finally
            {
                MarketConfigurationStaticModel.maxTimeInWaitingZone = maxWait;
            }
        }

        private static GameObject View(PeopleController person)
        {
            return person.VisualObject.transform.parent.gameObject;
        }

        /// <summary>
        /// Returns the particle system of the first direct child with the given name, or null when
        /// no child has that name.
        /// </summary>
        private static ParticleSystem Fx(PeopleController person, string name)
        {
            var view = View(person).transform;
            for (int i = 0; i < view.childCount; i++)
            {
                if (view.GetChild(i).name == name)
                {
                    return view.GetChild(i).GetComponent<ParticleSystem>();
                }
            }
            return null;
        }

        /// <summary>
        /// done is checked before each step, so a condition that already holds steps nothing; time
        /// counts simulated seconds, and the assert fails the test once maxSeconds is reached.
        /// </summary>
        private static void RunUntil(Func<bool> done, float maxSeconds)
        {
            for (float time = 0; !done(); time += 1 / 30f)
            {
                Assert.True(time < maxSeconds, "timed out");
                Engine.Step(1 / 30f);
            }
        }
    }
}
