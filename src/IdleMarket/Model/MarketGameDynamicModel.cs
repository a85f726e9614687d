/*
 * Saved player state: researches, quests, the quest group and the market, all serialized together
 * by SaveSystem.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Zaltanix.Core.Game.Base.Model.Quests;
using Zaltanix.IdleMarket.PremiumResearch;

namespace Zaltanix.IdleMarket.Model
{
	public class MarketGameDynamicModel
	{
		public Dictionary<string, PremiumResearchDynamicModel> premiumResearches = new Dictionary<string, PremiumResearchDynamicModel>();
		public List<QuestDynamicModel> quests = new List<QuestDynamicModel>();
		public QuestGroupDynamicModel questGroup = new QuestGroupDynamicModel();
		public MarketModel market = new MarketModel();

		/// <summary>
		/// Derived list of quest ids, left out of the save.
		/// </summary>
		[JsonIgnore]
		public List<string> Quests => quests.ConvertAll(quest => quest.id);

		public QuestDynamicModel GetQuest(string id)
		{
			return quests.Find(quest => quest.id == id);
		}

		public void RemoveQuest(string id)
		{
			// Removes the quest from both the list and the group's id array so the two stay in
			// step; an id that is absent changes nothing.
			quests.RemoveAll(quest => quest.id == id);
			questGroup.quests = Array.FindAll(questGroup.quests, questId => questId != id);
		}
	}
}
