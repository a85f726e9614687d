/*
 * Turns the quality seal flag on at any level above 0; the bonus value plays no part.
 */
namespace Zaltanix.IdleMarket.PremiumResearch.Applicators
{
	public class ApplicatorQualitySeal : ApplicatorBase
	{
		public override void Apply(PremiumResearchDynamicModel dynamicModel, PremiumResearchStaticModel staticModel)
		{
			RuntimeModel.qualitySeal = dynamicModel.level > 0;
		}
	}
}
