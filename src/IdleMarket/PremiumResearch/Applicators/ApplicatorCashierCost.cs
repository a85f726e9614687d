/*
 * Sets the cashier cost multiplier to one minus the research bonus, so a bonus of 0.2 gives 0.8.
 */
namespace Zaltanix.IdleMarket.PremiumResearch.Applicators
{
	public class ApplicatorCashierCost : ApplicatorBase
	{
		public override void Apply(PremiumResearchDynamicModel dynamicModel, PremiumResearchStaticModel staticModel)
		{
			RuntimeModel.cashierCostMultiplier = 1 - GetBonus(dynamicModel, staticModel);
		}
	}
}
