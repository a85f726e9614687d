/*
 * Turns the general manager flag on at any level above 0 and ignores the per-level bonus.
 */
namespace Zaltanix.IdleMarket.PremiumResearch.Applicators
{
	public class ApplicatorGeneralManager : ApplicatorBase
	{
		public override void Apply(PremiumResearchDynamicModel dynamicModel, PremiumResearchStaticModel staticModel)
		{
			RuntimeModel.generalManagerAvailable = dynamicModel.level > 0;
		}
	}
}
