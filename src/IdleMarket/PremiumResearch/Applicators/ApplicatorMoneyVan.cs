/*
 * Sets the money van multiplier to one plus the research bonus; level 0 gives 1.
 */
namespace Zaltanix.IdleMarket.PremiumResearch.Applicators
{
	public class ApplicatorMoneyVan : ApplicatorBase
	{
		public override void Apply(PremiumResearchDynamicModel dynamicModel, PremiumResearchStaticModel staticModel)
		{
			RuntimeModel.moneyVanMultiplier = 1 + GetBonus(dynamicModel, staticModel);
		}
	}
}
