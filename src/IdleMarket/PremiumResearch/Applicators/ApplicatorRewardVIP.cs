/*
 * Sets the VIP reward multiplier to one plus the research bonus; level 0 gives 1.
 */
namespace Zaltanix.IdleMarket.PremiumResearch.Applicators
{
	public class ApplicatorRewardVIP : ApplicatorBase
	{
		public override void Apply(PremiumResearchDynamicModel dynamicModel, PremiumResearchStaticModel staticModel)
		{
			RuntimeModel.rewardVipMultiplier = 1 + GetBonus(dynamicModel, staticModel);
		}
	}
}
