/*
 * Stores the raw bonus as the probability of two people inside, so level 0 gives 0.
 */
namespace Zaltanix.IdleMarket.PremiumResearch.Applicators
{
	public class ApplicatorFamilyMult : ApplicatorBase
	{
		public override void Apply(PremiumResearchDynamicModel dynamicModel, PremiumResearchStaticModel staticModel)
		{
			RuntimeModel.probabilityTwoPeopleInside = GetBonus(dynamicModel, staticModel);
		}
	}
}
