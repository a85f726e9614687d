/*
 * Base for research effects that write into the shared, injected runtime model. The bonus is level
 * times bonus_per_level, so level 3 at 0.05 gives 0.15.
 */
using Zenject;

namespace Zaltanix.IdleMarket.PremiumResearch.Applicators
{
	public abstract class ApplicatorBase
	{
		[Inject]
		protected PremiumResearchRuntimeModel RuntimeModel { get; private set; }

		public abstract void Apply(PremiumResearchDynamicModel dynamicModel, PremiumResearchStaticModel staticModel);

		protected float GetBonus(PremiumResearchDynamicModel dynamicModel, PremiumResearchStaticModel staticModel)
		{
			return dynamicModel.level * staticModel.bonus_per_level;
		}
	}
}
