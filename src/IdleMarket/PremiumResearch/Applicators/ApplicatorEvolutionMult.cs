/*
 * Sets the evolution multiplier to one plus the research bonus; level 0 gives 1.
 */
namespace Zaltanix.IdleMarket.PremiumResearch.Applicators
{
	public class ApplicatorEvolutionMult : ApplicatorBase
	{
		public override void Apply(PremiumResearchDynamicModel dynamicModel, PremiumResearchStaticModel staticModel)
		{
			RuntimeModel.evolutionMultiplier = 1 + GetBonus(dynamicModel, staticModel);
		}
	}
}
