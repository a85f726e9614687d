// The host's part: builds what the Unity scene and its prefabs would hold, then runs the scene context.
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zaltanix.IdleMarket.Cars;
using Zaltanix.IdleMarket.Checkout;
using Zaltanix.IdleMarket.Generators;
using Zaltanix.IdleMarket.Market;
using Zaltanix.IdleMarket.Parking;
using Zaltanix.IdleMarket.People;
using Zaltanix.IdleMarket.Pool;
using Zaltanix.IdleMarket.PremiumResearch;
using Zaltanix.IdleMarket.Toilets;
using Zaltanix.IdleMarket.Utils;
using Zaltanix.IdleMarket.VIP;
using Zaltanix.UnitWalk;
using Zenject;

namespace IdleMarket.Example
{
    /// <summary>
    /// Holds what a caller needs after Build: the market, the VIP system, a car, the scene context
    /// and each generator by its id.
    /// </summary>
    public class MarketScene
    {
        public MarketSystem Market;
        public VIPSystem VIP;
        public CarController Car;
        public SceneContext Context;
        /// <summary>
        /// Keyed by CAROUSEL, SHOOTING_GALLERY and FOOD_STAND; the market's _generators gets the
        /// same controllers in that order.
        /// </summary>
        public Dictionary<string, GeneratorController> Generators = new Dictionary<string, GeneratorController>();

        /// <summary>
        /// Container and People read through Context on every access, so they can be used only
        /// after Build has run the context.
        /// </summary>
        public DiContainer Container => Context.Container;
        public PeopleSystem People => Container.Resolve<PeopleSystem>();

        /// <summary>
        /// Order matters here: reset the engine, build every object under an inactive root, fill
        /// fields and installers, then activate the root and run the context. Passing withVipPaths
        /// as false leaves both VIP walk paths as empty arrays, not null.
        /// </summary>
        public static MarketScene Build(bool withVipPaths = true)
        {
            // Clears the objects, behaviours and coroutines of any earlier Build and sets time
            // back to zero, so each scene starts at t=0.
            Engine.Reset();
            var scene = new MarketScene();
            var root = new GameObject("Scene");
            // While the root is inactive, Engine.Step skips Start and Update for everything under
            // it, so no component runs before its fields are set.
            root.SetActive(false);

            Add<AstarPath>("Pathfinding", root);
            var walk = Add<UnitWalkSystem>("UnitWalk", root);
            walk.busStop = Point("BusStop", -20, 0, root);
            walk.marketEntry = Point("MarketEntry", 0, -5, root);
            walk.outOfMap = Point("OutOfMap", -30, -10, root);
            walk.vipCar = Point("VIPCarDoor", 10, -15, root);
            walk.undergroundParking = Point("UndergroundParking", 5, -20, root);
            // The same two slot points go to ParkingController, which indexes them by a car's slot
            // number, 0 or 1.
            walk.parkingSlots = new[] { Point("Slot0", -6, -12, root), Point("Slot1", -3, -12, root) };

            var parking = Add<ParkingController>("Parking", root)
                .Set("_slotManPositions", walk.parkingSlots)
                .Set("_undergroundManPosition", walk.undergroundParking);

            var generators = new List<GeneratorController>();
            // The generators stand at x -8, 0 and 8, so their cabins, counters and queues form
            // three columns.
            foreach (var (id, x) in new[] { ("CAROUSEL", -8f), ("SHOOTING_GALLERY", 0f), ("FOOD_STAND", 8f) })
            {
                var generator = Generator(id, x, root);
                scene.Generators[id] = generator;
                generators.Add(generator);
            }

            // The single checkout queue starts at (4, 0, -2) and grows toward -z by
            // CheckoutController's default step.
            var checkout = Add<CheckoutController>("Checkout", root).Set("_queueStart", Point("CheckoutQueue", 4, -2, root));
            Add<WCController>("WC", root).Set("_customerPosition", Point("WCSeat", 12, 4, root));

            var feedbackLabel = Add<TextMeshProUGUI>("MoneyFeedback", root);
            scene.Market = Add<MarketSystem>("Market", root)
                .Set("_exit", walk.marketEntry)
                .Set("_waitingPositions", new[] { Point("Wait0", -2, 4, root), Point("Wait1", 0, 5, root), Point("Wait2", 2, 4, root) })
                .Set("_checkoutWaitingPositions", new[] { Point("CheckoutWait0", 3, 0, root), Point("CheckoutWait1", 5, 0, root) })
                .Set("_vipGemsPath", withVipPaths ? new[] { Point("Gems0", -4, 8, root), Point("Gems1", 4, 8, root) } : new Transform[0])
                .Set("_vipMoneyPath", withVipPaths ? new[] { Point("Money0", -4, 10, root), Point("Money1", 0, 11, root), Point("Money2", 4, 10, root) } : new Transform[0])
                .Set("_generators", generators.ToArray())
                .Set("_checkouts", new[] { checkout })
                .Set("_visualFeedback", Add<VisualFeedback>("Feedback", root).Set("_moneyLabel", feedbackLabel));
            // parkingController is a plain public field, so it is assigned directly instead of
            // through Set.
            scene.Market.parkingController = parking;

            scene.Car = Add<CarController>("Car", root);
            var vipCar = Add<CarController>("VIPCar", root);
            // VIPSystem.CreatePerson spawns every VIP at this car's position, which is the
            // VIPCarDoor point.
            vipCar.transform.position = walk.vipCar.position;
            scene.VIP = Add<VIPSystem>("VIP", root).Set("_vipCar", vipCar);

            // Prefab names must match the strings passed to getObject, which looks prefabs up by
            // name; VIPSystem asks for PeopleVIPView.
            var pool = Add<GameObjectPool>("GameplayPool", root)
                .Set("_prefabs", new[] { PeoplePrefab<PeopleView>("PeopleView"), PeoplePrefab<PeopleVIPView>("PeopleVIPView") });

            scene.Context = Add<SceneContext>("SceneContext", root);
            // Both installers sit on the context's own object, and the market installer receives
            // the market, pool, walk system and VIP system built above.
            scene.Context.Installers = new List<MonoInstaller>
            {
                scene.Context.gameObject.AddComponent<MarketInstaller>()
                    .Set("_marketSystem", scene.Market)
                    .Set("_gameplayPool", pool)
                    .Set("_unitWalkSystem", walk)
                    .Set("_vipSystem", scene.VIP),
                scene.Context.gameObject.AddComponent<DiPremiumResearchesInstaller>()
            };

            // The root is activated before Run; Start and Update are first called on the next
            // Engine.Step.
            root.SetActive(true);
            scene.Context.Run();
            return scene;
        }

        /// <summary>
        /// Creates a child object named name under parent and returns the new component, so callers
        /// can chain Set calls on it.
        /// </summary>
        private static T Add<T>(string name, GameObject parent) where T : Component
        {
            var gameObject = new GameObject(name);
            gameObject.transform.SetParent(parent.transform);
            return gameObject.AddComponent<T>();
        }

        /// <summary>
        /// Returns a bare transform at (x, 0, z) under parent, so every point lies on the ground
        /// plane.
        /// </summary>
        private static Transform Point(string name, float x, float z, GameObject parent)
        {
            var point = new GameObject(name).transform;
            point.SetParent(parent.transform);
            point.position = new Vector3(x, 0, z);
            return point;
        }

        /// <summary>
        /// Builds one generator at (x, 0, 12) with two cabins at z 14 and 16, a counter pair at z
        /// 13, a ticket point at z 6 and queue points at z 7 and 11, then puts a
        /// GeneratorController on it.
        /// </summary>
        private static GeneratorController Generator(string id, float x, GameObject parent)
        {
            var generatorObject = new GameObject(id);
            generatorObject.transform.SetParent(parent.transform);
            generatorObject.transform.position = new Vector3(x, 0, 12);
            var cabins = new[] { Point("Cabin0", x, 14, generatorObject), Point("Cabin1", x, 16, generatorObject) };
            foreach (var cabin in cabins)
            {
                // Four seats per cabin, from x-1.5 to x+1.5; for x = 8 they fall at 6.5, 7.5, 8.5
                // and 9.5.
                for (int seat = 0; seat < 4; seat++)
                {
                    Point("Seat" + seat, x - 1.5f + seat, cabin.position.z, cabin.gameObject);
                }
            }
            // The effect starts hidden and is not parented under the generator.
            var boostFx = new GameObject("BoostFx");
            boostFx.SetActive(false);
            var view = generatorObject.AddComponent<GeneratorView>()
                .Set("_products", new[] { new GameObject("Product0"), new GameObject("Product1") })
                .Set("_boostFx", boostFx)
                .Set("_employees", new[] { Add<Animator>("Employee0", generatorObject).gameObject, Add<Animator>("Employee1", generatorObject).gameObject })
                .Set("_customerPositions", new[] { Point("Counter0", x, 13, generatorObject), Point("Counter1", x + 1, 13, generatorObject) })
                .Set("_cabins", cabins)
                .Set("_leaveCabinPosition", Point("LeaveCabin", x + 2, 10, generatorObject))
                .Set("_queues", new[] { new GeneratorQueueVisualModel
                {
                    ticketPosition = Point("Ticket", x, 6, generatorObject),
                    queuePoints = new[] { Point("Queue0", x, 7, generatorObject), Point("Queue1", x, 11, generatorObject) }
                } })
                .Set("_productionBars", new[] { Add<Slider>("ProductionBar0", generatorObject), Add<Slider>("ProductionBar1", generatorObject) })
                .Set("_animator", generatorObject.AddComponent<Animator>())
                .Set("_amusementAnimationDuration", 4f);
            // The controller shares the view's object, and it is this controller that
            // scene.Generators and the market hold.
            return generatorObject.AddComponent<GeneratorController>().Set("_view", view);
        }

        /// <summary>
        /// Builds a pool prefab named name: a child Man plus child particle systems for paying,
        /// anger, waiting anger, sickness and cabin respawn, all handed to a view of type T.
        /// </summary>
        private static GameObject PeoplePrefab<T>(string name) where T : PeopleView
        {
            var prefab = new GameObject(name);
            // Kept inactive so the prefab itself never runs; getObject activates each instance it
            // hands out.
            prefab.SetActive(false);
            var man = Add<Man>("Man", prefab);
            prefab.AddComponent<T>()
                .Set("_man", man)
                .Set("_visualMan", man.transform)
                .Set("_payFx", Add<ParticleSystem>("PayFx", prefab))
                .Set("_angryFx", Add<ParticleSystem>("AngryFx", prefab))
                .Set("_angryOfWaitingFx", Add<ParticleSystem>("AngryOfWaitingFx", prefab))
                .Set("_sickFx", Add<ParticleSystem>("SickFx", prefab))
                .Set("_respawnFromCabinFx", Add<ParticleSystem>("RespawnFx", prefab))
                .Set("_paySounds", new[] { Resources.Load<AudioClip>("Audio/Sfx/cash_register_1") })
                .Set("_audio", prefab.AddComponent<AudioSource>());
            return prefab;
        }
    }
}
