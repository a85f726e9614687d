/*
 * Keeps a first-in queue of people ids waiting for the toilet and hands out the next person who
 * still qualifies, or null if none does.
 */
using System.Collections.Generic;
using Zaltanix.IdleMarket.People;
using Zenject;

namespace Zaltanix.IdleMarket.Toilets
{
    public class ToiletSystem
    {
        [Inject] private PeopleSystem _peopleSystem;

        private readonly List<int> _toiletQueue = new List<int>();

        public void AddToToiletQueue(int peopleId)
        {
            _toiletQueue.Add(peopleId);
        }

        public PeopleController TakeNextCustomer()
        {
            while (_toiletQueue.Count > 0)
            {
                var person = _peopleSystem.GetControllerFor(_toiletQueue[0]);
                // The id is removed before its status is checked, so a person who has gone or is
                // no longer WAITING_WC is dropped for good and not retried.
                _toiletQueue.RemoveAt(0);
                if (person != null && person.GetModel().status == PeopleModel.eStatus.WAITING_WC)
                    return person;
            }
            return null;
        }
    }
}
