/*
 * Writes one plus the bonus into the shop speed entry keyed by this research's shop id.
 */
namespace Zaltanix.IdleMarket.PremiumResearch.Applicators
{
	public class ApplicatorShopSpeed : ApplicatorBase
	{
		public override void Apply(PremiumResearchDynamicModel dynamicModel, PremiumResearchStaticModel staticModel)
		{
			RuntimeModel.shopSpeedMultiplier[staticModel.shop] = 1 + GetBonus(dynamicModel, staticModel);
		}
	}
}
