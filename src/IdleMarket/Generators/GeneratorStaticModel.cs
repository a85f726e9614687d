/*
 * Serializable static definition of a generator: base stats, level bonuses and product level
 * thresholds, attached to a GeneratorModel at runtime.
 */
using System.Collections.Generic;

namespace Zaltanix.IdleMarket.Generators
{
    [System.Serializable]
    public class GeneratorStaticModel
    {
        public enum eBonusType { BONUS_PRODUCTION, BONUS_SPEED, EMPLOYEE }

        [System.Serializable]
        public class LevelBonus
        {
            public int level;
            public eBonusType type;
            /// <summary>
            /// Meaning depends on the bonus type; GeneratorModel multiplies the BONUS_PRODUCTION
            /// parameters together.
            /// </summary>
            public float parameter;
        }

        public string id;
        public string templateId;
        public int bitId;
        public bool isShop;
        public bool isCheckout;
        public double production;
        public int employees;
        public int maxQueue;
        public int shopQueueMaxLength;
        public float wcChance;
        public List<LevelBonus> bonuses = new List<LevelBonus>();
        /// <summary>
        /// Defaults to empty, so FindIndexForLevel returns 0 when the data leaves this out.
        /// </summary>
        public int[] productLevels = new int[0];
    }
}
