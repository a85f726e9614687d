/*
 * Sets the profits multiplier to one plus the research bonus; level 0 gives 1.
 */
namespace Zaltanix.IdleMarket.PremiumResearch.Applicators
{
	public class ApplicatorProfits : ApplicatorBase
	{
		public override void Apply(PremiumResearchDynamicModel dynamicModel, PremiumResearchStaticModel staticModel)
		{
			RuntimeModel.profitsMultiplier = 1 + GetBonus(dynamicModel, staticModel);
		}
	}
}
