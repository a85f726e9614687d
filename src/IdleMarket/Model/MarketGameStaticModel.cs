/*
 * Read-only game data taken from the StaticData resource, with lookups by id into each list.
 */
using System.Collections.Generic;
using Zaltanix.Core.Game.Base.Model.Quests;
using Zaltanix.IdleMarket.Generators;
using Zaltanix.IdleMarket.PremiumResearch;
using zaltanix.corebase;

namespace Zaltanix.IdleMarket.Model
{
	public class MarketGameStaticModel : IGameStaticModel
	{
		public MarketConfigurationStaticModel configuration;
		public List<GeneratorStaticModel> generators;
		public List<PremiumResearchStaticModel> researches;
		public List<QuestStaticModel> quests;
		public List<QuestGroupStaticModel> questGroups;

		/// <summary>
		/// Returns the configuration as a plain object, as IGameStaticModel requires.
		/// </summary>
		public object GetConfiguration()
		{
			return configuration;
		}

		public GeneratorStaticModel GetGenerator(string id)
		{
			// Each lookup returns the first item with a matching id, or null if none matches; a
			// null list throws.
			return generators.Find(generator => generator.id == id);
		}

		public PremiumResearchStaticModel GetResearch(string id)
		{
			return researches.Find(research => research.id == id);
		}

		public QuestStaticModel GetQuest(string id)
		{
			return quests.Find(quest => quest.id == id);
		}

		public QuestGroupStaticModel GetQuestGroup(string id)
		{
			return questGroups.Find(group => group.id == id);
		}
	}
}
