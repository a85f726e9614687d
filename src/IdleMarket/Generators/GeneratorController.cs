/*
 * Runs a shop, ride or other generator on top of GeneratorControllerBase. It owns one
 * EmployeeController per employee, a ticket line, a queue of people, and a coroutine that pulls
 * customers from MarketSystem. Customers go from ComeToTicket to the ticket. ComeToQueueFromTicket
 * and WaitAndGoToShop then move them into peopleQueue. The tick picks people who have arrived
 * through GetFirstCustomerInQueue and seats them with employees through WaitAndSit. The per-person
 * selectedToEnterCabin flag is the state these steps share. The shooting gallery fills each free
 * employee on its own. Every other generator loads all cabins together once the shared
 * RemainingTimeToLeaveCabin has run out, then plays the ride animation. EmployeeModel and
 * EmployeeView hold each employee's phase and drive its Animator.
 */
using System;
using UnityEngine;
using System.Collections;
using Zenject;
using System.Linq;
using System.Collections.Generic;
using Zaltanix.IdleMarket.People;
using Zaltanix.IdleMarket.Model;
using Zaltanix.IdleMarket.Saves;
using Zaltanix.Messaging;
using Zaltanix.IdleMarket.Boosters;
using static Zaltanix.IdleMarket.Generators.GeneratorStaticModel;
using Sirenix.OdinInspector;
using Zaltanix.IdleMarket.Quests;
using Zaltanix.IdleMarket.Events;
using DG.Tweening;
using TMPro;
using Zaltanix.Commons.Extensions;
using Zaltanix.IdleMarket.Utils;
using Zaltanix.IdleMarket.Market;
using UnityEngine.UI;

namespace Zaltanix.IdleMarket.Generators
{
    public class GeneratorController : GeneratorControllerBase
    {
        [Inject] private MarketSystem _marketSystem;
        [Inject] private DiContainer _container;
        
        /// <summary>
        /// The serialized view must be a GeneratorView; any other GeneratorViewBase makes this cast
        /// throw InvalidCastException.
        /// </summary>
        private GeneratorView _generatorView => (GeneratorView)_view;
        
        /// <summary>
        /// SetPeopleOnEmployee looks employees up by EmployeeModel.Index, so a list position must
        /// match that index.
        /// </summary>
        List<EmployeeController> _employees = new List<EmployeeController>();

        List<PeopleController> peopleOnCabin = new List<PeopleController>();
        /// <summary>
        /// Loading of a new ride starts only once RemainingTimeToLeaveCabin has fallen below -1.2
        /// s. RIDE_QUEUE_DELAY is 0.5 s of padding added to ride timings.
        /// </summary>
        private const float RIDE_FINISH_DELAY = 1.2f;
        private const float RIDE_QUEUE_DELAY = 0.5f;

        private float  lastCustomersLoadTime;

        public override void Init(GeneratorModel model)
        {
            // The base sets _model and initializes the view first; RefreshGenerator reads both.
            base.Init(model);
            RefreshGenerator();
        }

        public override bool RefreshVisuals(bool changeVisuals = true, Action beforeRefreshVisuals = null)
        {
            // BeforeRefreshVisuals is given to the view to run before visuals change. Employees
            // and queue points are then refreshed against the new visuals.
            bool anyVFXUpdated = base.RefreshVisuals(changeVisuals, BeforeRefreshVisuals);
            RefreshGenerator();
            RefreshEmployees();
            return anyVFXUpdated;
        }

        private void BeforeRefreshVisuals()
        {
            // For shops, every employee's production is cut short and animations stop, so no group
            // stays seated through a visual swap.
            if(_model.isShop)
            {
                for (int i = 0; i < _employees.Count; i++)
                {
                    _employees[i].EndProducingNow();
                    _generatorView.StopAllAnimations();
                    lastCustomersLoadTime = Time.time + 1 - _generatorView.GetAmusementAnimationDuration();
                }
            }
        }

        /// <summary>
        /// For example, a 3 s animation returns 3, or 3.5 with the queue delay.
        /// </summary>
        public float GetRideDuration(bool withQueueDelay = false)
        {
            float time = _generatorView.GetAmusementAnimationDuration();

            if (withQueueDelay) time += RIDE_QUEUE_DELAY;

            return time;
        }

        public int GetClientsCapacity()
        {
            int capacity = 0;
            // Indices without an EmployeeController yet count 0, so the total stays 0 until
            // RefreshGenerator has created the employees.
            for (int i = 0; i < _model.TotalEmployees; i++)
            {
                capacity += GetClientsCapacity(i);
            }
            return capacity;
        }

        public int GetClientsCapacity(int employeeIndex)
        {
            if (employeeIndex < 0) return 0;
            if (employeeIndex >= _employees.Count) return 0;
            return _generatorView.GetCabinCapacity(employeeIndex);
        }

        public void SetPeopleOnEmployee(EmployeeModel employee, List<PeopleController> people)
        {
            _employees[employee.Index].SetInstantCustomer(people);
        }

        /// <summary>
        /// Shops with the SHOOTING_GALLERY template run a per-employee flow. Every other generator
        /// runs the shared-ride flow.
        /// </summary>
        public override void Tick(float deltatime)
        {
            if(_model.isShop)
            {
                if(_model.templateId == "SHOOTING_GALLERY")
                {
                    ShootingGalleryTick(deltatime);
                }
                else
                {
                    GeneralTick(deltatime);
                }
            }
            else
            {
                GeneralTick(deltatime);
            }
        }

        public void GeneralTick(float deltaTime)
        {
            base.Tick(deltaTime);
            bool refreshPeople = false;
            bool goingShop = false;
            
            // Generators that are not built yet (level 0) do nothing beyond the base tick.
            if (_model.level > 0)
            {
                for (int i = 0; i < _employees.Count; i++)
                {
                    _employees[i].Tick(deltaTime);
                }

                // The shared cabin timer keeps counting below zero. How far below zero it has gone
                // is what the ride-finished check compares.
                _model.RemainingTimeToLeaveCabin -= deltaTime;

                // Check if any ride just have finished and all employees are waiting to start a ride
                bool rideFinishedNow = _model.RemainingTimeToLeaveCabin + RIDE_FINISH_DELAY < 0;
                float timeToWaitSitEachPerson = 0;

                // Holds the seating coroutines started in this tick, so a load aborted later in
                // the same loop can cancel them.
                List<Coroutine> sitCoroutines = new List<Coroutine>();
                
                // PeopleComingToQueue also removes people whose target zone is now another
                // generator.
                bool isPeopleBeingDispatched = PeopleComingToQueue();
                float boosterSpeedUp = 1f;
                // A boost halves the stagger between cabins.
                if (_model.IsBoosted)boosterSpeedUp = 2f;
                bool searchShoppers = false; 
                // For shops, only employee 0's state decides, and then every employee in the loop
                // is served.
                if (_model.isShop && _employees[0].IsWaitingCustomer())
                {
                    searchShoppers = true;
                }

                for (int i = 0; i < _employees.Count; i++)
                {
                    EmployeeController employee = _employees[i];

                    if (rideFinishedNow)
                    {
                        // Keeps the model's duration in step with the view. EmployeeController
                        // uses it for its countdown and progress.
                        _model.AmusementAnimationDuration = _generatorView.GetAmusementAnimationDuration();
                        
                        if (searchShoppers || (employee.IsWaitingCustomer() && !_model.isShop))
                        {
                            // With an empty queue, the employee starts a new search with jitter
                            // instead of loading.
                            if (_model.peopleQueue.Count == 0) // Idle state - Confirm no one is coming
                            {
                                employee.SearchCustomers();
                            }
                            else
                            {

                                // Collects up to this cabin's capacity of people who have arrived
                                // and are not yet picked. Each pick is flagged, so later cabins in
                                // this loop skip it.
                                List<PeopleController> peopleToRaffle = new List<PeopleController>();
                                for (int p = 0; p < _model.peopleQueue.Count; p++)
                                {
                                    PeopleController peopleController = GetFirstCustomerInQueue();
                                    if(peopleController != null)
                                    {
                                        peopleToRaffle.Add(peopleController);
                                        if (peopleToRaffle.Count == _generatorView.GetCabinCapacity(i))
                                            break;

                                    }
                                }
                                if(peopleToRaffle.Count > 0)
                                {
                                    // A partly filled cabin while others are still walking: this
                                    // tick's seatings are cancelled, all picks are released, and
                                    // loading stops. The timer stays expired, so loading is
                                    // retried on the next tick.
                                    if(peopleToRaffle.Count < _generatorView.GetCabinCapacity(i) && isPeopleBeingDispatched)
                                    {
                                        for (int k = 0; k < sitCoroutines.Count; k++)
                                        {
                                            StopCoroutine(sitCoroutines[k]);
                                            refreshPeople = false;
                                        }
                                        for (int j = 0; j < _model.peopleQueue.Count; j++)
                                        {
                                            _model.peopleQueue[j].selectedToEnterCabin = false;
                                        }
                                        break;
                                    }
                                    // Each later cabin is seated 0.1–0.21 s after the previous one
                                    // (half that when boosted).
                                    sitCoroutines.Add(StartCoroutine(WaitAndSit(employee, peopleToRaffle, timeToWaitSitEachPerson)));
                                    goingShop = true;
                                    refreshPeople = true;
                                    timeToWaitSitEachPerson += UnityEngine.Random.Range(0.1f, 0.21f) / boosterSpeedUp;
                                }
                                else
                                {
                                    // Nobody has arrived yet: pending seatings are cancelled, if
                                    // people are still coming, and all picks are released.
                                    if (isPeopleBeingDispatched)
                                    {
                                        for (int k = 0; k < sitCoroutines.Count; k++)
                                        {
                                            StopCoroutine(sitCoroutines[k]);
                                            refreshPeople = false;
                                        }
                                    }
                                    for (int j = 0; j < _model.peopleQueue.Count; j++)
                                    {
                                        _model.peopleQueue[j].selectedToEnterCabin = false;
                                    }
                                    break;
                                }

                            }
                        }
                    }
                }

                if (goingShop)
                {
                    // People left in the queue step forward to the slots that match their new
                    // index.
                    RefreshPeopleInQueue();
                }

                if (refreshPeople)
                {
                    // The animation starts 0.95 s after the last seating delay. The timer then
                    // covers that, the queue delay and the ride. For example, a 0.3 s stagger and
                    // a 3 s ride start the animation at 1.25 s and set the timer to 4.75 s. The
                    // next load comes about 1.2 s after that timer runs out.
                    timeToWaitSitEachPerson += 0.95f;
                    StartCoroutine(WaitAndStartAnimation( timeToWaitSitEachPerson));
                    lastCustomersLoadTime = Time.time + timeToWaitSitEachPerson + RIDE_QUEUE_DELAY;
                    _model.RemainingTimeToLeaveCabin = timeToWaitSitEachPerson + RIDE_QUEUE_DELAY + _generatorView.GetAmusementAnimationDuration();  
                }
            }
        }

        /// <summary>
        /// There is no shared ride here: each waiting employee gets its own group as soon as people
        /// have arrived. No animation coroutine runs and the cabin timer is not reset.
        /// EmployeeController still reads that timer when people leave.
        /// </summary>
        public void ShootingGalleryTick(float deltaTime)
        {
            base.Tick(deltaTime);
            bool goingShop = false;

            if (_model.level > 0)
            {
                for (int i = 0; i < _employees.Count; i++)
                {
                    _employees[i].Tick(deltaTime);
                }

                _model.RemainingTimeToLeaveCabin -= deltaTime;

                float timeToWaitSitEachPerson = 0;

                bool isPeopleBeingDispatched = PeopleComingToQueue();
                
                for (int i = 0; i < _employees.Count; i++)
                {
                    EmployeeController employee = _employees[i];

                        _model.AmusementAnimationDuration = _generatorView.GetAmusementAnimationDuration();
                        
                        if (employee.IsWaitingCustomer())
                        {
                            if (_model.peopleQueue.Count == 0) // Idle state - Confirm no one is coming
                            {
                                employee.SearchCustomers();
                            }
                            else
                            {

                                List<PeopleController> peopleToRaffle = new List<PeopleController>();
                                // Makes one attempt per seat. If not enough people have arrived,
                                // the group comes out smaller.
                                for (int p = 0; p < _generatorView.GetCabinCapacity(i); p++)
                                {
                                    PeopleController peopleController = GetFirstCustomerInQueue();
                                    if(peopleController != null)
                                    {
                                        peopleToRaffle.Add(peopleController);
                                    }
                                }
                                if(peopleToRaffle.Count > 0)
                                {
                                    // A partial group while people are still walking: only these
                                    // picks are released, and no later employee is served this
                                    // tick.
                                    if(peopleToRaffle.Count < _generatorView.GetCabinCapacity(i) && isPeopleBeingDispatched)
                                    {
                                        for (int j = 0; j < peopleToRaffle.Count; j++)
                                        {
                                            peopleToRaffle[j].selectedToEnterCabin = false;
                                        }
                                        break;
                                    }
                                    // Stops this employee from counting as waiting again before
                                    // WaitAndSit runs and its phase changes.
                                    employee.clientsAssigned = true;
                                    StartCoroutine(WaitAndSit(employee, peopleToRaffle, timeToWaitSitEachPerson));
                                    goingShop = true;
                                    timeToWaitSitEachPerson += UnityEngine.Random.Range(0.14f, 0.29f);
                                }
                            }
                        }
                }

                if (goingShop)
                {
                    RefreshPeopleInQueue();
                }
            }
        }

        IEnumerator WaitAndSit(EmployeeController employee, List<PeopleController> people, float waitTime)
        {
            // Until the delay ends, the people stay in the queue. Their selected flag keeps them
            // from being picked again or repositioned.
            yield return new WaitForSeconds(waitTime);
            for (int i = 0; i < people.Count; i++)
            {
                _model.peopleQueue.Remove(people[i]);
                people[i].selectedToEnterCabin = false;
            }
            // SetCustomerInSeat marks them visited and moves the employee into
            // WAIT_PEOPLE_TO_ARRIVE.
            employee.SetCustomerInSeat(people);
            
        }

        IEnumerator WaitAndStartAnimation(float waitTime)
        {
            yield return new WaitForSeconds(waitTime);
            _generatorView.PlayAmusementAnimations(_generatorView.GetAmusementAnimationDuration());
            
        }

        /// <summary>
        /// Without any employees, the next RefreshGenerator recreates all of them from index 0.
        /// </summary>
        public override void Reset()
        {
            base.Reset();
            _employees.Clear();
        }

        
        /// <summary>
        /// Returns the first person in queue order who has arrived and is not picked, and marks
        /// them as picked. A caller that drops the pick must clear the flag.
        /// </summary>
        protected PeopleController GetFirstCustomerInQueue()
        {
            foreach (var person in _model.peopleQueue)
            {
                if (person.IsArrivedToShopQueue() && !person.selectedToEnterCabin)
                {
                    person.selectedToEnterCabin = true;
                    return person;
                }
            }
            return null;
        }
        
        /// <summary>
        /// Returns true while someone in the queue is still walking to it. A queue at or above
        /// MaxQueue returns false, even if people are still on their way.
        /// </summary>
        protected bool PeopleComingToQueue()
        {
            // Remove wrong people in shop
            List<PeopleController> peopleToRemove = new List<PeopleController>();
            foreach (var people in _model.peopleQueue)
            {
                if(people.GetModel().targetZone != this)
                {
                    peopleToRemove.Add(people);
                }
                
            }

            for (int i = 0; i < peopleToRemove.Count; i++)
            {
                _model.peopleQueue.Remove(peopleToRemove[i]);
            }

            if (_model.peopleQueue.Count >= _model.MaxQueue) return false;

            foreach (var people in _model.peopleQueue)
            {
                if (!people.IsArrivedToShopQueue())
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Runs every searchEvery seconds times 0.8–1.2. People at the ticket count against
        /// ShopQueueMaxLength, so the queue is not overfilled. GetCustomer may return null, and
        /// then no one is added.
        /// </summary>
        IEnumerator GetCustomersToQueue()
        {
            while (true)
            {
                yield return new WaitForSeconds(MarketConfigurationStaticModel.searchEvery * UnityEngine.Random.Range(0.8f,1.2f));
                
                // Add only if queue is not full (but count the ones coming too)
                if (_model.peopleQueue.Count + _model.peopleOnTicket.Count < _model.ShopQueueMaxLength)
                {
                    PeopleController peopleController = _marketSystem.GetCustomer(_model.bitId);
                    if (peopleController != null)
                    {
                        ComeToTicket(peopleController);
                    }
                }

                RefreshPeopleInQueue();
            }
        }

        private void RefreshPeopleInQueue()
        {
            // Only people who have arrived and are not picked are moved, each to the slot matching
            // their current index.
            for (int i = 0; i < _model.peopleQueue.Count; i++)
            {
                if(_model.peopleQueue[i].IsArrivedToShopQueue() && !_model.peopleQueue[i].selectedToEnterCabin)
                {
                    ComeToQueue(i);
                }
            }
            
        }

        public void ComeToQueueFromTicket(PeopleController newClient, double amount)
        {
            MessageBus.Notify(new PeopleBuyTicketEvent());
            StartCoroutine( WaitAndGoToShop(newClient,amount));
        }

        /// <summary>
        /// Waits 0.5 s before showing the payment effects. About 0.1 s later, it moves the person
        /// from the ticket line to the end of the queue and walks them to that slot.
        /// </summary>
        IEnumerator WaitAndGoToShop(PeopleController newClient ,double amount)
        {
             yield return new WaitForSeconds(0.5f);
            newClient.ShowPayParticles(amount);

            _marketSystem.VisualFeedback.ShowMoneyFeedback(amount, newClient.VisualObject.transform.position, 3f);

            yield return new WaitForSeconds(0.1f);
            if (_model.peopleOnTicket.Contains(newClient))
            {
                _model.peopleOnTicket.Remove(newClient);
            }
            _model.peopleQueue.Add(newClient);
            newClient.ComeToShop(this, QueuePosition(_model.peopleQueue.Count - 1));
        }

        public void GoToShopNow(PeopleController newClient)
        {
            // Goes straight into the queue, with no ticket line or payment.
            _model.peopleQueue.Add(newClient);
            newClient.ComeToShopNow(this, QueuePosition(_model.peopleQueue.Count - 1));
        }

        private void ComeToQueue(int i)
        {
            _model.peopleQueue[i].ComeToShop(this, QueuePosition(i));
        }
        
        private void ComeToTicket(PeopleController newClient)
        {
            // The person is recorded at the ticket even if there is no current queue visual, but
            // is then sent nowhere.
            _model.peopleOnTicket.Add(newClient);
            GeneratorQueueVisualModel currentQueue = _generatorView.GetCurrentQueue();
            if (currentQueue != null)
            {
                newClient.ComeToTicket(this, _model, currentQueue.ticketPosition.position);
            }
        }

        /// <summary>
        /// Walks the polyline of queue points, where each segment holds floor(length / 0.9) slots.
        /// It takes the first segment whose running total reaches queueOrder, or the last segment.
        /// It then offsets from that segment's start by the remaining slots, on the level plane.
        /// For example, with segments of 2.7 and 4 units, order 5 skips the first (3 slots) and
        /// lands 1.8 units along the second. Orders past the end extend beyond the last point. With
        /// no queue visual the result is Vector3.zero.
        /// </summary>
        private Vector3 QueuePosition(int queueOrder)
        {
            Vector3 position = Vector3.zero;

            GeneratorQueueVisualModel currentQueue = _generatorView.GetCurrentQueue();
            if (currentQueue != null)
            {
                float queueDistanceBetweenPeopleAccumulated = 0.9f;

                int totalQueue = 0;
                int lastTotalQueue = 0;
                int finalIndex = 0;
                Vector3 direction = Vector3.zero;

                for (int i = 0; i < currentQueue.queuePoints.Length - 1; i++)
                {
                    totalQueue += (int)(Vector3.Distance(currentQueue.queuePoints[i + 1].position, currentQueue.queuePoints[i].position) / queueDistanceBetweenPeopleAccumulated);
                    if(totalQueue >= queueOrder || i == currentQueue.queuePoints.Length - 2)
                    {
                        finalIndex = i;
                        direction = currentQueue.queuePoints[i + 1].position - currentQueue.queuePoints[i].position;
                        direction.y = 0;
                        break;
                    }
                    lastTotalQueue = totalQueue;
                }
                position = currentQueue.queuePoints[finalIndex].position + (queueOrder - lastTotalQueue) * queueDistanceBetweenPeopleAccumulated * direction.normalized;
            }
            return position;
        }

        private void RefreshGenerator()
        {
            if (_model.level > 0)
            {
                // Creates only the employees for indices not yet built, so a level-up that raises
                // TotalEmployees keeps the existing ones. Each is injected before it can reach
                // EndProducing.
                for (int i = _employees.Count; i < _model.TotalEmployees; i++)
                {
                    EmployeeController employee = new EmployeeController(_model.shopEmployees[i], _generatorView, _model);
                    _employees.Add(employee);
                    _container.Inject(employee);
                    employee.SearchCustomers();
                }

                // Stopping by name before starting keeps a single customer-pulling coroutine
                // running.
                StopCoroutine("GetCustomersToQueue");
                StartCoroutine("GetCustomersToQueue");
                RefreshPeopleInQueue();
            }
        }

        private void RefreshEmployees()
        {
            // Only non-shop generators move their served people to the refreshed customer points.
            if(!_model.isShop)
            {
                foreach (var employee in _employees)
                {
                    employee.RefreshPeoplePoint();
                }
            }
        }

        protected override void OnBoostStarted()
        {
            // Puts the timer at the ride-finished threshold. Any positive deltaTime on the next
            // tick then starts a new load.
            _model.RemainingTimeToLeaveCabin = -RIDE_FINISH_DELAY;
            View.StopAllAnimations();
            // all employees need to end the current working state to set a new one
            foreach (EmployeeController employee in _employees)
            {
                // Only producing employees are ended early; the others keep their current phase.
                if (employee.IsProcessingClient)
                {
                    employee.EndProducingNow();
                }
            }
        }
    }

    public class EmployeeModel
    {
        /// <summary>
        /// An employee normally cycles WAITING_TO_SEARCH, READY, WAIT_PEOPLE_TO_ARRIVE, PRODUCING.
        /// The instant path goes straight to PRODUCING.
        /// </summary>
        public enum ePhase { NONE, WAITING_TO_SEARCH, READY, WAIT_PEOPLE_TO_ARRIVE, PRODUCING };
        public int Index { get; private set; }
        public ePhase phase;
        public float nextTimeSearch;
        /// <summary>
        /// True from the moment a group is assigned until its first member arrives.
        /// </summary>
        public bool remainingCustomersToArrive;
        public List<PeopleController> peopleDispatching = new List<PeopleController>();
        public float timeToEndProduction;

        public EmployeeModel(int index)
        {
            Index = index;
        }

        public void StartSearching()
        {
            phase = EmployeeModel.ePhase.WAITING_TO_SEARCH;
        }
    }


    public class EmployeeView
    {
        /// <summary>
        /// May be null when the employee object has no Animator, so every use is guarded.
        /// </summary>
        private Animator _animator;
        private EmployeeModel _model;
        private bool _working;
        private float _timerBreakAnimation;

        public EmployeeView(EmployeeModel model, GameObject employeeObject)
        {
            _model = model;
            _animator = employeeObject.GetComponent<Animator>();
        }

        public void StartWork() 
        {
            if (_animator != null)
                _animator.SetBool("working",true );
            _working = true;
            // The first work variation plays 0.2–2 s after work starts, then one every 1–3 s while
            // working.
            _timerBreakAnimation = UnityEngine.Random.Range(0.2f, 2f);
        }

        public void StopWork()
        {
            if (_animator != null)
                _animator.SetBool("working", false);
            _working = false;
        }

        public void Tick(float deltaTime)
        {
            if (_working)
            {
                _timerBreakAnimation -= deltaTime;
                if (_timerBreakAnimation < 0)
                {
                    if (_animator != null)
                    _animator.SetTrigger("work_variation");
                    _timerBreakAnimation = UnityEngine.Random.Range(1f, 3f);
                }
            }
        }
    }
}
