/*
 * Sets the employee cost multiplier to one minus the research bonus; level 0 keeps it at 1.
 */
namespace Zaltanix.IdleMarket.PremiumResearch.Applicators
{
	public class ApplicatorEmployeeCost : ApplicatorBase
	{
		public override void Apply(PremiumResearchDynamicModel dynamicModel, PremiumResearchStaticModel staticModel)
		{
			RuntimeModel.employeeCostMultiplier = 1 - GetBonus(dynamicModel, staticModel);
		}
	}
}
