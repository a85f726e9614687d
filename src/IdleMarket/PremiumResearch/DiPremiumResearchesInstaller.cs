/*
 * Registers one shared PremiumResearchesBackup in the Zenject container, so every injection of it
 * receives the same instance.
 */
using Zaltanix.IdleMarket.Model;
using Zenject;


namespace Zaltanix.IdleMarket.PremiumResearch
{
	public class DiPremiumResearchesInstaller : MonoInstaller
	{
		public override void InstallBindings()
		{
            Container.Bind<PremiumResearchesBackup>().AsSingle();
		}
	}
}
