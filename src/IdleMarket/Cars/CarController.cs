/*
 * Records which parking spot a car was given and how many of its people have come back to it.
 * CarModel uses -1 for the underground spot and -2 for no spot, so any index from 0 up names a
 * surface slot.
 */
using UnityEngine;

namespace Zaltanix.IdleMarket.Cars
{
    public class CarModel
    {
        public const int UNDERGROUND_SLOT = -1;
        public const int NO_SLOT = -2;

        public int parkingSlotIndex = NO_SLOT;
        public int peopleReturned;

        public bool IsParkingSlotUnderground => parkingSlotIndex == UNDERGROUND_SLOT;
        /// <summary>
        /// This is also true for the underground spot, because only NO_SLOT counts as having no
        /// slot.
        /// </summary>
        public bool HasParkingSlot => parkingSlotIndex != NO_SLOT;
    }

    public class CarController : MonoBehaviour
    {
        public CarModel Model { get; private set; } = new CarModel();

        public void AssociateWithParkingSlot(int parkingSlotIndex)
        {
            Model.parkingSlotIndex = parkingSlotIndex;
        }

        public void OnePeopleReturned()
        {
            Model.peopleReturned++;
        }
    }
}
