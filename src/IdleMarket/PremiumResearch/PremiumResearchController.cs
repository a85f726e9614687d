/*
 * Turns the local player's stored premium research state into game effects by handing each
 * research to an applicator chosen by its research type. Initialize must run first: it builds the
 * type-to-applicator table and injects each applicator, and until then RefreshResearch has no
 * table to look in. RefreshAll walks every stored research and refreshes it by its templateId.
 * RefreshResearch finds the stored research, loads its static template, picks the applicator for
 * the template's type and calls Apply. A missing research or an unmapped type is logged as an
 * error and skipped, so one bad entry does not stop the rest.
 */
using System.Collections.Generic;
using Zaltanix.IdleMarket.Model;
using Zaltanix.IdleMarket.PremiumResearch.Applicators;
using zaltanix.coreserver;
using zaltanix.coreserver.calls;
using Newtonsoft.Json;
using UnityEngine;
using Zenject;
using Debug = UnityEngine.Debug;


namespace Zaltanix.IdleMarket.PremiumResearch
{
	public class PremiumResearchController
	{
		[Inject(Id = "localplayer")]
        private MarketGameDynamicModel          _gameDynamicModel;
		[Inject] 
		private MarketGameStaticModel           _gameStaticModel;
		[Inject]
		private DiContainer                     _container;

		/// <summary>
		/// One applicator instance per research type, built in Initialize and reused for every
		/// later refresh.
		/// </summary>
		private Dictionary<PremiumResearchStaticModel.eResearchType, ApplicatorBase> _researchApplicators;

		public void Initialize()
		{
			_researchApplicators = new Dictionary<PremiumResearchStaticModel.eResearchType, ApplicatorBase>
			{
				{PremiumResearchStaticModel.eResearchType.FAMILY_MULT, new ApplicatorFamilyMult()},
				{PremiumResearchStaticModel.eResearchType.CLIENTS_SPEED, new ApplicatorClientsSpeed()},
				{PremiumResearchStaticModel.eResearchType.SHOP_SPEED_MULT, new ApplicatorShopSpeed()},
				{PremiumResearchStaticModel.eResearchType.CASHIER_SPEED_MULT, new ApplicatorCashierSpeed()},
				{PremiumResearchStaticModel.eResearchType.SALARY_COST_MULT, new ApplicatorSalaryCost()},
				{PremiumResearchStaticModel.eResearchType.CASHIER_COST_MULT, new ApplicatorCashierCost()},
				{PremiumResearchStaticModel.eResearchType.EVOLUTION_MULT, new ApplicatorEvolutionMult()},
				{PremiumResearchStaticModel.eResearchType.MAX_VIDEO_POWER_UP, new ApplicatorMaxVideoPowerUp()},
				{PremiumResearchStaticModel.eResearchType.VIDEO_POWER_UP, new ApplicatorVideoPowerUp()},
				{PremiumResearchStaticModel.eResearchType.SHOP_COST_MULT, new ApplicatorShopCost()},
				{PremiumResearchStaticModel.eResearchType.VIP_REWARD_BONUS_MULT, new ApplicatorRewardVIP()},
				{PremiumResearchStaticModel.eResearchType.GENERAL_MANAGER, new ApplicatorGeneralManager()},
				{PremiumResearchStaticModel.eResearchType.QUALITY_SEAL, new ApplicatorQualitySeal()},
				{PremiumResearchStaticModel.eResearchType.SHOP_EARNING_MULT, new ApplicatorShopEarnings()},
				{PremiumResearchStaticModel.eResearchType.EMPLOYEE_COST_MULT, new ApplicatorEmployeeCost()},
				{PremiumResearchStaticModel.eResearchType.EVOLUTION_COST_MULT, new ApplicatorEvolutionCost()},
				{PremiumResearchStaticModel.eResearchType.PROFITS_MULT, new ApplicatorProfits()},
				{PremiumResearchStaticModel.eResearchType.MONEY_VAN_MULT, new ApplicatorMoneyVan()},
				{PremiumResearchStaticModel.eResearchType.OFFLINE_DURATION, new ApplicatorOfflineDuration()},
			};
			
			// The applicators are created with new, so the container has not seen them. Inject
			// fills any injected members they declare; an applicator used before this step would
			// find those members unset.
			foreach (var applicator in _researchApplicators.Values)
			{
				_container.Inject(applicator);
			}
		}
		
		public void RefreshAll()
		{
			foreach (PremiumResearchDynamicModel dynamicResearch in _gameDynamicModel.premiumResearches.Values)
			{
				// The templateId, not a separate dynamic id, is the key passed on, so this lookup
				// only succeeds when the dictionary is keyed by templateId.
				RefreshResearch(dynamicResearch.templateId);
			}
		}
		
		public void RefreshResearch(string dynamicId)
		{
			if (_gameDynamicModel.premiumResearches.ContainsKey(dynamicId))
			{
				var dynamicResearch = _gameDynamicModel.premiumResearches[dynamicId];
				var staticResearch = _gameStaticModel.GetResearch(dynamicResearch.templateId);
				ApplicatorBase applicator;
				// The applicator is chosen by the static template's type, not by the stored
				// research. A type added to the enum but not to the table lands in the error
				// branch.
				if (_researchApplicators.TryGetValue(staticResearch.type, out applicator))
				{
					applicator.Apply(dynamicResearch, staticResearch);
				}
				else
				{
					UnityEngine.Debug.LogError("Applicator not found for dynamic research " + dynamicId + " with type " + staticResearch.type.ToString());
				}
			}
			else
			{
				UnityEngine.Debug.LogError("Research with id " + dynamicId + " not found in dynamic data");
			}
		}
	}
}
