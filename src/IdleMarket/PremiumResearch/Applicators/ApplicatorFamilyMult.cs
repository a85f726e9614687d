namespace Zaltanix.IdleMarket.PremiumResearch.Applicators
{
	public class ApplicatorFamilyMult : ApplicatorBase
	{
		public override void Apply(PremiumResearchDynamicModel dynamicModel, PremiumResearchStaticModel staticModel)
		{
			RuntimeModel.probailityTwoPeopleInside = GetBonus(dynamicModel, staticModel);
		}
	}
}
