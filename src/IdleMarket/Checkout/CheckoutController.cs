/*
 * Keeps one checkout's queue of people ids in arrival order and gives each person a place a fixed
 * step behind _queueStart.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Zaltanix.IdleMarket.Checkout
{
    public class CheckoutController : MonoBehaviour
    {
        [SerializeField] private Transform _queueStart;
        [SerializeField] private Vector3 _queueStep = new Vector3(0, 0, -0.9f);

        private readonly List<int> _queue = new List<int>();

        public int QueueLength => _queue.Count;

        public void AddToQueue(int peopleId)
        {
            _queue.Add(peopleId);
        }

        public Vector3 GetPositionInQueue(int peopleId)
        {
            // With the default step, index 2 stands 1.8 behind the start on z. An id that is not
            // in the queue gets IndexOf -1, which puts it 0.9 ahead of the start.
            return _queueStart.position + _queueStep * _queue.IndexOf(peopleId);
        }
    }
}
