/*
 * Serves one toilet customer at a time from Update. While the seat is free, it takes the next
 * person from ToiletSystem and sends them to _customerPosition. After that person calls
 * CustomerArrived, it counts down _useDuration seconds, then frees the seat and moves the person
 * into the market's wait zone.
 */
using Zaltanix.IdleMarket.Market;
using Zaltanix.IdleMarket.People;
using UnityEngine;
using Zenject;

namespace Zaltanix.IdleMarket.Toilets
{
    public class WCController : MonoBehaviour
    {
        [Inject] private ToiletSystem _toiletSystem;
        [Inject] private MarketSystem _marketSystem;

        [SerializeField] private Transform _customerPosition;
        [SerializeField] private float _useDuration = 3f;

        private PeopleController _customer;
        private float _remainingUseTime;
        private bool _inUse;

        private void Update()
        {
            if (_customer == null)
            {
                _customer = _toiletSystem.TakeNextCustomer();
                _customer?.ComeToWC(this, _customerPosition.position);
                return;
            }

            // Between taking a customer and their arrival, Update does nothing, so the seat stays
            // reserved while they walk to it.
            if (!_inUse) return;

            _remainingUseTime -= Time.deltaTime;
            if (_remainingUseTime <= 0)
            {
                _inUse = false;
                var customerId = _customer.GetId();
                // The seat is cleared before EnterWaitZone, so the next Update can take a new
                // customer.
                _customer = null;
                _marketSystem.EnterWaitZone(customerId);
            }
        }

        public void CustomerArrived()
        {
            _inUse = true;
            _remainingUseTime = _useDuration;
        }
    }
}
