/*
 * Static definition of one premium research: its type, its shop target, its per-level bonus, its
 * icons and its token costs.
 */
namespace Zaltanix.IdleMarket.PremiumResearch
{
	[System.Serializable]
	public class PremiumResearchStaticModel
	{
		public enum eResearchType
		{
			FAMILY_MULT, CLIENTS_SPEED, SHOP_SPEED_MULT, CASHIER_SPEED_MULT, SALARY_COST_MULT, CASHIER_COST_MULT,
			EVOLUTION_MULT, MAX_VIDEO_POWER_UP, VIDEO_POWER_UP, SHOP_COST_MULT, VIP_REWARD_BONUS_MULT, GENERAL_MANAGER,
			QUALITY_SEAL, SHOP_EARNING_MULT, EMPLOYEE_COST_MULT, EVOLUTION_COST_MULT, PROFITS_MULT, MONEY_VAN_MULT,
			OFFLINE_DURATION
		}

		public string    id;
		public eResearchType type;
		public string    shop = "none";
		public float     bonus_per_level;
		public string    icon;
		public string    bonus_icon;
		public int[]     TokensNeeded;

		public string GetBonusValue(int level, bool withSign)
		{
			// Formats level times bonus as a percent with at most one decimal. Level 3 at 0.05
			// gives 15, shown as +15% when withSign is true.
			var percent = (level * bonus_per_level * 100f).ToString("0.#");
			return withSign ? $"+{percent}%" : $"{percent}%";
		}
	}
}
