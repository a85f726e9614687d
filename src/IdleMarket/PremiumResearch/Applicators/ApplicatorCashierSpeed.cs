/*
 * Sets the cashier speed multiplier to one plus the research bonus; level 0 leaves it at 1.
 */
namespace Zaltanix.IdleMarket.PremiumResearch.Applicators
{
	public class ApplicatorCashierSpeed : ApplicatorBase
	{
		public override void Apply(PremiumResearchDynamicModel dynamicModel, PremiumResearchStaticModel staticModel)
		{
			RuntimeModel.cashierSpeedMultiplier = 1 + GetBonus(dynamicModel, staticModel);
		}
	}
}
