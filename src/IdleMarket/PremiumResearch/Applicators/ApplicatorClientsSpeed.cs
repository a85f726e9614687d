/*
 * Sets the people speed multiplier to one plus the research bonus, so 0.1 gives 1.1.
 */
namespace Zaltanix.IdleMarket.PremiumResearch.Applicators
{
	public class ApplicatorClientsSpeed : ApplicatorBase
	{
		public override void Apply(PremiumResearchDynamicModel dynamicModel, PremiumResearchStaticModel staticModel)
		{
			RuntimeModel.peopleSpeedMultiplier = 1 + GetBonus(dynamicModel, staticModel);
		}
	}
}
