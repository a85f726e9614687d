/*
 * Holds one generator's per-player state. Part of it is saved through Newtonsoft opt-in
 * serialization, and the rest is read from a GeneratorStaticModel. SetStaticModel must attach that
 * static model before any derived property or bonus lookup is used. SetStaticModel also grows the
 * employee list to the base count plus the number of EMPLOYEE bonuses. The production and bonus
 * helpers read the static bonus list and the product level thresholds.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Zaltanix.IdleMarket.People;
using static Zaltanix.IdleMarket.Generators.GeneratorStaticModel;

namespace Zaltanix.IdleMarket.Generators
{
    /// <summary>
    /// Only members marked JsonProperty are saved; productionMultiplier, the timers and the lists
    /// are not.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class GeneratorModel
    {
        [JsonProperty] public string id;
        [JsonProperty] public int level;
        [JsonProperty] public int employeesGifted;
        [JsonProperty] public double speedMultiplier = 1;
        public double productionMultiplier = 1;
        [JsonProperty] public int ProductIndex;
        public float boostRemainingTime;
        public float RemainingTimeToLeaveCabin;
        public float AmusementAnimationDuration;
        public List<EmployeeModel> shopEmployees = new List<EmployeeModel>();
        public List<PeopleController> peopleQueue = new List<PeopleController>();
        public List<PeopleController> peopleOnTicket = new List<PeopleController>();

        private GeneratorStaticModel _staticModel;

        public string templateId => _staticModel.templateId;
        public int bitId => _staticModel.bitId;
        public bool isShop => _staticModel.isShop;
        public bool isCheckout => _staticModel.isCheckout;
        public float wcChance => _staticModel.wcChance;
        public int MaxQueue => _staticModel.maxQueue;
        public int ShopQueueMaxLength => _staticModel.shopQueueMaxLength;
        public int TotalEmployees => _staticModel.employees + employeesGifted;
        public bool IsBoosted => boostRemainingTime > 0;

        public void SetStaticModel(GeneratorStaticModel staticModel)
        {
            _staticModel = staticModel;
            // Counts every EMPLOYEE bonus whatever its level, so the list is sized for the most
            // employees ever reachable. Existing entries are kept and only the missing indices are
            // added.
            int maxEmployees = staticModel.employees + staticModel.bonuses.FindAll(bonus => bonus.type == eBonusType.EMPLOYEE).Count;
            for (int i = shopEmployees.Count; i < maxEmployees; i++)
            {
                shopEmployees.Add(new EmployeeModel(i));
            }
        }

        public double GetCurrentProduction()
        {
            // Example: production 2 at level 5 with multiplier 1.5 gives 15, and level 0 gives 0.
            return _staticModel.production * level * productionMultiplier;
        }

        public int GetBonusIndexForLevel(int forLevel)
        {
            // Returns -1 when no bonus unlocks at exactly that level.
            return _staticModel.bonuses.FindIndex(bonus => bonus.level == forLevel);
        }

        public eBonusType GetBonusType(int bonusIndex)
        {
            return _staticModel.bonuses[bonusIndex].type;
        }

        public float GetBonusParameter(int bonusIndex)
        {
            return _staticModel.bonuses[bonusIndex].parameter;
        }

        public double GetBonusWithLevel(int forLevel)
        {
            double multiplier = 1;
            // Multiplies every BONUS_PRODUCTION parameter unlocked at or below forLevel. With
            // parameters 2 and 3 at levels 10 and 25, level 30 gives 6, level 20 gives 2, and a
            // level below 10 gives 1.
            foreach (var bonus in _staticModel.bonuses)
            {
                if (bonus.type == eBonusType.BONUS_PRODUCTION && bonus.level <= forLevel)
                    multiplier *= bonus.parameter;
            }
            return multiplier;
        }

        public int FindIndexForLevel(int forLevel)
        {
            int index = 0;
            // Keeps the last index whose threshold is reached, so thresholds {0,10,50} at level 12
            // give 1. Returns 0 when no threshold is reached or the array is empty.
            for (int i = 0; i < _staticModel.productLevels.Length; i++)
            {
                if (_staticModel.productLevels[i] <= forLevel)
                    index = i;
            }
            return index;
        }
    }
}
