/*
 * Writes one minus the bonus into the shop cost entry keyed by this research's shop id.
 */
namespace Zaltanix.IdleMarket.PremiumResearch.Applicators
{
	public class ApplicatorShopCost : ApplicatorBase
	{
		public override void Apply(PremiumResearchDynamicModel dynamicModel, PremiumResearchStaticModel staticModel)
		{
			RuntimeModel.shopCostMultiplier[staticModel.shop] = 1 - GetBonus(dynamicModel, staticModel);
		}
	}
}
