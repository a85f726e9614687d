/*
 * Keeps a detached copy of the local player's premium research state, so values from the moment of
 * the snapshot can still be read after the live model changes. TakeSnapshot drops the old copy and
 * refills it with field-by-field copies of each research, keyed by templateId. Get returns the
 * copied model for an id, or logs an error and returns null when that id was not in the last
 * snapshot.
 */
using System.Collections.Generic;
using Zaltanix.IdleMarket.Model;
using zaltanix.coreserver;
using zaltanix.coreserver.calls;
using Newtonsoft.Json;
using UnityEngine;
using Zenject;
using Debug = UnityEngine.Debug;


namespace Zaltanix.IdleMarket.PremiumResearch
{
	public class PremiumResearchesBackup
	{
		private MarketGameDynamicModel _dynamicModel;
        
		private readonly Dictionary<string, PremiumResearchDynamicModel> _researches;
        

		public PremiumResearchesBackup([Inject(Id = "localplayer")]
			MarketGameDynamicModel dynamicModel)
		{
			_dynamicModel = dynamicModel;
			_researches = new Dictionary<string, PremiumResearchDynamicModel>();
		}
        
		public PremiumResearchDynamicModel Get(string id)
		{
			PremiumResearchDynamicModel researchModel;
			if (!_researches.TryGetValue(id, out researchModel))
			{
				Debug.LogError("#Researches# No research with id " + id + " found in the backup copy.");
			}

			return researchModel;
		}
        
		public void TakeSnapshot()
		{
			_researches.Clear();
			foreach (PremiumResearchDynamicModel item in _dynamicModel.premiumResearches.Values)
			{
				PremiumResearchDynamicModel copyPremiumResearchDynamicModel = Copy(item);
               
				// Dictionary.Add throws ArgumentException if two researches share a templateId.
				_researches.Add(copyPremiumResearchDynamicModel.templateId, copyPremiumResearchDynamicModel);
			}
		}
        
		/// <summary>
		/// Creates new objects, so later edits to the live models do not change the snapshot.
		/// </summary>
		private PremiumResearchDynamicModel Copy(PremiumResearchDynamicModel research)
		{
			return new PremiumResearchDynamicModel
			{
				level = research.level,
				tokens = research.tokens,
				templateId = research.templateId
			};
		}
	}
}
