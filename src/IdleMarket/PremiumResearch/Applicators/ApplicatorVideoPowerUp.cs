/*
 * Stores the bonus cut to an int as the video power-up value, so 3.9 gives 3.
 */
namespace Zaltanix.IdleMarket.PremiumResearch.Applicators
{
	public class ApplicatorVideoPowerUp : ApplicatorBase
	{
		public override void Apply(PremiumResearchDynamicModel dynamicModel, PremiumResearchStaticModel staticModel)
		{
			RuntimeModel.videoPowerUp = (int)GetBonus(dynamicModel, staticModel);
		}
	}
}
