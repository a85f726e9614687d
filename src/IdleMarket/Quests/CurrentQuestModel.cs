/*
 * Progress record for the quest in one active slot: the statistic it tracks, its start counter and
 * target, the computed progress and the display text.
 */
using Zaltanix.Core.Game.Base.Common;
using Zaltanix.Core.Game.Base.Model;
using Code.Library.Core.Game;
using Zaltanix.Core.Game.Base.Model.Quests;
using Zaltanix.IdleMarket.Model;
using UnityEngine;

namespace Zaltanix.IdleMarket.Quests
{
	public class CurrentQuestModel
	{
		/// <summary>
		/// Marks a record with no quest assigned; it is the default id of a new record.
		/// </summary>
		public const string NO_QUEST = "-1";
		
		public string              currentQuestId = NO_QUEST;
		public Quest.EContext           context;
		public double              progress;
		public   string            statistic;
		public double              startCounter;
		public double              objective;
		public string              visualProgress = "";
		public double              moneyPrize;

		public double VisualObjective
		{
			get
			{
				// This is the amount still needed from the start, floored at 1. For example,
				// objective 150 and startCounter 100 give 50; objective 100 and startCounter 100
				// give 1 instead of 0.
				double value = this.objective - this.startCounter;
				if (value < 1)
				{
					return 1;
				}
				return value;
			}
		}
	}
}
