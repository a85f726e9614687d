/*
 * Tracks timed boosters for each BoosterType by storing an absolute end time taken from Unity's
 * Time.time. Remaining time is worked out when asked, so nothing has to tick.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Zaltanix.IdleMarket.Boosters
{
    public enum BoosterType { Shops, Checkouts }

    public class BoostersSystem
    {
        private readonly Dictionary<BoosterType, float> _endTimes = new Dictionary<BoosterType, float>();

        public void ActivateBooster(BoosterType type, float duration)
        {
            // Activating again overwrites the end time instead of adding to it.
            _endTimes[type] = Time.time + duration;
        }

        public bool IsBoosterActive(BoosterType type)
        {
            return GetRemainingTime(type) > 0;
        }

        public float GetRemainingTime(BoosterType type)
        {
            float endTime;
            return _endTimes.TryGetValue(type, out endTime) ? Mathf.Max(0, endTime - Time.time) : 0;
        }
    }
}
