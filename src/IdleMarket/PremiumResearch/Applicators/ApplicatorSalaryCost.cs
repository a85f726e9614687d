/*
 * Sets the salary reduction to one minus the bonus, so a bonus of 0.1 gives 0.9.
 */
namespace Zaltanix.IdleMarket.PremiumResearch.Applicators
{
	public class ApplicatorSalaryCost : ApplicatorBase
	{
		public override void Apply(PremiumResearchDynamicModel dynamicModel, PremiumResearchStaticModel staticModel)
		{
			RuntimeModel.salaryReduction = 1 - GetBonus(dynamicModel, staticModel);
		}
	}
}
