/*
 * Drives one employee slot of a generator through the phase cycle kept in EmployeeModel:
 * searching, ready, waiting for people, producing, then searching again. The owning generator
 * calls Tick every frame, asks IsWaitingCustomer, and hands over a group of people with
 * SetCustomer, SetCustomerInSeat or SetInstantCustomer. The first arrival calls CustomerArrived,
 * which starts a countdown as long as the generator's animation. When the countdown ends,
 * EndProducing releases the group and schedules the next search. Shops send people out of the
 * cabin; other generators dispatch them through MarketSystem. The employee shares the
 * GeneratorModel and GeneratorView with its generator and reads the generator's
 * RemainingTimeToLeaveCabin to stagger departures.
 */
using UnityEngine;
using Zenject;
using System.Linq;
using System.Collections.Generic;
using Zaltanix.IdleMarket.People;
using Zaltanix.Messaging;
using Zaltanix.IdleMarket.Quests;
using Zaltanix.IdleMarket.Events;
using Zaltanix.IdleMarket.Market;

namespace Zaltanix.IdleMarket.Generators
{
    public class EmployeeController
    {
        /// <summary>
        /// Injected after construction by the generator's container. EndProducing reads it on
        /// non-shop generators.
        /// </summary>
        [Inject] private MarketSystem _marketSystem; 
        [Inject] protected IMessageBus MessageBus { get; private set; }
        /// <summary>
        /// Used by the generator when a boost starts, to pick out the employees whose production it
        /// must cut short.
        /// </summary>
        public bool IsProcessingClient { get { return _model.phase == EmployeeModel.ePhase.PRODUCING; } }

        private EmployeeModel _model;
        private GeneratorView _generatorView;
        private GeneratorModel _generatorModel;
        private EmployeeView _view;
        /// <summary>
        /// Set by the shooting-gallery tick when it hands people to this employee, and cleared by
        /// both end-of-production paths. While it is set, a shop employee does not report itself as
        /// waiting, so its slot is not filled twice.
        /// </summary>
        public bool clientsAssigned = false; 
        /// <summary>
        /// Seconds left before the next progress update is sent to the view. It only counts down in
        /// the PRODUCING phase.
        /// </summary>
        private float _nextUpdateWidget = 0;

        public EmployeeController(EmployeeModel model, GeneratorView view, GeneratorModel generatorModel)
        {
            _model = model;
            _generatorView = view;
            _generatorModel = generatorModel;
            // Starts with an empty list, so the dispatch loops in EndProducing and
            // RefreshPeoplePoint have a list to read even before any customer is set.
            _model.peopleDispatching = new List<PeopleController>();
            _view = new EmployeeView(model, view.GetEmployeeGameObject(model.Index));
            clientsAssigned = false;
        }

        public void SearchCustomers(float waitTime = 0)
        {
            _model.phase = EmployeeModel.ePhase.WAITING_TO_SEARCH;
            // Adds a random 0–0.5 s jitter to the requested wait. For example, waitTime 0.3 makes
            // the employee ready somewhere between 0.3 and 0.8 s from now.
            _model.nextTimeSearch = Time.time + UnityEngine.Random.Range(0f, 0.5f) + waitTime;
        }


        internal void Tick(float deltaTime)
        {
            switch (_model.phase)
            {
                // NONE moves to WAITING_TO_SEARCH without setting nextTimeSearch, so whatever
                // value is stored decides when READY is reached.
                case EmployeeModel.ePhase.NONE: _model.StartSearching(); break;
                case EmployeeModel.ePhase.WAITING_TO_SEARCH: StateWaitingToSearch(); break;
                case EmployeeModel.ePhase.PRODUCING:
                    _nextUpdateWidget -= deltaTime;
                    StateProducing(deltaTime);
                    break;
            }
            // The view ticks in every phase, but it only animates while StartWork has left it
            // working.
            _view.Tick(deltaTime);
        }

        internal bool IsWaitingCustomer()
        {
            if(_generatorModel.isShop)
            {
                // A shop employee also counts as waiting while people are still walking to it, as
                // long as no group is assigned. Other generators wait only in READY.
                return (_model.phase == EmployeeModel.ePhase.WAIT_PEOPLE_TO_ARRIVE || _model.phase == EmployeeModel.ePhase.READY) && !clientsAssigned;
            }
            else
            {
                return _model.phase == EmployeeModel.ePhase.READY;
            }
        }

        private void StateProducing(float deltaTime)
        {
            _model.timeToEndProduction -= deltaTime;
            if (_model.timeToEndProduction > 0)
            {
                // Progress runs from 1 down to 0. For example, 1.5 s left of a 3 s animation sends
                // 0.5.
                UpdateProduction(_model.timeToEndProduction / _generatorModel.AmusementAnimationDuration);
            }
            else
            {
                EndProducing();
            }
        }

        internal void SetCustomer(List<PeopleController> peopleController)
        {
                // Every person is marked as having visited this generator and walks to the
                // employee's customer point. If the list is empty, the arrival flag is never set
                // and nothing here leaves WAIT_PEOPLE_TO_ARRIVE.
                _model.peopleDispatching = peopleController;
                _model.phase = EmployeeModel.ePhase.WAIT_PEOPLE_TO_ARRIVE;
                for (int i = 0; i < _model.peopleDispatching.Count; i++)
                {
                    _model.peopleDispatching[i].MarkHasVisited(_generatorModel.bitId);
                    _model.remainingCustomersToArrive = true;
                    _model.peopleDispatching[i].ComeToEmployee(this, _generatorView.GetCustomerPosition(_model.Index));
                }
        }

        internal void SetInstantCustomer(List<PeopleController> peopleController)
        {
            // Skips walking and arrival: people are placed on the employee at once and the view's
            // production starts right away.
            _model.peopleDispatching = peopleController;
            for (int i = 0; i < _model.peopleDispatching.Count; i++)
            {
                _model.peopleDispatching[i].MarkHasVisited(_generatorModel.bitId);
                _model.peopleDispatching[i].SetOnEmployee(this, _generatorView.GetCustomerPosition(_model.Index));
            }
            _model.phase = EmployeeModel.ePhase.PRODUCING;
            _model.remainingCustomersToArrive = false;
            _generatorView.StartProduction(_model.Index);
        }

        internal void SetCustomerInSeat(List<PeopleController> peopleController)
        {
            _model.peopleDispatching = peopleController;
            _model.phase = EmployeeModel.ePhase.WAIT_PEOPLE_TO_ARRIVE;
            // Each person gets their own seat by index and sits 0.08–0.12 s after the previous
            // one. For three people, that is about 0, 0.1 and 0.2 s.
            float timer = 0f;
            for (int i = 0; i < _model.peopleDispatching.Count; i++)
            {
                _model.peopleDispatching[i].MarkHasVisited(_generatorModel.bitId);
                _model.remainingCustomersToArrive = true;
                _model.peopleDispatching[i].SitOnCabin(this, _generatorView.GetCustomerSeat(_model.Index, i), _generatorView.GetLeaveCabinPosition(),timer);
                timer += UnityEngine.Random.Range(0.08f, 0.12f);
            }
        }

        private void StateWaitingToSearch()
        {
            if (Time.time >= _model.nextTimeSearch)
            {
                _model.phase = EmployeeModel.ePhase.READY;
            }
        }

        /// <summary>
        /// Call to start to produce product and animate generator.
        /// </summary>
        public void StartProducing()
        {
            _model.phase = EmployeeModel.ePhase.PRODUCING;
            // The countdown starts at the full animation duration. The first progress update is
            // held back by 0.1 s.
            _model.timeToEndProduction = _generatorModel.AmusementAnimationDuration;
            _generatorView.StartProduction(_model.Index);
            _nextUpdateWidget = 0.1f;
            _view.StartWork();
            MessageBus.Notify(new PeopleBuyProductStartedEvent());
        }

        public void CustomerArrived()
        {
            // Only the first arrival of a group starts production. It clears the flag, so later
            // arrivals return here.
            if (!_model.remainingCustomersToArrive) return;

            _model.remainingCustomersToArrive = false;
            StartProducing();
        }

        /// <summary>
        /// Sends served or incoming people to the current customer point, for example after the
        /// view has moved it. People in other phases are left alone.
        /// </summary>
        internal void RefreshPeoplePoint()
        {
            if(_model.peopleDispatching != null)
            {
                if(_model.phase == EmployeeModel.ePhase.PRODUCING ||
                    _model.phase == EmployeeModel.ePhase.WAIT_PEOPLE_TO_ARRIVE)
                {
                    for (int i = 0; i < _model.peopleDispatching.Count; i++)
                    {
                        _model.peopleDispatching[i].SetPositionTarget(_generatorView.GetCustomerPosition(_model.Index));
                    }
                }
            }
        }

        private void UpdateProduction(float progress)
        {
            if (_nextUpdateWidget < 0)
            {
                // Adds to the timer instead of resetting it, so after the first 0.1 s the view
                // gets about one update every 0.05 s.
                _nextUpdateWidget += 0.05f;
                _generatorView.UpdateProductionStatus(_model.Index, progress);
            }
        }

        public void EndProducing()
        {
            clientsAssigned = false;
            
            _view.StopWork();
            _generatorView.EndProduction(_model.Index);
            _generatorView.UnactivateObjects(_model.Index);

            // Departures start once the generator's remaining cabin time has passed (a negative
            // time counts as 0), plus up to 0.1 s. Each shop customer then leaves 0.1–0.25 s after
            // the previous one. The total also delays this employee's next search. For example,
            // 0.5 s remaining and two people gives leaving times near 0.55 and 0.72 s, and a
            // search after about 0.9 s plus jitter.
            float timeToLeave = Mathf.Clamp(_generatorModel.RemainingTimeToLeaveCabin, 0, float.MaxValue) + UnityEngine.Random.Range(0f,0.1f);
            for (int i = 0; i < _model.peopleDispatching.Count; i++)
            {
                if (_generatorModel.isShop)
                {
                    bool isTouringWC = UnityEngine.Random.Range(0f, 1f) < _generatorModel.wcChance;
                    _model.peopleDispatching[i].LeaveCabin(timeToLeave, isTouringWC);
                    timeToLeave += UnityEngine.Random.Range(0.1f, 0.25f);
                }
                else
                {
                    // Non-shop generators count an attended customer and dispatch each person with
                    // the current production. Here timeToLeave does not grow per person.
                    _marketSystem.AddToStatistic(QuestConstants.GetAttendedCustomerStatistic(_generatorModel.id), 1);
                    _marketSystem.PeopleDispatched(_model.peopleDispatching[i].GetModel().id, _generatorModel.GetCurrentProduction(), true);
                }
            }

            SearchCustomers(timeToLeave);
            MessageBus.Notify(new PeopleBuyProductFinishedEvent());
        }

        public void EndProducingNow()
        {
            // Immediate teardown: everyone leaves the cabin with no delay. The shared cabin timer
            // is set to 0.5 s and this employee searches again after 0.45 s plus jitter.
            clientsAssigned = false;
            
            _model.timeToEndProduction = 0.1f;
            _view.StopWork();
            _generatorView.EndProduction(_model.Index);
            _generatorView.UnactivateObjects(_model.Index);
            for (int i = 0; i < _model.peopleDispatching.Count; i++)
            {
                // Each person independently rolls against wcChance, as in the normal end of
                // production.
                bool isTouringWC = UnityEngine.Random.Range(0f, 1f) < _generatorModel.wcChance;
                _model.peopleDispatching[i].LeaveCabin(0f, isTouringWC);
            }
            _generatorModel.RemainingTimeToLeaveCabin = 0.5f;
            SearchCustomers(0.45f);
            MessageBus.Notify(new PeopleBuyProductFinishedEvent());
        }
    }
}
