/*
 * Sets the evolution cost multiplier to one minus the bonus, so a bonus of 0.25 gives 0.75.
 */
namespace Zaltanix.IdleMarket.PremiumResearch.Applicators
{
	public class ApplicatorEvolutionCost : ApplicatorBase
	{
		public override void Apply(PremiumResearchDynamicModel dynamicModel, PremiumResearchStaticModel staticModel)
		{
			RuntimeModel.evolutionCostMultiplier = 1 - GetBonus(dynamicModel, staticModel);
		}
	}
}
