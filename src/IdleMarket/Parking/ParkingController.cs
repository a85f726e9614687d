/*
 * Turns a car's parking slot into the point where its passengers start walking. A surface slot
 * index selects an entry of _slotManPositions, and the underground spot has a point of its own;
 * CarModel's -1 and -2 are not valid array indexes.
 */
using UnityEngine;

namespace Zaltanix.IdleMarket.Parking
{
    public class ParkingController : MonoBehaviour
    {
        [SerializeField] private Transform[] _slotManPositions;
        [SerializeField] private Transform _undergroundManPosition;

        public Vector3 GetSlotStartManPosition(int parkingSlotIndex)
        {
            return _slotManPositions[parkingSlotIndex].position;
        }

        public Vector3 GetUndergroundStartManPosition()
        {
            return _undergroundManPosition.position;
        }
    }
}
