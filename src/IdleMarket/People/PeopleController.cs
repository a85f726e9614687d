/*
 * Drives one customer through the market as a state machine. Initialize builds one state object
 * per PeopleModel.eStatus, and every state shares the same model, view and MarketSystem.
 * EnterStatus swaps the active state by calling Exit on the old one, storing the new status and
 * calling Enter. Most public methods write targets into the model (position, employee, toilet,
 * generator, checkout) and then switch status, so the entered state reads those targets. Tick
 * forwards frame time to the active state and then to the view. While a cabin-leave animation
 * runs, every status change is ignored until the view reports completion.
 */
using System;
using System.Collections.Generic;
using Zaltanix.IdleMarket.Cars;
using Zaltanix.IdleMarket.Checkout;
using Zaltanix.IdleMarket.Core;
using Zaltanix.IdleMarket.Core.Model;
using Zaltanix.IdleMarket.Generators;
using Zaltanix.IdleMarket.Market;
using Zenject;
using Zaltanix.IdleMarket.Model;
using Zaltanix.IdleMarket.Toilets;
using Zaltanix.IdleMarket.VIP;
using UnityEngine;
using static Zaltanix.IdleMarket.Quests.QuestConstants;
namespace Zaltanix.IdleMarket.People
{
    public class PeopleController
    {
        private MarketSystem _marketSystem;
        private PeopleModel _model;
        private PeopleView _view;
        private PeopleSystem _peopleSystem;
        private VIP.VIPSystem _vipSystem;
        /// <summary>
        /// Filled by Initialize. EnterStatus indexes it directly, so Initialize must run before any
        /// status change or the lookup hits a null dictionary.
        /// </summary>
        private Dictionary<PeopleModel.eStatus, PeopleStateBase> _states;
        /// <summary>
        /// The active state. It is null until the first EnterStatus, so before then Tick runs no
        /// state logic.
        /// </summary>
        private PeopleStateBase _lastStatus;
        public bool selectedToEnterCabin;
        public Vector3 WorldPosition => _view.VisualWorldPosition;
        public GameObject VisualObject => _view.VisualObject;
        /// <summary>
        /// Splits statuses into activity inside the market (true) and arriving, leaving, VIP,
        /// toilet walk or idle (false). All fourteen enum members are listed, so the default branch
        /// only catches values cast outside the enum; it logs an error and answers false.
        /// </summary>
        public bool IsPurchasingInMarket
        {
            get
            {
                switch (_model.status)
                {
                    case PeopleModel.eStatus.PARKING:
                    case PeopleModel.eStatus.WAY_TO_PARKING:
                    case PeopleModel.eStatus.EXIT:
                    case PeopleModel.eStatus.VIP_PATH:
                    case PeopleModel.eStatus.WAY_TO_WC:
                    case PeopleModel.eStatus.NONE:
                        return false;
                    case PeopleModel.eStatus.WAITING:
                    case PeopleModel.eStatus.WAY_TO_SHOP_QUEUE:
                    case PeopleModel.eStatus.WAY_TO_EMPLOYEE:
                    case PeopleModel.eStatus.WAY_TO_CHECKOUT:
                    case PeopleModel.eStatus.CHECKOUT:
                    case PeopleModel.eStatus.WAY_TO_BUY_TICKETS:
                    case PeopleModel.eStatus.BUYING_TICKETS:
                    case PeopleModel.eStatus.WAITING_WC:
                        return true;
                    default:
                        Debug.LogError("IsPurchasingInMarket not defined for the status " + _model.status);
                        return false;
                }
            }
        }

        public PeopleController(MarketSystem marketSystem, PeopleModel model, PeopleView view, PeopleSystem peopleSystem, VIP.VIPSystem vipSystem)
        {
            _marketSystem = marketSystem;
            _model = model;
            _view = view;
            _peopleSystem = peopleSystem;
            _vipSystem = vipSystem;
        }

        /// <summary>
        /// Each state gets the same model and view instances, so states share data through the
        /// model rather than through arguments. The Exit and VIP states also get the systems they
        /// report to. The view is initialized after the states exist.
        /// </summary>
        public void Initialize()
        {
            _states = new Dictionary<PeopleModel.eStatus, PeopleStateBase>()
            {
                {PeopleModel.eStatus.PARKING, new PeopleStateParking(_model, _view, _marketSystem)},
                {PeopleModel.eStatus.WAITING, new PeopleStateWaiting(_model, _view, _marketSystem)},
                {PeopleModel.eStatus.WAY_TO_SHOP_QUEUE, new PeopleStateWayToShop(_model, _view, _marketSystem)}, 
                {PeopleModel.eStatus.WAY_TO_BUY_TICKETS, new PeopleStateWayToBuyTickets(_model, _view, _marketSystem)},
                {PeopleModel.eStatus.BUYING_TICKETS, new PeopleStateBuyingTickets(_model, _view, _marketSystem)}, 
                {PeopleModel.eStatus.WAY_TO_EMPLOYEE, new PeopleStateWayToEmployee(_model, _view, _marketSystem)},
                {PeopleModel.eStatus.WAY_TO_WC, new PeopleStateWayToWc(_model, _view, _marketSystem)},
                {PeopleModel.eStatus.WAY_TO_CHECKOUT, new PeopleStateWayToCheckout(_model, _view, _marketSystem)}, 
                {PeopleModel.eStatus.CHECKOUT, new PeopleStateCheckout(_model, _view, _marketSystem)},
                {PeopleModel.eStatus.WAY_TO_PARKING, new PeopleStateWayToParking(_model, _view, _marketSystem)},
                {PeopleModel.eStatus.EXIT, new PeopleStateExit(_model, _view, _marketSystem, _peopleSystem)},
                {PeopleModel.eStatus.NONE, new PeopleStateBase(_model, _view, _marketSystem)},
                {PeopleModel.eStatus.VIP_PATH, new PeopleStateMoveVIP(_model, _view, _marketSystem, _vipSystem)},
                {PeopleModel.eStatus.WAITING_WC, new PeopleStateWaitingWC(_model, _view, _marketSystem)},
            };
            _view.Initialize(_model);
        }

        public void SetExtraTimeInWaitingZone(float extraTimeInWaitingZone)
        {
            _model.extraTimeForNextWaitInZone = extraTimeInWaitingZone;
        }
        
        /// <summary>
        /// Links the person to its car, tells the car which parking slot is used, then makes the
        /// view appear. No status is entered here.
        /// </summary>
        public void EnablePerson(int parkingSlotIndex, CarController car)
        {
            _model.car = car;
            car.AssociateWithParkingSlot(parkingSlotIndex);
            _view.SpawnPerson();
        }

        /// <summary>
        /// Market entry is deferred to the view's callback, so MarketSystem only learns of the
        /// person after the walk to the sidewalk finishes.
        /// </summary>
        public void StartFromCar(int parkingSlotIndex, CarController car)
        {
            EnablePerson(parkingSlotIndex, car);
            _view.GoToMarketSidewalk(() =>
            {
                _marketSystem.EnterToMarket(_model.id);
            });
        }

        /// <summary>
        /// Unlike the car and bus starts, the person enters the market at once without a walk. It
        /// carries no car, so PeopleModel.parkingSlot reads -2.
        /// </summary>
        public void StartFromTutorial(Vector3 point)
        {
            _model.car = null;
            _view.SpawnAt(point);
            _marketSystem.EnterToMarket(_model.id);
        }

        public void SetCarNull()
        {
            _model.car = null;
        }

        /// <summary>
        /// The car is cleared before spawning, so the exit state later skips OnePeopleReturned.
        /// Market entry waits for the bus walk callback.
        /// </summary>
        public void StartFromBus(Vector3 point)
        {
            SetCarNull();
            _view.SpawnAt(point);
            _view.GoFromBusToMarket(() =>
            {
                _marketSystem.EnterToMarket(_model.id);
            });
        }

        /// <summary>
        /// Both exit variants play a feedback reaction and then walk to the exit (WAY_TO_PARKING)
        /// rather than jumping to EXIT. ExitMarket is the call that enters EXIT.
        /// </summary>
        public void ExitMarketAngry()
        {
            _view.Angry();
            GoToExit();
        }

        public void ExitMarketSick()
        {
            _view.Sick();
            GoToExit();
        }

        public int GetId()
        {
            return _model.id;
        }

        public bool InCheckoutPosition()
        {
            return _view.TargetReached;
        }

        /// <summary>
        /// zoneId is used as a bit flag. With visitedZonesORed 0b0110, zone 0b0100 reads as visited
        /// and zone 0b0001 does not.
        /// </summary>
        public bool HasVisited(int zoneId)
        {
            return (_model.visitedZonesORed & zoneId) > 0;
        }

        /// <summary>
        /// XOR sets the zone's bit when it is clear, and totalVisitedZones counts the call. For
        /// example, 0b0110 with zone 0b0001 becomes 0b0111.
        /// </summary>
        public void MarkHasVisited(int zoneId)
        {
            _model.visitedZonesORed ^= zoneId;
            _model.totalVisitedZones++;
        }

        /// <summary>
        /// Releases the view and hands its GameObject back to the caller.
        /// </summary>
        public GameObject Dispose()
        {
            _view.Dispose();
            return _view.gameObject;
        }

        /// <summary>
        /// State ticking is skipped until a status has been entered, but the view is still ticked
        /// in that case.
        /// </summary>
        public void Tick(float deltaTime)
        {
            if (_lastStatus != null)
            {
                _lastStatus.Tick(deltaTime);
            }
            if(_view != null) _view.Tick(deltaTime);
        }

        public int GetZonesVisited()
        {
            return _model.totalVisitedZones;
        }

        internal void ExitMarket()
        {
            EnterStatus(PeopleModel.eStatus.EXIT);
        }

        internal void GoToExit()
        {
            EnterStatus(PeopleModel.eStatus.WAY_TO_PARKING);
        }

        internal void GoToCheckout()
        {
            EnterStatus(PeopleModel.eStatus.WAY_TO_CHECKOUT);
        }
        
        public void GoToWaitingZone()
        {
            EnterStatus(PeopleModel.eStatus.WAITING);
        }

        public void GoToWaitingWCZone()
        {
            EnterStatus(PeopleModel.eStatus.WAITING_WC);
        }

        public void GoToVIPPath()
        {
            EnterStatus(PeopleModel.eStatus.VIP_PATH);
        }

        public void EnterParking()
        {
            EnterStatus(PeopleModel.eStatus.PARKING);
        }

        public void EnterNoneState()
        {
            EnterStatus(PeopleModel.eStatus.NONE);
        }

        /// <summary>
        /// Returns the cash built up through AddValue, which the VIP money path later pays out
        /// point by point.
        /// </summary>
        public double GetValue()
        {
            return _model.accumulatedCash;
        }

        /// <summary>
        /// The checkout controller is stored before entering CHECKOUT because
        /// PeopleStateCheckout.Enter reads it to get this person's queue slot.
        /// </summary>
        public void EnterCheckout(CheckoutController checkoutController)
        {
            _model.checkoutController = checkoutController;
            EnterStatus(PeopleModel.eStatus.CHECKOUT);
        }

        /// <summary>
        /// Moves the person without changing status, so the current state keeps running.
        /// </summary>
        public void SetPositionTarget(Vector3 targetPosition)
        {
            _model.targetPosition = targetPosition;
            _view.MoveToTargetPosition();
        }

        public PeopleModel GetModel()
        {
            return _model;
        }

        /// <summary>
        /// The target employee and position must be in the model before WAY_TO_EMPLOYEE is entered.
        /// That state's Enter either reports arrival to the employee at once or starts moving to
        /// the position.
        /// </summary>
        public void ComeToEmployee(EmployeeController employeeController, Vector3 generatorPosition)
        {
            _model.targetEmployee = employeeController;
            _model.targetPosition = generatorPosition;
            EnterStatus(PeopleModel.eStatus.WAY_TO_EMPLOYEE);
        }

        /// <summary>
        /// The person is turned to face the target horizontally. The direction is taken from the
        /// current position before the teleport, with y zeroed so the person does not tilt. After
        /// the teleport, the state's Enter may find the view already in place and report arrival
        /// right away.
        /// </summary>
        public void SetOnEmployee(EmployeeController employeeController, Vector3 generatorPosition)
        {
            _model.targetEmployee = employeeController;
            _model.targetPosition = generatorPosition;
            Vector3 direction = generatorPosition - _view.transform.position;
            direction.y = 0;
            direction.Normalize();
            _view.transform.forward = direction;
            _view.TeleportToPosition(generatorPosition);
            EnterStatus(PeopleModel.eStatus.WAY_TO_EMPLOYEE);
        }

        /// <summary>
        /// The toilet and position are stored before WAY_TO_WC, whose Enter and Tick report arrival
        /// to targetWc.
        /// </summary>
        public void ComeToWC(WCController WCController, Vector3 generatorPosition)
        {
            _model.targetWc = WCController;
            _model.targetPosition = generatorPosition;
            EnterStatus(PeopleModel.eStatus.WAY_TO_WC);
        }

        /// <summary>
        /// Uses the same facing and teleport steps as SetOnEmployee, ending in WAY_TO_WC with the
        /// toilet target set.
        /// </summary>
        public void SetOnWC(WCController WCController, Vector3 generatorPosition)
        {
            _model.targetWc = WCController;
            _model.targetPosition = generatorPosition;
            Vector3 direction = generatorPosition - _view.transform.position;
            direction.y = 0;
            direction.Normalize();
            _view.transform.forward = direction;
            _view.TeleportToPosition(generatorPosition);
            EnterStatus(PeopleModel.eStatus.WAY_TO_WC);
        }

        /// <summary>
        /// The status is not changed here; OnSitCompleted enters WAY_TO_EMPLOYEE after the view's
        /// jump finishes. The exit point gets a random offset of up to 0.3 on x and z, so (2, 0, 5)
        /// can become (2.17, 0, 4.8). This keeps people leaving the same cabin from standing on one
        /// spot.
        /// </summary>
        public void SitOnCabin(EmployeeController employeeController, Transform seat, Vector3 leaveCabinPosition, float waitTime)
        {
            _model.targetEmployee = employeeController; 
            _model.targetPosition = seat.position;
            _view.JumpToPosition(seat, OnSitCompleted, waitTime);

            Vector3 randomOffset = new Vector3(UnityEngine.Random.Range(-0.3f, 0.3f), 0, UnityEngine.Random.Range(-0.3f, 0.3f));
            this.leaveCabinPosition = leaveCabinPosition + randomOffset;
        }

        /// <summary>
        /// Set by SitOnCabin and read by LeaveCabin.
        /// </summary>
        public Vector3 leaveCabinPosition;
        
        void OnSitCompleted(Transform seat)
        {
            EnterStatus(PeopleModel.eStatus.WAY_TO_EMPLOYEE);
        }

        /// <summary>
        /// Places the person at the checkout position and starts the move there without changing
        /// status.
        /// </summary>
        public void SetOnCheckout(Vector3 generatorPosition)
        {
            _model.targetPosition = generatorPosition;
            _view.TeleportToPosition(generatorPosition);
            _view.MoveToTargetPosition();
        }

        /// <summary>
        /// The queue position and generator are stored before WAY_TO_SHOP_QUEUE so that state's
        /// Enter moves toward them. The Now variant below teleports first, so the move starts at
        /// the queue spot.
        /// </summary>
        public void ComeToShop(GeneratorController generator, Vector3 queuePosition)
        {
            _model.targetPosition = queuePosition;
            _model.targetZone = generator;
            EnterStatus(PeopleModel.eStatus.WAY_TO_SHOP_QUEUE);
        }
        
        public void ComeToShopNow(GeneratorController generator, Vector3 queuePosition)
        {
            _model.targetPosition = queuePosition;
            _model.targetZone = generator;
            _view.TeleportToPosition(queuePosition);
            EnterStatus(PeopleModel.eStatus.WAY_TO_SHOP_QUEUE);
        }
        
        /// <summary>
        /// Toilet queues reuse WAY_TO_SHOP_QUEUE. Only the position is stored, and targetZone is
        /// left as it was.
        /// </summary>
        public void ComeToToilet(ToiletController generator, Vector3 queuePosition)
        {
            _model.targetPosition = queuePosition;
            EnterStatus(PeopleModel.eStatus.WAY_TO_SHOP_QUEUE);
        }
        
        public void ComeToToiletNow(ToiletController generator, Vector3 queuePosition)
        {
            _model.targetPosition = queuePosition;
            _view.TeleportToPosition(queuePosition);
            EnterStatus(PeopleModel.eStatus.WAY_TO_SHOP_QUEUE);
        }

        /// <summary>
        /// Walks to the ticket point in WAY_TO_BUY_TICKETS. On arrival the callback enters
        /// BUYING_TICKETS and adds one to the generator's attended-customer statistic. It then
        /// charges the generator's current production as the price, adds that amount to market
        /// money and passes the person and price to the generator's queue. BUYING_TICKETS is
        /// entered before the generator call, so any status the generator sets afterwards wins.
        /// </summary>
        public void ComeToTicket(GeneratorController generator, GeneratorModel generatorModel, Vector3 ticketPosition)
        {
            _model.targetPosition = ticketPosition;
            _model.targetZone = generator;
            EnterStatus(PeopleModel.eStatus.WAY_TO_BUY_TICKETS);
            _view.MoveToTargetPosition(() =>
            {
                EnterStatus(PeopleModel.eStatus.BUYING_TICKETS);
                _marketSystem.AddToStatistic(GetAttendedCustomerStatistic(generatorModel.id), 1);
                var priceToPay = generatorModel.GetCurrentProduction();
                _marketSystem.AddMoneyAmount(priceToPay);
                generator.ComeToQueueFromTicket(this, priceToPay);
                _view.PlayPaySound();
            });
            
        }

        public void ShowPayParticles(double amount)
        {
            _view.ShowPayInCheckoutFeedback(amount);
        }

        /// <summary>
        /// True only while walking to a shop queue and after the WAY_TO_SHOP_QUEUE state has seen
        /// the view reach its target on a Tick. The flag lives in that shared state instance and is
        /// reset each time the state is entered.
        /// </summary>
        public bool IsArrivedToShopQueue()
        {
            return _model.status == PeopleModel.eStatus.WAY_TO_SHOP_QUEUE &&
                   ((PeopleStateWayToShop) _states[PeopleModel.eStatus.WAY_TO_SHOP_QUEUE]).informedZone;
        }

        /// <summary>
        /// Adds to the cash that GetValue returns.
        /// </summary>
        public void AddValue(double v)
        {
            _model.accumulatedCash += v;
        }

        public void ExitFromZone()
        {
            EnterStatus(PeopleModel.eStatus.WAITING);
        }

        /// <summary>
        /// With no wait, the visual is reparented under the view's root and the target is set at
        /// once. leavingCabin stays true until OnLeaveCabinComplete, so any status change requested
        /// in the meantime is dropped.
        /// </summary>
        public void LeaveCabin(float waitTime, bool goToWc = false)
        {
            if (waitTime == 0)
            {
                _view.VisualObject.transform.parent = _view.transform;
                _model.targetPosition = leaveCabinPosition; 
            }
            leavingCabin = true;
            _view.LeaveCabin(waitTime, leaveCabinPosition, OnLeaveCabinComplete, goToWc);
        }

        bool leavingCabin;
        
        /// <summary>
        /// The flag is cleared before calling the systems, so the status changes they trigger are
        /// not blocked. goToWc sends the person to the toilet waiting zone instead of the general
        /// wait zone.
        /// </summary>
        void OnLeaveCabinComplete(bool goToWc)
        {
            leavingCabin = false;
            if (goToWc)
            {
                _peopleSystem.GoToWaitingWCZone(_model.id);
                return;
            }
            _marketSystem.EnterWaitZone(_model.id);
        }
        
        /// <summary>
        /// Exit runs on the old state while _model.status still holds the old value; then the new
        /// status is stored and Enter runs. Entering the current status again runs Exit and Enter
        /// on the same instance, which resets its timers and flags.
        /// </summary>
        protected void EnterStatus(PeopleModel.eStatus newStatus)
        {
            if(leavingCabin)
                return;
            if (_lastStatus != null)
            {
                _lastStatus.Exit();
            }

            _model.status = newStatus;
            _lastStatus = _states[_model.status];
            _lastStatus.Enter();
        }

        public void PayInCheckout(double money)
        {
            _view.ShowPayInCheckoutFeedback(money);
        }

        public void GoToCheckoutAngry()
        {
            _view.ShowGoToCheckoutAngry();
        }

        /// <summary>
        /// Snaps the person to the target position already stored and starts the move there,
        /// without a status change.
        /// </summary>
        public void TeleportToWaitZone()
        {
            _view.TeleportToPosition(_model.targetPosition);
            _view.MoveToTargetPosition();
        }

        public void ChangeManParentView()
        {
            _view.VisualObject.transform.parent = _view.transform;
        }

        /// <summary>
        /// A Zenject factory: callers supply the model and view, and the container supplies the
        /// remaining constructor arguments.
        /// </summary>
        public class Factory : Zenject.Factory<PeopleModel, PeopleView, PeopleController>
        {
        }
    }
}
