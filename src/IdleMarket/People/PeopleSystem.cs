/*
 * Keeps the registry of customer controllers, keyed by numeric id, and passes zone, checkout and
 * exit orders from other systems to the matching controller. Init rebuilds controllers from the
 * people the market system already holds and moves the id counter past the highest stored id. New
 * normal and VIP clients then take ids from that counter. Removal happens in two phases:
 * DeletePeople puts the controller in a none state and queues its id, and ProcessDeletedPeople
 * later unregisters it from the market, returns its view to the pool and drops it. Tick passes the
 * frame delta to every active controller.
 */
using System.Collections.Generic;
using Zaltanix.IdleMarket.Market;
using Zaltanix.IdleMarket.Pool;
using Zaltanix.IdleMarket.Toilets;
using UnityEngine;
using Zenject;

namespace Zaltanix.IdleMarket.People
{
    public class PeopleSystem
    {
        /// <summary>
        /// Limit on active people plus people pending deletion, checked by CreateNormalClient;
        /// CreateVIPClient does not check it.
        /// </summary>
        public readonly int MAX_SIMULTANEOUS_PEOPLE = 1500;
        
        [Inject(Id = "gameplay")]
        private GameObjectPool _gameplayPool;
        
        [Inject]
        protected VIP.VIPSystem VIPSystem { get; private set; }
        [Inject]
        private MarketSystem _marketSystem;
        [Inject]
        private ToiletSystem _toiletSystem;

        /// <summary>
        /// Next id to hand out; Init resets it, and otherwise it is only incremented or raised.
        /// </summary>
        protected int IdCounter { get; private set; }

        private Dictionary<int, PeopleController> _activePeople;
        /// <summary>
        /// Ids queued by DeletePeople; their controllers stay in _activePeople until
        /// ProcessDeletedPeople empties this list.
        /// </summary>
        private List<int> _peopleToDelete;

        public int PeoplePurchasingCount
        {
            get
            {
                var count = 0;
                foreach (var controller in _activePeople.Values)
                {
                    if (controller.IsPurchasingInMarket)
                        count++;
                }

                return count;
            }
        }

        public void Init()
        {
            IdCounter = 0;

            _activePeople = new Dictionary<int, PeopleController>();
            _peopleToDelete = new List<int>();

            foreach (var person in _marketSystem.GetPeopleList())
            {
                var controller = new PeopleController(_marketSystem, person, GenerateNewPeopleView(), this, VIPSystem);
                controller.Initialize();
                _activePeople.Add(person.id, controller);
                // Example: stored ids 3 and 7 leave IdCounter at 8, so the next new client gets id
                // 8.
                IdCounter = Mathf.Max(IdCounter, person.id + 1);
            }
        }

        public PeopleController GetControllerFor(int v)
        {
            if (_activePeople.ContainsKey(v)) return _activePeople[v];
            else return null;
        }

        public PeopleController CreateNormalClient()
        {
            // Queued deletions are counted because their controllers are still registered until
            // ProcessDeletedPeople runs; at the limit this returns null, which callers must
            // handle.
            if (_activePeople.Count + _peopleToDelete.Count >= MAX_SIMULTANEOUS_PEOPLE)
            {
                Debug.LogWarning($"Ignoring create people. Limit reached. Active: {_activePeople.Count} To delete: {_peopleToDelete.Count} Limit: {MAX_SIMULTANEOUS_PEOPLE}");
                return null;
            }

            var id = IdCounter;
            IdCounter++;
            var person = new PeopleModel() { id = id };
            var controller = new PeopleController(_marketSystem, person, GenerateNewPeopleView(), this, VIPSystem);
            controller.Initialize();
            _activePeople.Add(id, controller);
            return controller;
        }

        public PeopleController CreateVIPClient()
        {
            var id = IdCounter;
            IdCounter++;

            var controller = VIPSystem.CreatePerson(id);
            _activePeople.Add(id, controller);
            return controller;
        }

        public void SetInWaitingZone(int id)
        {
            // A negative count means the id is unknown. A client whose visited zones reach the
            // number of available zones leaves instead of queuing. Example: 3 visited with 3
            // available sends them to the exit.
            var visitedZones = GetVisitedZonesCount(id);

            if (visitedZones < 0) return;

            if (visitedZones >= _marketSystem.GetAvailableZones())
            {
                GoToExit(id);
                return;
            }

            GoToWaitingZone(id);
        }

        private void GoToWaitingZone(int id)
        {
            var person = GetControllerFor(id);

            if (person == null) return;

            _marketSystem.AddToWaitingZoneQueue(id);
            person.GoToWaitingZone();
        }

        public void GoToWaitingWCZone(int id)
        {
            var person = GetControllerFor(id);

            if (person == null) return;

            _toiletSystem.AddToToiletQueue(id);
            person.GoToWaitingWCZone();
        }

        public int GetVisitedZonesCount(int clientId)
        {
            var person = GetControllerFor(clientId);

            if (person == null) return -1;

            return person.GetZonesVisited();
        }

        /// <summary>
        /// These indexer lookups throw KeyNotFoundException for unknown ids, unlike the checked
        /// helpers above.
        /// </summary>
        public void ExitMarket(int peopleId)
        {
            _activePeople[peopleId].ExitMarket();
        }

        public void GoToExit(int peopleId)
        {
            _activePeople[peopleId].GoToExit();
        }

        public void GoToCheckout(int peopleId)
        {
            _activePeople[peopleId].GoToCheckout();
        }

        public void ForceExitWaiting(int peopleId)
        {
            _marketSystem.RemoveFromWaitingZone(peopleId);
            // A client taken out of the waiting queue before visiting any zone leaves angry;
            // otherwise they walk to the exit.
            if (_activePeople[peopleId].GetZonesVisited() == 0)
            {
                _activePeople[peopleId].ExitMarketAngry();
            }
            else
            {
                GoToExit(peopleId);
            }
        }

        public void ForceExitWaitingWC(int peopleId)
        {
            _marketSystem.RemoveFromWaitingZone(peopleId);
            _activePeople[peopleId].ExitMarketSick();
        }

        public void ProcessDeletedPeople()
        {
            // Each queued id is unregistered from the market, and its disposed view object goes
            // back to the gameplay pool; the VIP check runs even if the id is no longer
            // registered.
            foreach (var id in _peopleToDelete)
            {
                if (_activePeople.ContainsKey(id))
                {
                    _marketSystem.RemovePeople(id);
                    _gameplayPool.unloadObject(_activePeople[id].Dispose());
                    _activePeople.Remove(id);
                }

                if (VIPSystem.IsVIPPerson(id)) {
                    VIPSystem.RemovePerson(id);
                }
            }

            _peopleToDelete.Clear();
        }

        public double GetValueFor(int peopleId)
        {
            return _activePeople[peopleId].GetValue();
        }

        public Vector3 GetWorldPosition(int peopleId)
        {
            return _activePeople[peopleId].WorldPosition;
        }

        public double GetTotalAccumulatedValue()
        {
            double value = 0;

            foreach (var controller in _activePeople)
            {
                var person = controller.Value;

                if (person.IsPurchasingInMarket)
                {
                    value += person.GetValue();
                }
            }

            return value;
        }

        public void DeleteAll()
        {
            // DeletePeople does not change the dictionary itself; the actual removal waits for
            // ProcessDeletedPeople at the end.
            foreach (var id in _activePeople.Keys)
            {
                DeletePeople(id);
            }

            ProcessDeletedPeople();
        }

        public void DeletePeople(int id)
        {
            if (!_activePeople.ContainsKey(id)) return;

            // Calling this twice for one id queues it twice; the ContainsKey check in
            // ProcessDeletedPeople skips the second entry.
            _activePeople[id].ChangeManParentView();
            _activePeople[id].EnterNoneState();
            _peopleToDelete.Add(id);

            if (VIPSystem.IsVIPPerson(id)) {
                VIPSystem.RemovePerson(id);
            }
        }

        public void Tick(float deltaTime)
        {
            foreach (var person in _activePeople.Values)
            {
                person.Tick(deltaTime);
            }
        }

        public void AddValueTo(int id, double v)
        {
            _activePeople[id].AddValue(v);
        }

        private PeopleView GenerateNewPeopleView()
        {
            // Each new controller gets a fresh view taken from the gameplay pool under the
            // "PeopleView" key; ProcessDeletedPeople returns it.
            return _gameplayPool.getObject("PeopleView").GetComponent<PeopleView>();
        }

        public void PayInCheckout(int clientId)
        {
            // Unknown ids are ignored; the amount paid is the client's accumulated value.
            if (_activePeople.TryGetValue(clientId, out var person))
            {
                var clientValue = GetValueFor(clientId);
                person.PayInCheckout(clientValue);
            }
        }
    }
}
