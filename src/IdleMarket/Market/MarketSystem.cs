/*
 * Scene-level coordinator for the market. Start attaches static models to the saved generator
 * models, then initializes the generator controllers, path finding, quests and research in a fixed
 * order. Update spawns a client every clientSpawnInterval seconds, ticks people and then
 * generators, and processes deleted people last. It keeps a queue of person ids waiting for a zone
 * and sends each buyer to the shortest checkout queue. Money and named statistics live on the
 * saved MarketModel.
 */
using System.Collections.Generic;
using Zaltanix.IdleMarket.Checkout;
using Zaltanix.IdleMarket.Generators;
using Zaltanix.IdleMarket.Model;
using Zaltanix.IdleMarket.Parking;
using Zaltanix.IdleMarket.PathFinding;
using Zaltanix.IdleMarket.People;
using Zaltanix.IdleMarket.PremiumResearch;
using Zaltanix.IdleMarket.Quests;
using Zaltanix.IdleMarket.Utils;
using Zaltanix.UnitWalk;
using UnityEngine;
using Zenject;

namespace Zaltanix.IdleMarket.Market
{
    public class MarketSystem : MonoBehaviour
    {
        [Inject] private PeopleSystem _peopleSystem;
        [Inject] private PathFindingSystem _pathFindingSystem;
        [Inject] private QuestController _questController;
        [Inject] private PremiumResearchController _premiumResearchController;
        [Inject] private MarketGameStaticModel _staticModel;
        [Inject(Id = "localplayer")] private MarketGameDynamicModel _dynamicModel;
        [Inject] private UnitWalkSystem _unitWalkSystem;

        public ParkingController parkingController;

        [SerializeField] private Transform _exit;
        [SerializeField] private Transform[] _waitingPositions;
        [SerializeField] private Transform[] _checkoutWaitingPositions;
        [SerializeField] private Transform[] _vipGemsPath = new Transform[0];
        [SerializeField] private Transform[] _vipMoneyPath = new Transform[0];
        [SerializeField] private GeneratorController[] _generators = new GeneratorController[0];
        [SerializeField] private CheckoutController[] _checkouts = new CheckoutController[0];
        [SerializeField] private VisualFeedback _visualFeedback;

        /// <summary>
        /// Ids of people waiting for a zone, in arrival order; GetCustomer hands out the earliest
        /// one that qualifies.
        /// </summary>
        private readonly List<int> _waitingZoneQueue = new List<int>();
        /// <summary>
        /// Starts at 0, so the first Update spawns a client at once.
        /// </summary>
        private float _timeToNextClient;

        public VisualFeedback VisualFeedback => _visualFeedback;

        private MarketModel Model => _dynamicModel.market;

        private void Start()
        {
            _pathFindingSystem.Init();
            _peopleSystem.Init();
            // Static models are attached before the controllers get their models, so every
            // GeneratorModel passed to Init already has one.
            foreach (var generatorModel in Model.generators)
            {
                generatorModel.SetStaticModel(_staticModel.GetGenerator(generatorModel.id));
            }
            foreach (var generator in _generators)
            {
                // Matches each controller to the saved generator whose id equals its GameObject
                // name; with no match, Find passes null.
                generator.Init(Model.generators.Find(generatorModel => generatorModel.id == generator.name));
            }
            _pathFindingSystem.Manage();
            _questController.Initialize();
            _premiumResearchController.Initialize();
            _premiumResearchController.RefreshAll();
        }

        private void Update()
        {
            _timeToNextClient -= Time.deltaTime;
            if (_timeToNextClient <= 0)
            {
                // Resets to the full interval and drops any overshoot, so spawns fall slightly
                // late after long frames.
                _timeToNextClient = _staticModel.configuration.clientSpawnInterval;
                // When CreateNormalClient returns null, no one spawns this interval and the timer
                // still resets.
                _peopleSystem.CreateNormalClient()?.StartFromBus(_unitWalkSystem.busStop.position);
            }

            _peopleSystem.Tick(Time.deltaTime);
            foreach (var generator in _generators)
            {
                generator.Tick(Time.deltaTime);
            }
            _peopleSystem.ProcessDeletedPeople();
        }

        public List<PeopleModel> GetPeopleList()
        {
            return Model.people;
        }

        /// <summary>
        /// Has the same effect as EnterWaitZone.
        /// </summary>
        public void EnterToMarket(int peopleId)
        {
            _peopleSystem.SetInWaitingZone(peopleId);
        }

        public void EnterWaitZone(int peopleId)
        {
            _peopleSystem.SetInWaitingZone(peopleId);
        }

        /// <summary>
        /// Duplicate ids are not filtered, and RemoveFromWaitingZone removes only the first copy.
        /// </summary>
        public void AddToWaitingZoneQueue(int peopleId)
        {
            _waitingZoneQueue.Add(peopleId);
        }

        public void RemoveFromWaitingZone(int peopleId)
        {
            _waitingZoneQueue.Remove(peopleId);
        }

        public PeopleController GetCustomer(int zoneBitId)
        {
            // Scans in arrival order and takes the first person who still has a controller, has
            // not visited this zone bit and is WAITING; everyone else stays queued. Returning
            // straight after Remove stops the foreach before it walks the changed list. Returns
            // null when nobody qualifies.
            foreach (var peopleId in _waitingZoneQueue)
            {
                var person = _peopleSystem.GetControllerFor(peopleId);
                if (person != null && !person.HasVisited(zoneBitId) && person.GetModel().status == PeopleModel.eStatus.WAITING)
                {
                    _waitingZoneQueue.Remove(peopleId);
                    return person;
                }
            }
            return null;
        }

        public int GetAvailableZones()
        {
            // Counts built generators, those with level above 0, and leaves out checkouts.
            return Model.generators.FindAll(generator => generator.level > 0 && !generator.isCheckout).Count;
        }

        public void ForceExitWaitingZone(int peopleId)
        {
            _peopleSystem.ForceExitWaiting(peopleId);
        }

        public void ForceExitWaitingWCZone(int peopleId)
        {
            _peopleSystem.ForceExitWaitingWC(peopleId);
        }

        public void ExitMarket(int peopleId)
        {
            _peopleSystem.ExitMarket(peopleId);
        }

        /// <summary>
        /// Drops the id from the waiting queue and removes every person model with that id.
        /// </summary>
        public void RemovePeople(int peopleId)
        {
            _waitingZoneQueue.Remove(peopleId);
            Model.people.RemoveAll(person => person.id == peopleId);
        }

        public void AddToCheckoutQueue(int peopleId)
        {
            // Starts from the first checkout and switches only to a strictly shorter queue, so
            // ties go to the earliest. Queue lengths 3, 1, 1 pick the second checkout. With no
            // checkouts set, indexing [0] throws.
            CheckoutController checkout = _checkouts[0];
            foreach (var candidate in _checkouts)
            {
                if (candidate.QueueLength < checkout.QueueLength)
                    checkout = candidate;
            }
            checkout.AddToQueue(peopleId);
            _peopleSystem.GetControllerFor(peopleId).EnterCheckout(checkout);
        }

        /// <summary>
        /// Adds the produced value to the person first; goToWaitingZone then decides whether they
        /// also go back to the waiting zone.
        /// </summary>
        public void PeopleDispatched(int peopleId, double production, bool goToWaitingZone)
        {
            _peopleSystem.AddValueTo(peopleId, production);
            if (goToWaitingZone)
            {
                EnterWaitZone(peopleId);
            }
        }

        public Transform GetExitTransform()
        {
            return _exit;
        }

        public Vector3 GetRandomWaitingPosition()
        {
            // The int form of Random.Range excludes the upper bound, so every index it returns is
            // valid; an empty array throws.
            return _waitingPositions[Random.Range(0, _waitingPositions.Length)].position;
        }

        public Vector3 GetRandomCheckoutWaitingPosition()
        {
            return _checkoutWaitingPositions[Random.Range(0, _checkoutWaitingPositions.Length)].position;
        }

        public Transform[] GetVIPGemsPathPoints()
        {
            return _vipGemsPath;
        }

        public Transform[] GetVIPMoneyPathPoints()
        {
            return _vipMoneyPath;
        }

        public void AddMoneyAmount(double amount)
        {
            Model.money += amount;
        }

        public void AddToStatistic(string statistic, double amount)
        {
            // A missing statistic counts as 0, so adding 5 the first time stores 5. Every addition
            // also refreshes quest progress.
            Model.statistics[statistic] = GetStatistic(statistic) + amount;
            _questController.RefreshActiveQuestsProgress();
        }

        public double GetStatistic(string statistic)
        {
            double value;
            return Model.statistics.TryGetValue(statistic, out value) ? value : 0;
        }

        public MarketModel GetModel()
        {
            return Model;
        }

        public bool HasShopBeenBuilt(string generatorId)
        {
            // True only when a generator with that id exists and its level is above 0.
            return Model.generators.Exists(generator => generator.id == generatorId && generator.level > 0);
        }
    }
}
