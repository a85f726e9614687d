/*
 * Holds the per-person data that PeopleController writes and the states read: identity, current
 * status, money and VIP reward settings, movement targets and zone-visit tracking. Parking details
 * are read through the attached car, with fixed fallback values when there is no car.
 */
using Zaltanix.IdleMarket.Checkout;
using Zaltanix.IdleMarket.Generators;
using Zaltanix.IdleMarket.Toilets;
using UnityEngine;

namespace Zaltanix.IdleMarket.People
{
    public class PeopleModel
    {
        public int id;
        /// <summary>
        /// -2 means no car is attached; otherwise the car model's slot index is returned.
        /// </summary>
        public int parkingSlot
        {
            get
            {
                if(car == null) return -2;
                return car.Model.parkingSlotIndex;
            }
        }
        public eStatus status;
        public double accumulatedCash;
        /// <summary>
        /// Extra seconds added to the waiting-zone time limit checked by PeopleStateWaiting.
        /// </summary>
        public float extraTimeForNextWaitInZone;

        public enum RewardType
        {
            None,
            Money,
            Gems,
            MoneyFromMissingGems
        }

        public RewardType reward;
        public bool isVIP;
        public int rewardVIPGems;
        public float rewardVIPMoneyMultiplier;
        internal EmployeeController targetEmployee;
        internal WCController targetWc;
        internal Vector3 targetPosition;
        internal GeneratorController targetZone;
        /// <summary>
        /// Bit mask of visited zone ids, kept together with totalVisitedZones by
        /// PeopleController.MarkHasVisited.
        /// </summary>
        public int visitedZonesORed;
        public int totalVisitedZones;
        public CheckoutController checkoutController;

        /// <summary>
        /// Each member has its own state object in PeopleController; NONE uses the no-op base
        /// state.
        /// </summary>
        public enum eStatus
        {
            PARKING, WAITING, WAY_TO_SHOP_QUEUE, WAY_TO_EMPLOYEE, WAY_TO_CHECKOUT, CHECKOUT,
            WAY_TO_PARKING, EXIT, VIP_PATH, WAY_TO_BUY_TICKETS, BUYING_TICKETS, WAY_TO_WC, WAITING_WC,
            NONE
        }

        public Cars.CarController car;
        public bool IsCarParkedUnderground
        {
            get
            {
                if(car == null) return false;
                return car.Model.IsParkingSlotUnderground;
            }
        }
        public bool HasCarParkingSlotAssigned
        {
            get
            {
                if(car == null) return false;

                return car.Model.HasParkingSlot;
            }
        }
    }
}
