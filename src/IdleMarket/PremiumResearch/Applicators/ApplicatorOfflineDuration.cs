/*
 * Sets the offline multiplier to one plus the bonus, so 0.5 gives 1.5.
 */
namespace Zaltanix.IdleMarket.PremiumResearch.Applicators
{
	public class ApplicatorOfflineDuration : ApplicatorBase
	{
		public override void Apply(PremiumResearchDynamicModel dynamicModel, PremiumResearchStaticModel staticModel)
		{
			RuntimeModel.offlineMultiplier = 1 + GetBonus(dynamicModel, staticModel);
		}
	}
}
