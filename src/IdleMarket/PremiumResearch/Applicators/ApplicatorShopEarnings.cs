/*
 * Writes one plus the bonus into the shop earnings entry keyed by this research's shop id.
 */
namespace Zaltanix.IdleMarket.PremiumResearch.Applicators
{
	public class ApplicatorShopEarnings : ApplicatorBase
	{
		public override void Apply(PremiumResearchDynamicModel dynamicModel, PremiumResearchStaticModel staticModel)
		{
			RuntimeModel.shopEarningsMultiplier[staticModel.shop] = 1 + GetBonus(dynamicModel, staticModel);
		}
	}
}
