/*
 * Ticket point and queue points for one generator queue, set in the inspector.
 */
using UnityEngine;

namespace Zaltanix.IdleMarket.Generators
{
    [System.Serializable]
    public class GeneratorQueueVisualModel
    {
        public Transform ticketPosition;
        public Transform[] queuePoints;
    }
}
