/*
 * Saved market state: money, statistics by name, generator models and three active quest slots.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Zaltanix.IdleMarket.Generators;
using Zaltanix.IdleMarket.People;
using Zaltanix.IdleMarket.Quests;

namespace Zaltanix.IdleMarket.Model
{
	public class MarketModel
	{
		public double money;
		public Dictionary<string, double> statistics = new Dictionary<string, double>();
		public List<GeneratorModel> generators = new List<GeneratorModel>();
		public CurrentQuestModel[] activeQuests = new CurrentQuestModel[3];
		/// <summary>
		/// People exist only at runtime and are never written to the save.
		/// </summary>
		[JsonIgnore]
		public List<PeopleModel> people = new List<PeopleModel>();
	}
}
