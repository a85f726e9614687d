/*
 * Stores the bonus cut to an int, so 2.7 becomes 2 and level 0 gives 0.
 */
namespace Zaltanix.IdleMarket.PremiumResearch.Applicators
{
	public class ApplicatorMaxVideoPowerUp : ApplicatorBase
	{
		public override void Apply(PremiumResearchDynamicModel dynamicModel, PremiumResearchStaticModel staticModel)
		{
			RuntimeModel.maxVideoPowerUp = (int)GetBonus(dynamicModel, staticModel);
		}
	}
}
